/*
 * Destroys its object on its first collision, or after KillAfter seconds if nothing hits it.
 */
using System;
using UnityEngine;

[Serializable]
public class DestroyWhenHit : MonoBehaviour {
	public float KillAfter;

	public void Start () {
		Destroy (gameObject, KillAfter);
	}

	public void OnCollisionEnter (Collision collision) {
		Destroy (gameObject);
	}
}
