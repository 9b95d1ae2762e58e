/*
 * Spawns one prefab copy at the world origin on the first trigger entry, then disables itself.
 */
using System;
using UnityEngine;

[Serializable]
public class CreateWhenReachHere : MonoBehaviour {
	public GameObject createThis;

	public void OnTriggerEnter () {
		if (enabled) {
			Instantiate (createThis, Vector3.zero, Quaternion.Euler (0, 0, 0));
			enabled = false;
		}
	}
}
