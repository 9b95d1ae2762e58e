/*
 * Holds a target position and the radius within which a move order counts as complete.
 */
using UnityEngine;

[System.Serializable]
public class MoveOrderData {

	public Vector3 position;
	public float completeRadius;

	public MoveOrderData (Vector3 pos,float comRad){
		position=pos;
		completeRadius=comRad;
	}

}
