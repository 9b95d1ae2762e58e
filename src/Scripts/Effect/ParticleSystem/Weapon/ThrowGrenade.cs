/*
 * Works as a fuse: Start runs a coroutine that waits bombAfterSeconds, then spawns the bomb prefab
 * at this object's position and rotation and destroys this object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ThrowGrenade : MonoBehaviour {
	public float bombAfterSeconds;
	
	public GameObject bomb;
	
	public ThrowGrenade () {
	}
	
	public void Start () {
		StartCoroutine (FuseSim (bombAfterSeconds));
	}
	public IEnumerator FuseSim (float fuseTime) {
		yield return new WaitForSeconds (fuseTime);
		Instantiate (bomb, transform.position, transform.rotation);
		Destroy (gameObject);
	}
}
