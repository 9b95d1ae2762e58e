/*
 * On a YouAreKilled message, slows global time to timeSpeed for endTime seconds of scaled time and
 * then restores it. OnDestroy also restores normal time once Start has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class BulletTimeWhenDie : MonoBehaviour
{
 
	public float endTime = 0.1f;
	
	public float timeSpeed = 0.1f;
	
	public static float startTime;
	
	private float defaultfixedstep;
	
	private bool started;
	
	
	public virtual void  Start (){
		defaultfixedstep = Time.fixedDeltaTime;
		started = true;
	}
	
	public virtual void  OnDestroy (){
		if ( started ){
			Time.fixedDeltaTime = defaultfixedstep;	
			Time.timeScale = 1;
		}

	}
	
	public virtual IEnumerator YouAreKilled (){
		
		if (enabled){
		
		yield return new WaitForSeconds(0.02f);
		
		startTime = Time.time;
	    Time.timeScale = timeSpeed;
	    // The fixed step shrinks with the time scale, so physics keeps its steps per real second.
	    Time.fixedDeltaTime = defaultfixedstep * timeSpeed;
	    
	    
	    // Time.time advances at the scaled rate, so an endTime of 0.1 at a timeSpeed of 0.1 lasts
	    // about one real second.
	    while (Time.time < startTime + endTime )
	   	     yield return null;
	    	
	    
	    Time.fixedDeltaTime = defaultfixedstep;
	    Time.timeScale = 1;
		}	
		
	}
}
