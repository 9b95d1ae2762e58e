/*
 * Drives a character between animation and physics ragdoll. While animated, it records the
 * velocities of the root and of each bone every frame. `StartRagdoll` makes the rigidbodies
 * physical and seeds them with those velocities. `CrossFadeRagdoll` poses the bones at the first
 * frame of a recovery clip, moves and turns the object to match the lying body, and then slerps
 * the bone rotations into that pose before playing the clip. Broadcast messages announce each
 * stage, and the visibility messages freeze physics off screen and restore it on screen.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class death_ragdoll : FPSComponent
{
	
	public Rigidbody rootRigid;
	public Transform animationRoot;
	public Rigidbody[] rigids;
	private Vector3 lastRootVelocity;
	private Vector3 lastRootPosition;
	/// <summary>
	/// `lastVelocitys` and `lastPositions` run parallel to `rigids` and are sized in `Awake`, so
	/// `rigids` must not change length afterwards.
	/// </summary>
	private Vector3[] lastVelocitys;
	private Vector3[] lastPositions;
	public AnimationClip nullanimation;
	private float startTime;
	/// <summary>
	/// This is true while the recovery coroutine is blending, and it makes `StopRagdoll` return
	/// early.
	/// </summary>
	private bool stoppingRagdoll; 
	public Animation animComp;
	
	public bool ragdolling;
	public KeyCode killKey;
	public bool forceOn;
	public bool detectCollision = true;
	public bool detectCollisionWhenInVisible = true;
	/// <summary>
	/// Set by the visibility messages. While it is true, `StartRagdoll` leaves the bodies
	/// kinematic.
	/// </summary>
	public bool sleeping=false;
	
	public AnimationClip recoverAnimationsUp;
	public AnimationClip recoverAnimationsDown;
	
	public GameObject proneColliderWhenRecover;
	
	private int rootIndex;
	
	void Update ()
	{
		// Tracking stops once ragdolling, so the stored values describe the last animated frame.
		if (ragdolling)
			return;
		
		if (GameManager.debugMode) {
			if (Input.GetKeyDown(killKey))
				BroadcastMessage("YouAreKilled");
		}
			
		// The velocity is taken from the position change between frames. A move of 0.05 units in a
		// 0.02 s frame gives 2.5 units per second.
		lastRootVelocity = (animationRoot.position - lastRootPosition) / Time.deltaTime;
		lastRootPosition = animationRoot.position;
		
		// Per-bone velocities are tracked only when animation does not run in the physics step.
		// Otherwise `StartRagdoll` adds the root velocity instead.
		if (!animComp.animatePhysics) {
			for (int i = 0; i < rigids.Length; i++) {
				lastVelocitys[i] = (rigids[i].position - lastPositions[i]) / Time.deltaTime;
				lastPositions[i] = rigids[i].position;
			}
		}
	}
	
	/// <summary>
	/// This is the editor reset callback. It collects every child rigidbody, including inactive
	/// ones, and the first child `Animation`.
	/// </summary>
	void  Reset ()
	{
		rigids = GetComponentsInChildren<Rigidbody>(true);
			
		animComp = GetComponentInChildren(typeof(Animation)) as Animation;
	}

	void  Awake ()
	{
		// The arrays are sized here, so `rigids` must already be filled in the inspector or by
		// `Reset`.
		lastVelocitys = new Vector3[rigids.Length];
		lastPositions = new Vector3[rigids.Length];
		
		if (!ragdolling) {
			for (int i = 0; i < rigids.Length; i++) {
				if (rigids[i] == rootRigid)
					rootIndex = i;
				
				lastVelocitys[i] = Vector3.zero;
				lastPositions[i] = Vector3.zero;
				// Bodies start kinematic so the animation drives them. If `ragdolling` is already
				// true, they are left untouched.
				rigids[i].isKinematic = true;
				rigids[i].detectCollisions = detectCollision;
			}
		}
	}

	//Call it when you want to start death_ragdoll
	public virtual void StartRagdoll ()
	{
		// A repeated call while already ragdolling is ignored.
		if (ragdolling)
			return;

		BroadcastMessage("OnStartingRagdoll",SendMessageOptions.DontRequireReceiver);
		
		ragdolling = true;
		
		// Playing the empty clip with `StopAll` halts every other clip. Without that clip, the
		// whole `Animation` component is disabled so it stops writing to the bones.
		if (nullanimation)
			animComp.Play(nullanimation.name,PlayMode.StopAll);
		else
			animComp.enabled = false;
			
		// Off screen, the bodies stay kinematic. `OnFPSVisible` later frees them with
		// `lastVelocitys`.
		if (!sleeping) {
			for (int i = 0; i < rigids.Length; ++i) {
				if (animComp.animatePhysics) {
					rigids[i].isKinematic = false;
					rigids[i].detectCollisions = true;
					rigids[i].velocity += lastRootVelocity;
					
					// A body with no velocity is put to sleep until something disturbs it.
					if (rigids[i].velocity == Vector3.zero)
						rigids[i].Sleep();
				} else {
					rigids[i].isKinematic = false;
					rigids[i].detectCollisions = true;
					rigids[i].velocity = lastVelocitys[i];
					
					if (rigids[i].velocity == Vector3.zero)
						rigids[i].Sleep();
				}
			}
		}
		
		BroadcastMessage("OnStartedRagdoll",SendMessageOptions.DontRequireReceiver);
	}

	//Stop death_ragdoll all death_ragdolls called,you can custom this script for your needs
	void StopRagdoll ()
	{
		// Only bodies that are currently physical are made kinematic again. Setting `enabled`
		// turns `Update` back on.
		if (!ragdolling || stoppingRagdoll)
			return;
		
		ragdolling = false;
		
		if (animComp)
			animComp.Stop();
		
		for (int i = 0; i < rigids.Length; ++i) {
			if (!rigids[i].isKinematic) {
				rigids[i].isKinematic = true;
				rigids[i].detectCollisions = detectCollision;
			}
		}
		enabled = true;
	}

	//Transition to a select recover animation
	void  CrossFadeRagdoll ()
	{
		// A message entry point that uses a default blend of 0.3 s.
		CrossFadeRagdoll(0.3f);
	}
	
	public virtual void CrossFadeRagdoll (float fadeTime)
	{
		// A root whose forward axis points downward is taken as lying face down and gets the down
		// clip. Otherwise the up clip is used.
		if (rootRigid.transform.forward.y < 0)
			StartCoroutine(CrossFadeRagdoll(recoverAnimationsDown,fadeTime));
		else
			StartCoroutine(CrossFadeRagdoll(recoverAnimationsUp,fadeTime));
		
	}
	
	

//Transition to a select recover animation

	IEnumerator CrossFadeRagdoll (AnimationClip targetAnim,float fadeTime)
	{
		//stop death_ragdoll
		if (ragdolling && !stoppingRagdoll)
			StopRagdoll();
		
		// `RagdollFeedback` disables itself on this message.
		if (animComp)
			BroadcastMessage("OnStoppingRagdoll",SendMessageOptions.DontRequireReceiver);
	
		enabled = true;
		ragdolling = false;
		stoppingRagdoll = true;
		
		
		// Bones parented directly to `animationRoot` are blended in world rotation, and all others
		// in local rotation, both here and below.
		Quaternion[] currentRot = new Quaternion[rigids.Length];
		Quaternion[] targetRot = new Quaternion[rigids.Length];
		
		// This holds the ragdoll root's position before the sample moves it.
		lastRootPosition = rootRigid.position;
		startTime = Time.time;

		for (int i = 0; i < rigids.Length; ++i) {
			if (rigids[i].transform.parent == animationRoot)
				currentRot[i] = rigids[i].transform.rotation;
			else
				currentRot[i] = rigids[i].transform.localRotation;
		}
		
		// The root's up axis, flattened to the horizontal plane, serves as the body's facing
		// direction.
		Vector3 currentRootForward = rootRigid.transform.up;
		currentRootForward.y = 0;

		
		// Play, `Sample`, then `Stop` puts the bones at the clip's first frame without leaving it
		// playing, so the target pose can be read.
		animComp.Play(targetAnim.name,PlayMode.StopAll);
		animComp.Sample();
		animComp.Stop();
		Debug.DrawLine(lastRootPosition, rootRigid.position, Color.red, fadeTime);
		// Shifts the object so the sampled root lands where the ragdoll root lay. A ragdoll root
		// at (5,0,3) with a sampled root at (4,0,3) moves the object +1 on x.
		transform.position += (lastRootPosition - rootRigid.position);

		
		Vector3 targetRootForward = rootRigid.transform.up;
		targetRootForward.y = 0;
		
		// Adds the yaw between the sampled facing and the ragdoll facing, so the recovery pose
		// faces the same way the body lay.
		float eulary = transform.rotation.eulerAngles.y + Quaternion.FromToRotation(targetRootForward,currentRootForward).eulerAngles.y;
		
		Quaternion Q = transform.rotation;
		// Only the y Euler angle is replaced, so the object's x and z tilt stay as they were.
		Vector3 EulerQ = Q.eulerAngles;	
		EulerQ.y = eulary; 
		Q.eulerAngles = EulerQ;
		transform.rotation = Q;

		// Targets are read after the move and the turn, so world-space targets include the new
		// yaw.
		for (int i = 0; i < rigids.Length; ++i) {
			if (rigids[i].transform.parent == animationRoot)
				targetRot[i] = rigids[i].transform.rotation;
			else
				targetRot[i] = rigids[i].transform.localRotation;
		}
		
		if (proneColliderWhenRecover)
			proneColliderWhenRecover.SetActive(true);
		
		// For a 0.3 s fade, 0.15 s in gives t = 0.5, which is halfway through the slerp. A fade
		// time of zero or less skips the loop.
		while (Time.time < startTime + fadeTime) {
			for (int i = 0; i < rigids.Length; ++i) {
				if (rigids[i].transform.parent == animationRoot)
					rigids[i].transform.rotation = Quaternion.Slerp(currentRot[i], targetRot[i], Mathf.InverseLerp(startTime, startTime + fadeTime, Time.time));
				else
					rigids[i].transform.localRotation = Quaternion.Slerp(currentRot[i], targetRot[i], Mathf.InverseLerp(startTime, startTime + fadeTime, Time.time));
			}
			
			yield return null;
		}
		
		stoppingRagdoll = false;
		
		if (proneColliderWhenRecover)
			proneColliderWhenRecover.SetActive(false);
		// After the blend the clip plays from its start, which matches the final blended pose.
		animComp.Play(targetAnim.name,PlayMode.StopAll);
		
		// The flag is true when the up clip was chosen.
		BroadcastMessage("OnStoppedRagdoll",(targetAnim==recoverAnimationsUp),SendMessageOptions.DontRequireReceiver);
	}
	
	void YouAreKilled ()
	{
		// Reached from the debug kill key in `Update`, or from any other `YouAreKilled` broadcast.
		StartRagdoll();
	} 
	
	void OnFPSInvisible () {
		// `forceOn` leaves the physics unchanged when visibility changes.
		if (forceOn)
			return;
			
		sleeping = true;
		
		if (ragdolling) {
			for (int i = 0; i < rigids.Length; ++i) {
				if (!rigids[i].isKinematic) {
					// Each live body's velocity is saved before it freezes, so `OnFPSVisible` can
					// restore the motion.
					lastVelocitys[i] = rigids[i].velocity;
					rigids[i].isKinematic = true;
					rigids[i].detectCollisions = false;
				}
			}
		} else {
			for (int i = 0; i < rigids.Length; ++i) {
				if (!rigids[i].isKinematic) {
					rigids[i].isKinematic = true;
					rigids[i].detectCollisions = detectCollisionWhenInVisible;
				}
			}
		}
	}
	
	void OnFPSVisible () {
		if (forceOn)
			return;
		
		sleeping = false;
		
		// Only frozen bodies are released. They get their saved velocity and are woken so they do
		// not stay asleep.
		if (ragdolling) {
			for (int i = 0; i < rigids.Length; ++i) {
				if (rigids[i].isKinematic) {
					rigids[i].isKinematic = false;
					rigids[i].velocity = lastVelocitys[i];
					rigids[i].detectCollisions = true;
					rigids[i].WakeUp();
				}
			}
		} else {
			// When not ragdolling, physical bodies return to kinematic with the normal collision
			// setting.
			for (int i = 0; i < rigids.Length; ++i) {
				if (!rigids[i].isKinematic) {
					rigids[i].isKinematic = true;
					rigids[i].detectCollisions = detectCollision;
				}
			}
		}
	}
}
