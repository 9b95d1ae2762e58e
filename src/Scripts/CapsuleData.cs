/*
 * Serializable capsule: two end points and a radius, given directly or as start, direction and
 * length.
 */
using UnityEngine;
using System;

[Serializable]
public class CapsuleData {

	public Vector3 position1 ;
	public Vector3 position2 ;
	public float radius ;

	public CapsuleData(Vector3 pos1,Vector3 pos2,float r){
		position1 = pos1 ;
		position2 = pos2 ;
		radius = r ;
	}
	
	public CapsuleData(Vector3 pos,Vector3 dir,float r,float h){
		position1 = pos ;
		// dir is normalized, so h alone sets the length.
		position2 = pos + dir.normalized * h ;
		radius = r ;
	}
}
