/*
 * On each press of keyCode, spawns a copy of grenadeObject one unit above this object and pushes
 * it along this object's forward direction with a force of 500.
 */
using UnityEngine;

[System.Serializable]
public class Throw : MonoBehaviour {
	public GameObject grenadeObject;
	public KeyCode keyCode;

	public Throw () {
	}
	
	public void Start () {
	}
	
	public void Update () {
		if (Input.GetKeyDown (keyCode)) {
			GameObject grenade = (GameObject)Instantiate (grenadeObject, transform.position + new Vector3 (0,1,0), transform.rotation);
			grenade.rigidbody.AddForce (transform.forward * 500);
		}
	}
}
