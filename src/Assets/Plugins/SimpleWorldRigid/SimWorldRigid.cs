/*
 * Detaches its object from any parent at start, so it then moves on its own in world space.
 */
using UnityEngine;

[System.Serializable]
public class SimWorldRigid : MonoBehaviour {

	void Start () {
		//Started unparent
		this.transform.parent = null;
	}
	
	void Update () {
	
	}
}
