/*
 * Serializable cone: apex position, axis direction, an angle value and a reach, which the
 * three-argument constructor leaves infinite.
 */
using UnityEngine;
using System;

[Serializable]
public class ConeData {

	public Vector3 position ;
	public Vector3 direction ;
	public float angle ;
	public float distance ;	

	public ConeData(Vector3 pos,Vector3 dir,float a){
		position = pos ;
		direction = dir ;
		angle = a ;
		distance = Mathf.Infinity ;
	}
	
	public ConeData(Vector3 pos,Vector3 dir,float a,float dis){
		position = pos ;
		direction = dir ;
		angle = a ;
		distance = dis ;
	}
}
