/*
 * Small serializable records. Trnsfrm pairs a position with a rotation. HitEffectClass ties a
 * physic material to a hit effect, sound and effect name, plus ricochet and penetration values
 * that default to 0.2, 0.2 and 0.5.
 */
using UnityEngine;


[System.Serializable]
public class Trnsfrm
{
	public Vector3 position;
	public Quaternion rotation;
	
	public Trnsfrm(Vector3 pos ,Quaternion rot)
	{
		position = pos;
		rotation = rot;
	}
	
	
}



[System.Serializable]
public class HitEffectClass
{
	
	public PhysicMaterial  PhysMat;
	
	public GameObject  HitEffect ;
	
	public GameObject  HitSound  ;
	
	public string  EffectName  ;
	
	public float  ricochetRarelty  =  0.2f  ;
	
	public float  PenetrateRarelty  =  0.2f  ;
	
	public float  PenetratePenalty  =  0.5f  ;
	
}
