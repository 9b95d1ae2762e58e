/*
 * Debug-build key toggle for slow motion: the key starts StartSlowMo when inactive and calls
 * EndSlowMo otherwise. Starting scales time and the physics step by timeSpeed and briefly changes
 * the physics settings. Penetration and bounce are restored after one physics step and the end of
 * the frame, while the solver count stays at 1 until EndSlowMo. OnDestroy ends any active slow
 * motion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class SlowMo : MonoBehaviour
{

	public float timeSpeed = 0.1f;
	
	public static float startTime;
	
	private float defaultfixedstep;
	

	private bool started;
	private float defaultPenalty;
	private float defaultBounce;
	private int defaultSolver;
	
	public KeyCode key = KeyCode.F;
	
	/// <summary>
	/// Physics defaults are captured once so the coroutine and EndSlowMo can put them back.
	/// </summary>
	public virtual void  Start (){
		defaultfixedstep = Time.fixedDeltaTime;
		defaultPenalty = Physics.minPenetrationForPenalty;
		defaultBounce = Physics.bounceThreshold;
		defaultSolver = Physics.solverIterationCount;
	}
	
	public virtual void  OnDestroy (){
		EndSlowMo();

	}
	
	public virtual void  Update (){
		if ( Debug.isDebugBuild)
		if (Input.GetKeyDown(key))
		if (!started)
		StartCoroutine(StartSlowMo());
		else
		EndSlowMo();
		
	}
	
	public virtual IEnumerator StartSlowMo (){
		if (!started){
		started = true;
		startTime = Time.time;
	    Time.timeScale = timeSpeed;
	    Time.fixedDeltaTime = defaultfixedstep * timeSpeed;
		Physics.minPenetrationForPenalty = 10.0f;
		Physics.bounceThreshold = 0.01f;
		Physics.solverIterationCount = 1;
		yield return new WaitForFixedUpdate();
		yield return new WaitForEndOfFrame();
		Physics.minPenetrationForPenalty = defaultPenalty;
		Physics.bounceThreshold = defaultBounce;
		}
	   
	}
	
	public virtual void  EndSlowMo (){
		if (started){
			Time.fixedDeltaTime = defaultfixedstep;
	    	Time.timeScale = 1;
			Physics.solverIterationCount = defaultSolver;
			started=false;
		}
	}
	
	public virtual IEnumerator YouAreKilled (){
		
		if (enabled)
		yield return new WaitForSeconds(0.02f);
		
	}
}
