/*
 * Describes one bullet hit for effect spawning: the object hit and its hierarchy root, the ray, an
 * effect given either as a prefab or by name, an optional sound, and a front-side position. Every
 * constructor marks the front side as set. A second, back side is recorded only through
 * HitEffectSetBack. IsSetFront and IsSetBack report these flags. AddEffect and AddSound overwrite
 * whatever a constructor stored.
 */
using UnityEngine;

[System.Serializable]
public class HitEffectCreator
{

	
	public GameObject target ;

	public GameObject frontParentTarget ;

	public GameObject backParentTarget ;

	
	public Vector3 frontSideEffectPos ;
	

	
	public Vector3 backSideEffectPos ;
	

	
	public bool frontSet ;

	
	public bool backSet ;
	

	public GameObject createEffect ;

	public string EffectName ;

	public GameObject createSound ;

	public Ray hitRay;

	public HitEffectCreator (GameObject Target, Ray HitRay, Vector3 FrontPos)
	{
		// target holds the root of the hit object's hierarchy, while frontParentTarget keeps the
		// exact object that was hit.
		target = Target.transform.root.gameObject;
		
		frontParentTarget = Target;
		
		hitRay = HitRay ;
		
		frontSideEffectPos = FrontPos ;
		
		frontSet = true;
	}
	
	/// <summary>
	/// Takes the effect by name and leaves createEffect null.
	/// </summary>
	public HitEffectCreator (GameObject Target, Ray HitRay ,string effectName  ,GameObject CreateSound, Vector3 FrontPos)
	{
		target = Target.transform.root.gameObject;
		
		frontParentTarget = Target;
		
		hitRay = HitRay ;

		EffectName = effectName;

		createSound = CreateSound;
		
		frontSideEffectPos = FrontPos ;
		
		frontSet = true;
	}

	/// <summary>
	/// Takes the effect as a prefab and leaves EffectName null.
	/// </summary>
	public HitEffectCreator (GameObject Target, Ray HitRay ,GameObject CreateEffect , GameObject CreateSound, Vector3 FrontPos)
	{
		target = Target.transform.root.gameObject;
		
		frontParentTarget = Target;
		
		hitRay = HitRay ;
		
		createEffect = CreateEffect ;
		
		createSound = CreateSound;
		
		frontSideEffectPos = FrontPos ;
		
		frontSet = true;
	}
	
	public virtual void  AddEffect ( GameObject CreateEffect  ){
	createEffect = CreateEffect ; 
}
	
	public virtual void  AddSound ( GameObject CreateSound  ){
	createSound = CreateSound;
}
	
	public virtual void  HitEffectSetBack ( GameObject Target  ,Vector3 BackPos ){
	backParentTarget = Target ;
	
	backSideEffectPos = BackPos ;
	
	backSet = true;
}
	
	public virtual bool  IsSetFront (){
	return frontSet;
}
	
	public virtual bool  IsSetBack (){
	return backSet;
}
	
}
