/*
 * Animates a navmesh-driven AI character through Unity's legacy Animation component, choosing
 * clips each frame from its movement, stance, weapon and melee state. Update either plays capture
 * clips, runs AnimUpdate or, while animation is off, snaps the heading. It also times one-shot
 * reload, dejam and melee actions against their clip lengths and finishes them. AnimUpdate picks a
 * clip set by weapon grip, turns headingTransform, cross-fades one base clip and layers action,
 * lean or aim clips over it; LateUpdate then bends neck and head bones toward watchPos. Coroutines
 * ramp weapon raising and body readiness and run the three-phase tumble and down sequences, all
 * sharing flags such as AnimStarted, tumbling, Downing and nowAnimPhase.
 */
using UnityEngine;

using System.Collections;


[System.Serializable]
public class MeshMoveAnimator : MoveScript {
	
	/// <summary>
	/// Transform whose world yaw is the character's facing; AnimUpdate turns it toward nowHeading,
	/// while its parent's yaw is read as the default heading.
	/// </summary>
	public Transform headingTransform;
	
	public NaviMeshMover mover;
	public AIWeaponAnimationSet noArmAnimSet;
	public AIWeaponAnimationSet rifleAnimSet;
	public AIWeaponAnimationSet pistolAnimSet;
	/// <summary>
	/// Clip set in use this frame, reassigned at the top of AnimUpdate from the grip type of the
	/// held weapon, or noArmAnimSet when nothing is held.
	/// </summary>
	AIWeaponAnimationSet nowMotionSet;
	public AnimationClip footStepAnimation;
	/// <summary>
	/// Multiplier on sprint playback, applied after the speed ratio: at 3 m/s with runSpeed 4 and
	/// this at 1, the sprint clip plays at 0.75.
	/// </summary>
	public float SprintMotionSpeed=1;
	/// <summary>
	/// Playback speed given to every melee clip; Update divides clip length by it to know when the
	/// melee is over.
	/// </summary>
	public float meleeAnimSpeed=1;
	/// <summary>
	/// Turn rate in degrees per second for nowHeading, also used as the per-second step of
	/// nowElevation.
	/// </summary>
	public float headingSmooth=5;
	
	public bool hiding;
	public bool leanLeft;
	public bool leanRight;
	
	/// <summary>
	/// True between SetHeading and DeleteHeading; while set, targetHeading drives the body yaw
	/// instead of the parent or watch point.
	/// </summary>
	bool targeting;
	/// <summary>
	/// Set by FinishReload; if a reload clip ends while this is still false, Update broadcasts
	/// WeaponAutoReload before finishing.
	/// </summary>
	public bool reloaded;
	public bool dejamed;
	public bool meleeing;
	public bool meleed;
	public bool mounting;
	public bool mounted;
	public bool tackling;
	
	
	
	/// <summary>
	/// Yaw in degrees requested by SetHeading; nowHeading eases toward it.
	/// </summary>
	float targetHeading;
	/// <summary>
	/// Yaw in degrees actually applied to headingTransform; seeded from the current rotation
	/// whenever a tumble, down or mount end starts, so the body does not swing back to a stale
	/// value.
	/// </summary>
	public float nowHeading;
	
	/// <summary>
	/// Becomes true only when SetWeapon finishes a full raise ramp; ReadyToFire and
	/// GetCurrentMaxSpeed read it.
	/// </summary>
	public bool weaponRised;
	
	/// <summary>
	/// Parent for the held weapon while visible; the weapon's own Offset and Rotate are applied in
	/// its local space.
	/// </summary>
	public Transform weaponHanging;
	public Vector3 weaponOffset;
	public Vector3 weaponRotation;
	public GameObject nowWeapon;

	/// <summary>
	/// Parent for the weapon while the character is hidden from the player camera, placed one unit
	/// up in local space.
	/// </summary>
	public Transform weaponHangingInvisible;

	public Weapon nowWeaponScript;


	/// <summary>
	/// Current aim pitch in degrees, clamped to ±89 and turned into an aim-clip time of
	/// nowElevation/60 seconds.
	/// </summary>
	public float nowElevation;
	public float targetElevation;
	
	// Character speeds in m/s
	public float walkSpeed = 2;
	public float crouchSpeed = 1;
	public float runSpeed = 4;
	
	public MeleeManager meleeManager;
	public Renderer charaRenderer;
	public bool sleeping;

	bool AnimCrouch;


	/// <summary>
	/// Time.time when the current reload, dejam or melee started; Update compares clip length
	/// against it.
	/// </summary>
	float AnimStartedTime;
	/// <summary>
	/// True while a one-shot action is running; it blocks new actions, freezes head look in
	/// LateUpdate and makes ReadyToFire false.
	/// </summary>
	bool AnimStarted;
	AnimationClip nowMelee;
	bool isMovableMelee;

	/// <summary>
	/// Bone passed to AddMixingTransform so fire, reload, dejam, aim and some melee clips only
	/// drive that bone and its children.
	/// </summary>
	public Transform mixingTransform;


	bool isMoving;

	public bool tumbling;
	public bool Downing;
	/// <summary>
	/// Phase of the tumble or down sequence: Start, Doing, End, then None, which ends the coroutine
	/// loop.
	/// </summary>
	public animPhase nowAnimPhase=animPhase.None;
	
	// for look at

	public Transform headTrasnform;
	public Transform[] neckTransforms;
	public Transform headRootTrasnform;
	/// <summary>
	/// Head and neck rotations kept from the previous LateUpdate, so each frame can move at most a
	/// limited angle away from them.
	/// </summary>
	Quaternion lastHeadRotations;
	Quaternion[] lastNeckRotations;
	
	Quaternion HeadRotationsTarget;
	Quaternion[] NeckRotationsTarget;

	/// <summary>
	/// Maximum look angles in degrees, split evenly across the neck bones and head; X limits yaw
	/// and Y limits pitch in LateUpdate.
	/// </summary>
	public float headLookLimitX=90;
	public float headLookLimitY=45;
	public float headLookLimitZ=45;
	/// <summary>
	/// Look turn rates in degrees per second, also split across the joints; X is used for yaw and Y
	/// for pitch.
	/// </summary>
	public float headLookXSpeed=180;
	public float headLookYSpeed=180;
	public float headLookZSpeed=180;

	/// <summary>
	/// Point the head looks at and, when not targeting, the point the body turns toward; only used
	/// while watchPosSet is true.
	/// </summary>
	public Vector3	watchPos;
	public bool		watchPosSet;

	/// <summary>
	/// Collider switched on when a tumble or down starts and switched off again by every
	/// non-tumbling AnimUpdate.
	/// </summary>
	public ProneCollider proneCollider;

	/// <summary>
	/// Set backward on tumble and forward on down, then eased toward zero at a rate of ten per
	/// second while either lasts.
	/// </summary>
	Vector3	slipDir;

	/// <summary>
	/// When true, a tackle that ends without mounting knocks this character down.
	/// </summary>
	public bool	downWhenMissTackle;


	/// <summary>
	/// Set by FinishMounted; while true AnimUpdate halts the mover, freezes heading and plays
	/// FinishMountPosition until that clip's time passes its length.
	/// </summary>
	public bool finishingMounting;

	/// <summary>
	/// Running is only the request; IsRunning also needs enough actual speed, and crouching only
	/// changes speed when running does not apply.
	/// </summary>
	public bool	running;
	public bool	crouching;
	
	/// <summary>
	/// Cached in Start.
	/// </summary>
	GameObject  _gameObject;
	/// <summary>
	/// Swapped by OnFPSInvisible and OnFPSVisible so that only one of the two objects is active.
	/// </summary>
	public GameObject deactiveWhenInvisible;
	public GameObject activeWhenInvisible;
	
	/// <summary>
	/// Returns 0 while tumbling or down; runSpeed only when running with no weapon action, weapon
	/// lowered and facing within 15 degrees of the mover's direction; otherwise crouchSpeed or
	/// walkSpeed.
	/// </summary>
	public override float GetCurrentMaxSpeed(){
		if(tumbling||Downing)
			return 0;
		
		// Facing 20 degrees off the path while running fails this test, so the cap falls to
		// walkSpeed, or crouchSpeed if crouching.
		if(running&&weaponControll==WeaponControll.None
		&&!weaponRised&&Vector3.Angle(headingTransform.forward,mover.currentForward)<15){
			return runSpeed;
		}else if(crouching)
			return crouchSpeed;
		else
			return walkSpeed;
			
	}
	
	/// <summary>
	/// Prepares all three clip sets, starts unarmed and seeds heading and the per-neck arrays;
	/// LateUpdate indexes those arrays, so Start must run before it.
	/// </summary>
	public override void Start () {
		_gameObject=gameObject;
		
		// Each set has its layers, wrap modes and mixing set here once, since AnimUpdate switches
		// sets freely per frame.
		AnimInit(noArmAnimSet);
		AnimInit(rifleAnimSet);
		AnimInit(pistolAnimSet);
				
		nowMotionSet=noArmAnimSet;
		targeting=false;
		
		hiding=false;
		
		// Starting from the current yaw keeps the first AnimUpdate from turning the body from
		// zero.
		nowHeading=headingTransform.rotation.eulerAngles.y;

		// Both arrays match neckTransforms one to one.
		lastNeckRotations=new Quaternion[neckTransforms.Length];
		NeckRotationsTarget=new Quaternion[neckTransforms.Length];

	}
	
	/// <summary>
	/// Only acts while enabled and an Animation exists; it stops animation, marks sleeping and
	/// moves the weapon to the invisible hanger.
	/// </summary>
	public override void OnFPSInvisible(){
		if(enabled&&_animation){
			sleeping=true;
			_animation.enabled=false;

			// The check is on the weapon script, but nowWeapon is what gets moved; GrabWeapon sets
			// both together.
			if(nowWeaponScript){
				nowWeapon.transform.parent=weaponHangingInvisible;
				nowWeapon.transform.localPosition=Vector3.up;
				nowWeapon.transform.localRotation=Quaternion.identity;
			}
			
			deactiveWhenInvisible.SetActive(false);
			activeWhenInvisible.SetActive(true);
		}
	}
	
	/// <summary>
	/// Reverse of OnFPSInvisible: turns animation back on and restores the weapon onto
	/// weaponHanging with the weapon's own offset and rotation.
	/// </summary>
	public override void OnFPSVisible(){
		if(enabled&&_animation){
			sleeping=false;
			_animation.enabled=true;

			if(nowWeaponScript){
				nowWeapon.transform.parent=weaponHanging;
				// Rotation is applied by writing euler angles into a copy, which replaces the
				// whole local rotation with Rotate.
				nowWeapon.transform.localPosition=nowWeaponScript.Offset;
				Quaternion nowRot=nowWeapon.transform.localRotation;
				nowRot.eulerAngles=nowWeaponScript.Rotate;
				nowWeapon.transform.localRotation=nowRot;
			}
			
			deactiveWhenInvisible.SetActive(true);
			activeWhenInvisible.SetActive(false);
		}
	}
	
	/// <summary>
	/// Parents the weapon to weaponHanging at its Offset and Rotate and returns true; while
	/// disabled it touches nothing and returns false.
	/// </summary>
	public override bool GrabWeapon(Weapon weapon){
		if(enabled){
		nowWeapon=weapon.gameObject;
		
		nowWeaponScript=weapon;
		
		nowWeapon.transform.parent=weaponHanging;
		nowWeapon.transform.localPosition=nowWeaponScript.Offset;
		
		Quaternion nowRot=nowWeapon.transform.localRotation;
		nowRot.eulerAngles=nowWeaponScript.Rotate;
		nowWeapon.transform.localRotation=nowRot;
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// OnFPSVisible runs first because it only acts while enabled; the next line disables this
	/// component.
	/// </summary>
	public override void OnStartingRagdoll(){
		OnFPSVisible();
		enabled=false;
		// Stopping all coroutines cuts SetWeapon and SetBodyReadyEngage mid-ramp, so their
		// in-progress flags are cleared by hand.
		StopAllCoroutines();
		isChangingRising=isChangingbodyState=false;
		// Matching the requested states to the committed ones lets later SetWeapon and
		// SetBodyReadyEngage calls run instead of returning at once as no-ops.
		risingWeapon=weaponRised;
		readyingBodyStat=canRiseWeapon;
		nowWeapon=null;
		nowWeaponScript=null;
		// Weapon references are cleared before the drop so this script no longer moves the weapon
		// on visibility changes.
		fpsRoler.DropCurrentWeapon();
	}
	/// <summary>
	/// StartCoroutine runs the sequence up to its first yield, which sets the phase to Start;
	/// setting Doing afterwards means the next frame skips the start clip and plays the lying clip.
	/// </summary>
	public override void OnStoppedRagdoll(bool isTumbled){
		enabled=true;
		if(isTumbled){
			StartCoroutine(StartTumble());
			nowAnimPhase=animPhase.Doing;
			tumbling=true;
			lastStat=CharacterState.Tumbling;

		}else{
			StartCoroutine(StartDown());
			Downing=true;
			nowAnimPhase=animPhase.Doing;			
			lastStat=CharacterState.Downed;
		}
	}
	
	/// <summary>
	/// Runs every frame: capture clips, normal animation or a heading snap while hidden, then the
	/// timers that end one-shot actions.
	/// </summary>
	public override void Update () {
		
		// Debug builds only: keys trigger a tumble or down for testing.
		if(Debug.isDebugBuild){
			if(Input.GetKeyDown("o"))
				StartCoroutine(StartTumble());

			if(Input.GetKeyDown("l"))
				StartCoroutine(StartDown());
		}

		// Captor and captive clips override all other animation and stop movement for this frame.
		if(beingCapturing||beingCaptured){
			if(beingCapturing)
				_animation.CrossFade(captureAnimation.name ,0.3f,PlayMode.StopAll);
			else
				_animation.CrossFade(capturedAnimation.name ,0.3f,PlayMode.StopAll);
			mover.HaltThisFlame();
		}else if(_animation.enabled){
			AnimUpdate();
		}else{
			if(targeting&&!IsRunning()){
				nowHeading=targetHeading;
				headingTransform.rotation=Quaternion.Euler(headingTransform.rotation.eulerAngles.WithY(nowHeading));
			}
			
		}

		// Each action ends once its clip length has passed since AnimStartedTime; if no matching
		// action or clip exists, AnimStarted is just cleared so other actions can start.
		if(AnimStarted&&nowMotionSet!=null){
			if(weaponControll==WeaponControll.ReloadMainEmpty
			&&nowMotionSet.reload){
				// The reload length is read from the clip state, unscaled by speed.
				if(Time.time>=AnimStartedTime+_animation[nowMotionSet.reload.name].length){
					// Sends the magazine from GetUsingWepMag to every receiver below this object
					// when no earlier step has marked the reload done.
					if(!reloaded)
						BroadcastMessage("WeaponAutoReload",fpsRoler.GetUsingWepMag(),SendMessageOptions.DontRequireReceiver);
					FinishReload();
					AnimStarted=false;
				}
			}else if(weaponControll==WeaponControll.FixJam
			&&nowMotionSet.dejam){
				if(Time.time>=AnimStartedTime+_animation[nowMotionSet.dejam.name].length){
					if(!dejamed)
						BroadcastMessage("ChargeBoltByHand",SendMessageOptions.DontRequireReceiver);
					FinishDejam();
					AnimStarted=false;
				}
			}else if(meleeing&&nowMelee){
				// A 1.2 s melee clip at meleeAnimSpeed 2 ends 0.6 s after it started; MeleeFire
				// runs here if no hit was sent during the clip.
				if(Time.time>=AnimStartedTime+_animation[nowMelee.name].length/meleeAnimSpeed){
					if(!meleed)
						MeleeFire();
					FinishMelee();
					AnimStarted=false;
				}
			}else
				AnimStarted=false;
		}
	}
	
	
	/// <summary>
	/// Runs after animation has posed the skeleton each frame, so these rotations override the
	/// animated neck and head.
	/// </summary>
	public override void LateUpdate(){
		
		// Hidden characters skip head look entirely.
		if(!_animation.enabled)
			return;
		
		// Head plus neck bones; each joint takes an equal share of the limits and speeds, so two
		// neck bones with headLookLimitX 90 give each joint ±30 degrees yaw at 60 degrees per
		// second.
		float jointCount=neckTransforms.Length+1;
		
		// Both head and head root must be assigned, otherwise neither neck nor head is touched.
		if(headTrasnform&&headRootTrasnform){

			int t=0;	
			for(;t<neckTransforms.Length;t++){
				
				// Looking is only active with a watch point and no one-shot action; otherwise each
				// joint follows its animated pose at the same limited rate.
				if(!AnimStarted&&watchPosSet){
					// Aims the bone straight at the point using the head root's up, then each axis
					// below is limited against last frame's rotation.
					neckTransforms[t].LookAt(watchPos,headRootTrasnform.up);
					// Pitch uses the Y limit and speed: the clamped target angle is approached
					// from last frame's pitch by at most speed×deltaTime/jointCount degrees.
					float headRotationX=Mathf.MoveTowardsAngle(lastNeckRotations[t].eulerAngles.x,VellatiaMathf.ClampAngle(neckTransforms[t].localRotation.eulerAngles.x,-headLookLimitY/jointCount,headLookLimitY/jointCount),headLookYSpeed*Time.deltaTime/jointCount);
					Quaternion RotationX=neckTransforms[t].localRotation;
					Vector3 RotationXE=RotationX.eulerAngles;
					RotationXE.x=headRotationX;
					RotationX.eulerAngles=RotationXE;
					neckTransforms[t].localRotation=RotationX;
					
					// Yaw is read after the new pitch was written, so the axes are limited one at
					// a time on the updated rotation.
					float headRotationY=Mathf.MoveTowardsAngle(lastNeckRotations[t].eulerAngles.y,VellatiaMathf.ClampAngle(neckTransforms[t].localRotation.eulerAngles.y,-headLookLimitX/jointCount,headLookLimitX/jointCount),headLookXSpeed*Time.deltaTime/jointCount);
					Quaternion RotationY=neckTransforms[t].localRotation;
					Vector3 RotationYE=RotationY.eulerAngles;
					RotationYE.y=headRotationY;
					RotationY.eulerAngles=RotationYE;
					neckTransforms[t].localRotation=RotationY;
					
					// Roll is handled the same way with the Z limit and speed.
					float headRotationZ=Mathf.MoveTowardsAngle(lastNeckRotations[t].eulerAngles.z,VellatiaMathf.ClampAngle(neckTransforms[t].localRotation.eulerAngles.z,-headLookLimitZ/jointCount,headLookLimitZ/jointCount),headLookZSpeed*Time.deltaTime/jointCount);
					Quaternion RotationZ=neckTransforms[t].localRotation;
					Vector3 RotationZE=RotationZ.eulerAngles;
					RotationZE.z=headRotationZ;
					RotationZ.eulerAngles=RotationZE;
					neckTransforms[t].localRotation=RotationZ;
				}else{
					
					// Without a look target no clamping happens, but the rate limit still eases
					// the joint back to the animated pose instead of snapping.
					float headRotationX=Mathf.MoveTowardsAngle(lastNeckRotations[t].eulerAngles.x,neckTransforms[t].localRotation.eulerAngles.x,headLookYSpeed*Time.deltaTime/jointCount);
					Quaternion RotationX=neckTransforms[t].localRotation;
					Vector3 RotationXE=RotationX.eulerAngles;
					RotationXE.x=headRotationX;
					RotationX.eulerAngles=RotationXE;
					neckTransforms[t].localRotation=RotationX;
					
					float headRotationY=Mathf.MoveTowardsAngle(lastNeckRotations[t].eulerAngles.y,neckTransforms[t].localRotation.eulerAngles.y,headLookXSpeed*Time.deltaTime/jointCount);
					Quaternion RotationY=neckTransforms[t].localRotation;
					Vector3 RotationYE=RotationY.eulerAngles;
					RotationYE.y=headRotationY;
					RotationY.eulerAngles=RotationYE;
					neckTransforms[t].localRotation=RotationY;
					
					float headRotationZ=Mathf.MoveTowardsAngle(lastNeckRotations[t].eulerAngles.z,neckTransforms[t].localRotation.eulerAngles.z,headLookZSpeed*Time.deltaTime/jointCount);
					Quaternion RotationZ=neckTransforms[t].localRotation;
					Vector3 RotationZE=RotationZ.eulerAngles;
					RotationZE.z=headRotationZ;
					RotationZ.eulerAngles=RotationZE;
					neckTransforms[t].localRotation=RotationZ;
				}
				
				// Stored for the next frame's rate limit.
				lastNeckRotations[t]=neckTransforms[t].localRotation;
			}
			
			
			
			// The head gets the same treatment as each neck bone, using its own share of the
			// limits.
			if(!AnimStarted&&watchPosSet){
				
				headTrasnform.LookAt(watchPos,headRootTrasnform.up);
				float headRotationX=Mathf.MoveTowardsAngle(lastHeadRotations.eulerAngles.x,VellatiaMathf.ClampAngle(headTrasnform.localRotation.eulerAngles.x,-headLookLimitY/jointCount,headLookLimitY/jointCount),headLookYSpeed*Time.deltaTime/jointCount);
				Quaternion RotationX=headTrasnform.localRotation;
				Vector3 RotationXE=RotationX.eulerAngles;
				RotationXE.x=headRotationX;
				RotationX.eulerAngles=RotationXE;
				headTrasnform.localRotation=RotationX;


				float headRotationY=Mathf.MoveTowardsAngle(lastHeadRotations.eulerAngles.y,VellatiaMathf.ClampAngle(headTrasnform.localRotation.eulerAngles.y,-headLookLimitX/jointCount,headLookLimitX/jointCount),headLookXSpeed*Time.deltaTime/jointCount);
				Quaternion RotationY=headTrasnform.localRotation;
				Vector3 RotationYE=RotationY.eulerAngles;
				RotationYE.y=headRotationY;
				RotationY.eulerAngles=RotationYE;
				headTrasnform.localRotation=RotationY;


				float headRotationZ=Mathf.MoveTowardsAngle(lastHeadRotations.eulerAngles.z,VellatiaMathf.ClampAngle(headTrasnform.localRotation.eulerAngles.z,-headLookLimitZ/jointCount,headLookLimitZ/jointCount),headLookZSpeed*Time.deltaTime/jointCount);
				Quaternion RotationZ=headTrasnform.localRotation;
				Vector3 RotationZE=RotationZ.eulerAngles;
				RotationZE.z=headRotationZ;
				RotationZ.eulerAngles=RotationZE;
				headTrasnform.localRotation=RotationZ;
			}else{

				float headRotationX=Mathf.MoveTowardsAngle(lastHeadRotations.eulerAngles.x,headTrasnform.localRotation.eulerAngles.x,headLookYSpeed*Time.deltaTime/jointCount);
				Quaternion RotationX=headTrasnform.localRotation;
				Vector3 RotationXE=RotationX.eulerAngles;
				RotationXE.x=headRotationX;
				RotationX.eulerAngles=RotationXE;
				headTrasnform.localRotation=RotationX;

				float headRotationY=Mathf.MoveTowardsAngle(lastHeadRotations.eulerAngles.y,headTrasnform.localRotation.eulerAngles.y,headLookXSpeed*Time.deltaTime/jointCount);
				Quaternion RotationY=headTrasnform.localRotation;
				Vector3 RotationYE=RotationY.eulerAngles;
				RotationYE.y=headRotationY;
				RotationY.eulerAngles=RotationYE;
				headTrasnform.localRotation=RotationY;

				float headRotationZ=Mathf.MoveTowardsAngle(lastHeadRotations.eulerAngles.z,headTrasnform.localRotation.eulerAngles.z,headLookZSpeed*Time.deltaTime/jointCount);
				Quaternion RotationZ=headTrasnform.localRotation;
				Vector3 RotationZE=RotationZ.eulerAngles;
				RotationZE.z=headRotationZ;
				RotationZ.eulerAngles=RotationZE;
				headTrasnform.localRotation=RotationZ;
			}

			
			// Kept for the next frame.
			lastHeadRotations=headTrasnform.localRotation;

		
		
		}
	}
	
	/// <summary>
	/// Seconds for a full weapon raise or lower; 0.2 means riseProgress crosses 0 to 1 in about 0.2
	/// s.
	/// </summary>
	[Range(0.01f,0.3f)]
	public float riseSpeed=0.2f;
	bool risingWeapon;
	float riseProgress;
	float riseProgressTarget;
	
	bool isRising;
	bool isChangingRising;

	/// <summary>
	/// Coroutine that ramps riseProgress toward raised or lowered; raising is refused while
	/// running, and a call is ignored when already in that state or while another change runs.
	/// </summary>
	public override IEnumerator SetWeapon(bool rise){
		if(IsRunning()&&rise)yield break;
		if(risingWeapon==rise || isChangingRising)yield break;
		
		isChangingRising=true;
		// Raising first needs the body ready, so it starts SetBodyReadyEngage and waits frame by
		// frame until canRiseWeapon turns true.
		if(!canRiseWeapon&&rise){
			StartCoroutine(SetBodyReadyEngage(true));
			while(!canRiseWeapon)
				yield return null;
		}
		
		risingWeapon=rise;
		

		// isRising switches at once and drives the aim blend in AnimUpdate, while weaponRised only
		// changes after the ramp ends.
		if(risingWeapon){
			riseProgress=0;
			isRising=true;
			while(riseProgress<1){
				// Progress per frame is deltaTime/riseSpeed, so at 60 fps with 0.2 s each step is
				// about 0.083.
				riseProgress+=Time.deltaTime/riseSpeed;
				yield return null;
			}
		}else{
			riseProgress=1;
			isRising=false;
			while(riseProgress>0){
				riseProgress-=Time.deltaTime/riseSpeed;
				yield return null;
			}
		}
		
		// Only a completed raise counts as raised; a lowered ramp leaves it false.
		weaponRised=riseProgress>=1?true:false;
		isChangingRising=false;
		yield break;
	}

	/// <summary>
	/// Firing needs a fully raised weapon and no reload, dejam or melee in progress.
	/// </summary>
	public override bool ReadyToFire(){
		return weaponRised&&!AnimStarted;
	}

	/// <summary>
	/// Ease or firing sub-set of nowMotionSet chosen in AnimUpdate; tumble and down also reset it
	/// to ease.
	/// </summary>
	AnimationSet nowMotionMode;

	/// <summary>
	/// Base clip chosen this frame; emptied before selection and cross-faded afterwards.
	/// </summary>
	string nowAnimName;

	/// <summary>
	/// Per-frame animation driver: picks the clip set, handles tumble and down state, turns the
	/// body, chooses one base clip by priority, then layers action, lean or aim clips.
	/// </summary>
	public override void AnimUpdate(){
		if(nowWeaponScript){
			// Pistol clips for HandGun grips, rifle clips for every other grip.
			if(nowWeaponScript.gripType==GripMode.HandGun)
				nowMotionSet=pistolAnimSet;
			else
				nowMotionSet=rifleAnimSet;
		}else
			nowMotionSet=noArmAnimSet;

		
		// Flattened to the ground plane so slopes do not affect the direction match for move
		// clips.
		Vector3 nowVelo=mover.GetCurrentVelocity();
		nowVelo.y=0;
		
		// Speeds of 0.3 or less count as standing.
		isMoving=mover.currentMoveSpeed>0.3f;
		
		// A mounted report from the melee manager starts a tumble.
		if(IsTrue(meleeManager.IsMounted())){
			StartCoroutine(StartTumble());
		}
		
		// While tumbling or down the mover is halted, characterState follows the phase, and any
		// reload, dejam, melee or mount is finished.
		if(tumbling||Downing){
			mover.HaltThisFlame();

			// Lerp with deltaTime×10 removes about a sixth of slipDir per frame at 60 fps.
			slipDir=Vector3.Lerp(slipDir,Vector3.zero,Time.deltaTime*10);

			
			if(tumbling){
				if(nowAnimPhase==animPhase.Start){
					characterState=CharacterState.TumblingStart;
				}else if(nowAnimPhase==animPhase.Doing){

					characterState=CharacterState.Tumbling;
				}else if(nowAnimPhase==animPhase.End){

					characterState=CharacterState.TumblingEnd;

				}
			}else{
				if(nowAnimPhase==animPhase.Start){
					characterState=CharacterState.DownStart;
				}else if(nowAnimPhase==animPhase.Doing){

					characterState=CharacterState.Downed;
				}else if(nowAnimPhase==animPhase.End){

					characterState=CharacterState.StandingUpFromDown;
				}
			}

			
			// These finishes keep their own flags consistent, so a knockdown never leaves an
			// action half-running.
			if(weaponControll==WeaponControll.ReloadMainEmpty)
				FinishReload();
			if(weaponControll==WeaponControll.FixJam)
				FinishDejam();
			if(meleeing){
				FinishMelee();
			}			
			if(IsTrue(meleeManager.IsMounting()))
					meleeManager.FinishMounted();
			finishingMounting=false;
			// The coroutine sets phase None when the last clip ends; the flags drop here on the
			// next frame.
			if(nowAnimPhase==animPhase.None)
				tumbling=Downing=false;
		}else{
			
			// Running lowers the weapon, matching SetWeapon's refusal to raise while running.
			if(weaponRised||risingWeapon){
				if(IsRunning())
					StartCoroutine(SetWeapon(false));
			}
			// Firing poses need both a combat reason and a held weapon; otherwise the ease poses
			// are used.
			if(isEngaging||(weaponControll!=WeaponControll.None)||meleeing)
				if(!tumbling&&!Downing&&nowWeaponScript){
					nowMotionMode=nowMotionSet.FiringMotion;
				}else
					nowMotionMode=nowMotionSet.EaseMotion;
			else
				nowMotionMode=nowMotionSet.EaseMotion;
			
			// Heading priority: running or falling follows the parent's yaw, then a SetHeading
			// target, then the watch point, then the parent again.
			float wantedHeading=targetHeading;
			if(IsRunning()||mover.nowAnimStat==AIAnimState.Fall){
				wantedHeading=headingTransform.parent.rotation.eulerAngles.y;
			}else if(!targeting){
				if(watchPosSet){
					float parentHeading=headingTransform.parent.rotation.eulerAngles.y;
					wantedHeading=GetAngle(headingTransform.position,watchPos).eulerAngles.y;
					// The body turns only by the part beyond headLookLimitX: watch at 120 degrees
					// with parent at 0 and limit 90 gives 30, and a watch at 60 gives 0, leaving
					// the head to cover the rest.
					wantedHeading=Mathf.MoveTowardsAngle(wantedHeading,parentHeading,headLookLimitX);
				}else{
					wantedHeading=headingTransform.parent.rotation.eulerAngles.y;
				}
			}
			// Heading is frozen during tumble, down, tackle and mount ending.
			if(!tumbling&&!Downing&&!tackling&&!finishingMounting)
				nowHeading=Mathf.MoveTowardsAngle(nowHeading,wantedHeading,headingSmooth*Time.deltaTime);
			// Writes only when the yaw differs, keeping the X and Z euler angles of the transform.
			if(headingTransform.rotation.eulerAngles.y!=nowHeading){
				headingTransform.rotation=Quaternion.Euler(headingTransform.rotation.eulerAngles.WithY(nowHeading));
			}
			
			
			
			
			float bestAngle=Mathf.Infinity;
			moveAnim bestAnim=null;
			
			
			// These flags and the prone collider are cleared every frame and set again only by the
			// branches that need them.
			mounting=false;
			AnimCrouch=false;

			
			mounted=false;
			proneCollider.enabled=false;

			nowAnimName=string.Empty;
			
			// Base clip priority runs in this order: mount ending, mounting, running, crouch idle,
			// crouch moving, fall, jump, standing, walking.
			if(finishingMounting){
				
				mover.HaltThisFlame();
				nowAnimName=nowMotionSet.FinishMountPosition.name;
				// Written as "not at or below", so the mount ending stops once the clip's time has
				// run past its length.
				if(!(_animation[nowAnimName].time<=_animation[nowAnimName].length))
					finishingMounting=false;
				characterState=CharacterState.StandingUpFromDown;
				
			}else if(IsTrue(meleeManager.IsMounting())){
				mover.HaltThisFlame();
				nowMotionMode=nowMotionSet.EaseMotion;
				nowAnimName=nowMotionSet.MountPosition.name;
				mounting=true;
				
			}else if(IsRunning()){
				nowMotionMode=nowMotionSet.EaseMotion;
				nowAnimName=nowMotionSet.SprintMotion.name;
				// Sprint playback scales with real speed relative to runSpeed.
				_animation[nowAnimName].speed=mover.currentMoveSpeed/runSpeed*SprintMotionSpeed;
				
				// Blend with weight 0 fades the footstep clip out while any other base clip plays.
				if(nowAnimName!=footStepAnimation.name)
					_animation.Blend(footStepAnimation.name, 0);
				
				characterState=CharacterState.Running;

			}else if(crouching&&mover.nowAnimStat==AIAnimState.Idle){
				characterState=CharacterState.Crouching;
				if((weaponControll!=WeaponControll.None)||meleeing){
					nowAnimName=nowMotionMode.crouch.name;
					characterState=CharacterState.ReloadCrouch;
				}else if(hiding&&!isChangingRising&&!isRising){
					nowAnimName=nowMotionSet.hiding.name;
				}else{
					nowAnimName=nowMotionMode.crouch.name;
				}
				
					
			}else if(crouching&&mover.nowAnimStat==AIAnimState.Moving){
				
				
				nowVelo.Normalize();
				foreach(moveAnim anim in nowMotionMode.crouchMoveAnimations){
					
					if(Vector3.Angle(nowVelo,headingTransform.rotation*anim.bestAngle)<bestAngle){
						bestAnim=anim;
						bestAngle=Vector3.Angle(nowVelo,headingTransform.rotation*anim.bestAngle);
					}
				}
				
				nowAnimName=bestAnim.anim.name;
				
				// A positive maxAnimSpeed scales playback further; at 0.5 m/s, crouchSpeed 1 and
				// maxAnimSpeed 2 the clip plays at 1.
				if(bestAnim.maxAnimSpeed>0)
					_animation[nowAnimName].speed=mover.currentMoveSpeed/crouchSpeed*bestAnim.maxAnimSpeed;
				else
					_animation[nowAnimName].speed=mover.currentMoveSpeed/crouchSpeed;

				characterState=CharacterState.Crawling;

				if(nowAnimName!=footStepAnimation.name)
					_animation.Blend(footStepAnimation.name, 0);
			}else if(mover.nowAnimStat==AIAnimState.Fall){
				nowAnimName=nowMotionSet.fall.name;
				
				characterState=CharacterState.Falling;
				
			}else if(mover.nowAnimStat==AIAnimState.Jump){
				nowAnimName=nowMotionSet.jump.name;		
				characterState=CharacterState.Jumping;

			}else if(!isMoving){
				
				if(meleeing&&nowMotionSet.MeleeStand)
					nowAnimName=nowMotionSet.MeleeStand.name;
				else
					nowAnimName=nowMotionMode.stand.name;

				if((weaponControll!=WeaponControll.None)||meleeing){
					characterState=CharacterState.ReloadStand;
				}else
				characterState=CharacterState.Idle;
				
			}else{
				nowVelo.Normalize();
				foreach(moveAnim anim in nowMotionMode.moveAnimations){
					
					if(Vector3.Angle(nowVelo,headingTransform.rotation*anim.bestAngle)<bestAngle){
						bestAnim=anim;
						bestAngle=Vector3.Angle(nowVelo,headingTransform.rotation*anim.bestAngle);
					}
				}
				
				nowAnimName=bestAnim.anim.name;

				if(bestAnim.maxAnimSpeed>0)
					_animation[nowAnimName].speed=mover.currentMoveSpeed/walkSpeed*bestAnim.maxAnimSpeed;
				else
					_animation[nowAnimName].speed=mover.currentMoveSpeed/walkSpeed;

				characterState=CharacterState.Trotting;

				if(nowAnimName!=footStepAnimation.name)
					_animation.Blend(footStepAnimation.name, 0);
			}
			
			// All base clips replace each other with a 0.5 s cross-fade.
			if(!string.IsNullOrEmpty(nowAnimName))
				_animation.CrossFade(nowAnimName ,0.5f,PlayMode.StopAll);
			else{
				weaponRised=false;
				print("Animation is null!!");
			}
				
			
			// Second stage: overlays and snaps that sit on top of the base clip, again chosen by
			// priority.
			if(mounting&&IsTrue(meleeManager.IsMounting())){
				mover.HaltThisFlame();
				MeleeManager pairManager=(MeleeManager)meleeManager.pairOfMount.GetComponent(typeof(MeleeManager));
				
				// The mount point and a point one MountForward further on are taken in the pair's
				// space; their flattened difference gives a yaw-only facing.
				Vector3 mountPos=pairManager.MountPositionRoot.TransformPoint(pairManager.MountOffset);
				Vector3 mountPosT=mountPos;mountPosT.y=0;
				Vector3 mountPosD=pairManager.MountPositionRoot.TransformPoint(pairManager.MountOffset+pairManager.MountForward);
				Vector3 mountPosDT=mountPosD;mountPosDT.y=0;
				Quaternion mountRot=Quaternion.LookRotation(mountPosDT-mountPosT);
				
				// The root is placed on the pair's mount point and then set to the pair's height,
				// and the heading transform's local rotation is cleared so the root alone sets
				// facing.
				headingTransform.root.position=mountPos;
				
				float y=headingTransform.root.position.y;
				Vector3 	headingPos=headingTransform.position;
				headingPos.y=y;
				headingTransform.position=headingPos;
				
				y=pairManager.transform.position.y;
				Vector3 	nowPos=headingTransform.root.position;
				nowPos.y=y;
				headingTransform.root.position=nowPos;
				
				headingTransform.root.rotation=mountRot;
				headingTransform.localRotation=Quaternion.identity;
				
				if(meleeing&&nowMelee)
					_animation.CrossFade(nowMelee.name,0.5f,PlayMode.StopAll);
				
				characterState=CharacterState.Mounting;
			}else if(mounted&&meleeManager.pairOfMount){
				
				characterState=CharacterState.Mounted;
				
			}else if(weaponControll==WeaponControll.ReloadMainEmpty){
				if(nowMotionSet.reload)
					_animation.Blend(nowMotionSet.reload.name,1,0.3f);
			}else if(weaponControll==WeaponControll.FixJam){
				if(nowMotionSet.dejam)
					_animation.Blend(nowMotionSet.dejam.name,1,0.3f);
			}else if(meleeing){
				if(nowMelee)
					if(isMovableMelee)
						_animation.Blend(nowMelee.name,1,0.3f);
					else
						_animation.CrossFade(nowMelee.name,0.3f,PlayMode.StopAll);
				characterState=CharacterState.Melee;
			}else if(nowMotionSet.aimUpDown&&isRising){

				// Pitch moves toward targetElevation at headingSmooth degrees per second, limited
				// to ±89.
				nowElevation=Mathf.Clamp(Mathf.MoveTowards(nowElevation,targetElevation,headingSmooth * Time.deltaTime),-89,89);
				
				if(leanRight&&crouching&&mover.nowAnimStat==AIAnimState.Idle){
					// Aim and lean clips have speed 0, so time is set directly as a pose: 30
					// degrees gives time 0.5 s, and the blend weight follows riseProgress.
					_animation[nowMotionSet.crouchLeanRight.name].time=nowElevation/60;
					_animation.Blend(nowMotionSet.crouchLeanRight.name,riseProgress,0.3f);
						
				}else if(leanRight&&mover.nowAnimStat==AIAnimState.Idle){
					_animation[nowMotionSet.leanRight.name].time=nowElevation/60;
					_animation.Blend(nowMotionSet.leanRight.name,riseProgress,0.3f);
					
				}else if(leanLeft&&crouching&&mover.nowAnimStat==AIAnimState.Idle){
					_animation[nowMotionSet.crouchLeanLeft.name].time=nowElevation/60;
					_animation.Blend(nowMotionSet.crouchLeanLeft.name,riseProgress,0.3f);
						
				}else if(leanLeft&&mover.nowAnimStat==AIAnimState.Idle){
					_animation[nowMotionSet.leanLeft.name].time=nowElevation/60;
					_animation.Blend(nowMotionSet.leanLeft.name,riseProgress,0.3f);
					
				}else if(crouching&&mover.nowAnimStat==AIAnimState.Moving&&nowMotionSet.aimCrouchUpDown){
					_animation[nowMotionSet.aimCrouchUpDown.name].time=nowElevation/60;
					_animation.Blend(nowMotionSet.aimCrouchUpDown.name,riseProgress,0.3f);
										
				}else{
					_animation[nowMotionSet.aimUpDown.name].time=nowElevation/60;
					_animation.Blend(nowMotionSet.aimUpDown.name,riseProgress,0);
				}
			}else{
				
				nowElevation=0;
			}
		}
	}
	
	
	/// <summary>
	/// Sets the look and turn target used by LateUpdate and AnimUpdate.
	/// </summary>
	public override void SetWatchPos(Vector3 pos){
		watchPos=pos;
		watchPosSet=true;
	}
	
	public override void DeleteWatchPos(){
		watchPosSet=false;
	}
	
	/// <summary>
	/// Clears only if the stored point is still this one, so removing an old target leaves a newer
	/// one in place.
	/// </summary>
	public override void DeleteWatchPos(Vector3 pos){
		if(watchPos==pos)
			watchPosSet=false;
	}

	/// <summary>
	/// Starts a random smash melee only with no action running, not knocked over and no weapon
	/// action.
	/// </summary>
	public override void StartSmashMelee(){
		if(!AnimStarted&&!tumbling&&!Downing&&weaponControll==WeaponControll.None){
			// Random.Range with ints excludes the upper bound, so every index is valid; with an
			// empty array nowMelee keeps its prior value, which FinishMelee resets to null.
			if(nowMotionSet.SmashMelee.Length>0)
				nowMelee=nowMotionSet.SmashMelee[Random.Range(0,nowMotionSet.SmashMelee.Length)];
			
			// Resets all action flags and starts the timer that Update checks; meleed false lets
			// MeleeFire send one hit.
			if(nowMelee){
				AnimStartedTime=Time.time;
				_animation[nowMelee.name].speed=meleeAnimSpeed;
				meleeing=true;
				meleed=false;
				reloaded=false;
				dejamed=false;
				AnimStarted=true;
				// The string tells the melee manager which kind of melee began.
				meleeManager.InitiatingMelee("SmashMelee");
			}
		}
	}

	/// <summary>
	/// Same as smash melee, drawing from the normal melee clips.
	/// </summary>
	public override void StartMelee(){
		if(!AnimStarted&&!tumbling&&!Downing&&weaponControll==WeaponControll.None){
			if(nowMotionSet.Melee.Length>0)
				nowMelee=nowMotionSet.Melee[Random.Range(0,nowMotionSet.Melee.Length)];
			
			if(nowMelee){
				AnimStartedTime=Time.time;
				_animation[nowMelee.name].speed=meleeAnimSpeed;
				meleeing=true;
				meleed=false;
				dejamed=false;
				reloaded=false;
				AnimStarted=true;
				meleeManager.InitiatingMelee("NormalMelee");
			}
		}
	}
	
	/// <summary>
	/// Coroutine that runs a tackle until FinishMelee clears tackling, either from Update's timer
	/// or from elsewhere.
	/// </summary>
	public override IEnumerator StartTackleMelee(){
		if(!AnimStarted&&!tumbling&&!Downing&&weaponControll==WeaponControll.None){
			if(nowMotionSet.Tackle)
				nowMelee=nowMotionSet.Tackle;
			
			if(nowMelee){
				AnimStartedTime=Time.time;
				_animation[nowMelee.name].speed=meleeAnimSpeed;
				_animation[nowMelee.name].time=0;
				meleeing=true;
				// meleed is set at the start, so Update's timer ends the tackle without calling
				// MeleeFire.
				meleed=true;
				tackling=true;
				reloaded=false;
				dejamed=false;
				AnimStarted=true;
				meleeManager.InitiatingMelee("TackleMelee");
				
				// Each frame obstacles are ignored and the character either keeps running the
				// tackle clip or, once mounting, holds the captured pose on the pair.
				while(tackling){
					mover.IgnoreObstaclesThisFlame();
					if(IsTrue(meleeManager.IsMounting())){
						
						nowMelee=nowMotionSet.TackleCaptured;
						_animation.CrossFade(nowMelee.name,0.3f,PlayMode.StopAll);
						MeleeManager	pairManager=(MeleeManager)meleeManager.pairOfMount.GetComponent(typeof(MeleeManager));
						if(pairManager){
							// Moving the root back by capturePos−mountPos puts this character's
							// capture point onto the pair's mount point: a capture point 1 m ahead
							// of the mount point moves the root 1 m back.
							Vector3 	mountPos=pairManager.MountPositionRoot.TransformPoint(pairManager.MountOffset);
							Vector3 	capturePos=meleeManager.CaptureTransform.TransformPoint(meleeManager.CaptureOffset);
							Debug.DrawLine(headingTransform.root.position,headingTransform.root.position+capturePos-mountPos,Color.red);
							Debug.DrawLine(mountPos,capturePos,Color.yellow);
							headingTransform.root.position-=(capturePos-mountPos);
							
							
							float y=headingTransform.root.position.y;
							Vector3 	headingPos=headingTransform.position;
							headingPos.y=y;
							headingTransform.position=headingPos;
							
							y=meleeManager.pairOfMount.transform.position.y;
							Vector3 	nowPos=headingTransform.root.position;
							nowPos.y=y;
							headingTransform.root.position=nowPos;
							
							// Facing follows this character's own MountForward, flattened to yaw.
							Vector3 mountDirT=meleeManager.MountPositionRoot.TransformDirection(meleeManager.MountForward);mountDirT.y=0;
							
							Quaternion mountRot=Quaternion.LookRotation(mountDirT);
							headingTransform.root.rotation=mountRot;
						}
					}else{
						// Forces running so movement and speed follow sprint rules during the
						// tackle.
						running=true;
						_animation.CrossFade(nowMelee.name,0.3f,PlayMode.StopAll);
					}
					
					yield return null;
				}
			}
		}
	}

	/// <summary>
	/// Returns TackleCaptured when a Tackle clip exists, otherwise the empty Tackle reference.
	/// </summary>
	public override AnimationClip HasTackleMelee(){
		return nowMotionSet.Tackle?
			nowMotionSet.TackleCaptured:
			nowMotionSet.Tackle;
	}

	/// <summary>
	/// Tackle needs no action running, no mount in either direction, both tackle clips and no
	/// knockdown or mount ending.
	/// </summary>
	public override object CanTackleMelee(){
		return !AnimStarted
			&&!IsTrue(meleeManager.IsMounting())
			&&!IsTrue(meleeManager.IsMounted())
			&&nowMotionSet.Tackle
			&&nowMotionSet.TackleCaptured
			&&!tumbling
			&&!Downing
			&&!finishingMounting;
	}

	/// <summary>
	/// True when the current set has any mount melee clips.
	/// </summary>
	public override bool HasMountMelee(){
		return nowMotionSet.MountMelee.Length>0;
	}
	
	/// <summary>
	/// Mount melee is only possible while this character is mounting.
	/// </summary>
	public override object CanMountMelee(){
		return !AnimStarted
			&&IsTrue(meleeManager.IsMounting())
			&&nowMotionSet.MountMelee.Length>0			
			&&!finishingMounting;
	}
	
	public override bool CanSmashMelee(){
		return !AnimStarted
			&&!IsTrue(meleeManager.IsMounting())
			&&!IsTrue(meleeManager.IsMounted())
			&&nowMotionSet.SmashMelee.Length>0
			&&!tumbling
			&&!Downing
			&&!finishingMounting;
	}

	public override bool CanMelee(){
		return !AnimStarted
			&&!IsTrue(meleeManager.IsMounting())
			&&!IsTrue(meleeManager.IsMounted())
			&&nowMotionSet.Melee.Length>0
			&&!tumbling
			&&!Downing
			&&!finishingMounting;
	}
	public override bool CanStompMelee(){
		return !AnimStarted
			&&!IsTrue(meleeManager.IsMounting())
			&&!IsTrue(meleeManager.IsMounted())
			&&nowMotionSet.BelowMelee.Length>0			
			&&!tumbling
			&&!Downing
			&&!finishingMounting;
	}
	
	/// <summary>
	/// Without fpsRoler this is false; otherwise it passes on the magazine from GetUsingWepMag when
	/// the usual action and clip checks pass.
	/// </summary>
	public override object CanReload(){
		if(!fpsRoler)
			return false;
		if(!AnimStarted
			&&!IsTrue(meleeManager.IsMounting())
			&&!IsTrue(meleeManager.IsMounted())
			&&nowMotionSet.reload
			&&!tumbling
			&&!Downing
			&&!finishingMounting)
			return fpsRoler.GetUsingWepMag();
		return false;
	}
	
	/// <summary>
	/// Same checks as reload but needs a dejam clip and returns the check itself.
	/// </summary>
	public override object CanDejam(){
		return !AnimStarted
			&&!IsTrue(meleeManager.IsMounting())
			&&!IsTrue(meleeManager.IsMounted())
			&&nowMotionSet.dejam
			&&!tumbling
			&&!Downing
			&&!finishingMounting;
	}
	
	
	/// <summary>
	/// Picks a random mount melee clip only while mounting, then starts it like the other melee
	/// kinds.
	/// </summary>
	public override void StartMountMelee(){
		if(!AnimStarted&&!tumbling&&!Downing&&weaponControll==WeaponControll.None){
			if(IsTrue(meleeManager.IsMounting()))
				nowMelee=nowMotionSet.MountMelee[Random.Range(0,nowMotionSet.MountMelee.Length)];
			
			if(nowMelee){
				AnimStartedTime=Time.time;
				_animation[nowMelee.name].speed=meleeAnimSpeed;
				meleeing=true;
				meleed=false;
				reloaded=false;
				dejamed=false;
				AnimStarted=true;
				meleeManager.InitiatingMelee("MountMelee");
			}
		}
	}

	public override void StartStompMelee(){
		if(!AnimStarted&&!tumbling&&!Downing&&weaponControll==WeaponControll.None ){
			if(nowMotionSet.BelowMelee.Length>0)
				nowMelee=nowMotionSet.BelowMelee[Random.Range(0,nowMotionSet.BelowMelee.Length)];
			
			if(nowMelee){
				AnimStartedTime=Time.time;
				_animation[nowMelee.name].speed=meleeAnimSpeed;
				meleeing=true;
				meleed=false;
				reloaded=false;
				dejamed=false;
				AnimStarted=true;
				meleeManager.InitiatingMelee("StompMelee");
			}
		}
	}

	/// <summary>
	/// Starts a dejam; Update's timer and AnimUpdate's overlay both key off weaponControll being
	/// FixJam.
	/// </summary>
	public override void StartDejam(){
		if(!AnimStarted&&!tumbling&&!Downing&&weaponControll==WeaponControll.None){
			reloaded=false;
			dejamed=false;
			meleeing=false;
			meleed=false;
			AnimStarted=true;
			AnimStartedTime=Time.time;
			weaponControll=WeaponControll.FixJam;		
		}
	}
	
	/// <summary>
	/// Starts a reload the same way, keyed off ReloadMainEmpty.
	/// </summary>
	public override void StartReload(){
		if(!AnimStarted&&!tumbling&&!Downing&&weaponControll==WeaponControll.None){
			reloaded=false;
			dejamed=false;
			meleeing=false;
			meleed=false;
			AnimStarted=true;
			AnimStartedTime=Time.time;
			weaponControll=WeaponControll.ReloadMainEmpty;		
		}
	}
	
	/// <summary>
	/// Ends any melee; a tackle that missed a mount can first knock this character down.
	/// </summary>
	public override void FinishMelee(){
		// StartDown runs to its first yield and sets phase Start; setting End afterwards sends the
		// next frame straight to the stand-up clip.
		if(tackling && !IsTrue(meleeManager.IsMounting()) && downWhenMissTackle){
			StartCoroutine(StartDown());
			Downing=true;
			nowAnimPhase=animPhase.End;
			_animation.CrossFade(nowMotionSet.DownEndAnim.name,0.5f,PlayMode.StopAll);

		}
		meleeing=false;
		meleed=false;
		tackling=false;
		AnimStarted=false;
		if(nowMelee && _animation.IsPlaying(nowMelee.name))
			_animation.Stop(nowMelee.name);
		// Tells the melee manager the melee is over; with no method of that name on it,
		// SendMessage reports an error.
		meleeManager.SendMessage("FinishMelee");
		nowMelee=null;
		isMovableMelee=false;
	}
	
	/// <summary>
	/// Marks the dejam done and frees the action slot.
	/// </summary>
	public override void FinishDejam(){
		dejamed=true;
		AnimStarted=false;
		weaponControll=WeaponControll.None;
	}
	
	public override void FinishReload(){
		reloaded=true;
		AnimStarted=false;
		weaponControll=WeaponControll.None;
	}
	
	/// <summary>
	/// Sets a yaw in degrees that AnimUpdate turns toward.
	/// </summary>
	public override void SetHeading(float angle){
		targeting=true;
		targetHeading=angle;
	}

	/// <summary>
	/// Targets within 0.1 m are ignored, since the flat direction to them would be nearly zero.
	/// </summary>
	public override void SetHeading(Vector3 vector){
		if(Vector3.Distance(headingTransform.position,vector)<0.1f)
			return;
		targeting=true;
		targetHeading=GetAngle(headingTransform.position,vector).eulerAngles.y;
	}

	public override void DeleteHeading(){
		targeting=false;
	}
	
	public override void SetElevation(float elevation){
		targetElevation=elevation;
	}
	
	/// <summary>
	/// Coroutine that snaps the yaw with every SkinnedCloth child disabled for one frame, then
	/// enables them again.
	/// </summary>
	public override IEnumerator SetDirection(float angle){
		
		int i=0;
		// Components are looked up before and after, so each pass works on the cloth found at that
		// moment.
		SkinnedCloth[] tClothes=gameObject.GetComponentsInChildren<SkinnedCloth>();
		for(;i<tClothes.Length;i++){
			tClothes[i].enabled=false;

		}

		if(headingTransform){
			headingTransform.rotation=Quaternion.Euler(headingTransform.rotation.eulerAngles.WithY(angle));
		}
		yield return null;
			
		int j=0;
		SkinnedCloth[] tClothes2=gameObject.GetComponentsInChildren<SkinnedCloth>();
		for(;j<tClothes2.Length;j++){
			tClothes2[j].enabled=true;
		}
	}
	
	/// <summary>
	/// Sends MeleeFireNow up the hierarchy once per melee; meleed stops Update from sending a
	/// second one.
	/// </summary>
	public override void MeleeFire(){
		if(meleeing){
			SendMessageUpwards("MeleeFireNow");
			meleed=true;
		}
	}

	/// <summary>
	/// Restarts the fire clip from zero; it is additive and once-only on the top layer, so it adds
	/// a recoil over any pose.
	/// </summary>
	public override void FiredBullet(){
		if(nowMotionSet.fire){
			_animation[nowMotionSet.fire.name].time=0;
			_animation.Play(nowMotionSet.fire.name);
		}
		
	}

	/// <summary>
	/// Yaw-only rotation from one point to another: heights are dropped before LookRotation.
	/// </summary>
	public override Quaternion GetAngle(Vector3 from,Vector3 to){
		return Quaternion.LookRotation(new Vector3(to.x,0, to.z) - new Vector3(from.x, 0, from.z));
	}

	/// <summary>
	/// Sets layer, wrap mode, speed and mixing for each clip in a set; every clip is optional
	/// except the move animation lists.
	/// </summary>
	public override void AnimInit(AIWeaponAnimationSet target){
		
		// Higher layers override lower ones: base stances 1, locomotion 2, lean and aim 3, actions
		// and knockdowns 5, tackle 6, fire 9.
		int baseLayer=1;
		int	weaponMixLayer=2;
		int specialMeleeLayer=5;
		int leanLayer=3;
		int tackleLayer=6;
		int weaponFireLayer=9;
		
		// Base stance clips loop.
		if(target.hiding){
			_animation[target.hiding.name].layer=baseLayer;
			_animation[target.hiding.name].wrapMode=WrapMode.Loop;
		}
		if(target.EaseMotion.stand){
			_animation[target.EaseMotion.stand.name].layer=baseLayer;
			_animation[target.EaseMotion.stand.name].wrapMode=WrapMode.Loop;
		}
		if(target.FiringMotion.stand){
			_animation[target.FiringMotion.stand.name].layer=baseLayer;
			_animation[target.FiringMotion.stand.name].wrapMode=WrapMode.Loop;
		}
		if(target.EaseMotion.crouch){
			_animation[target.EaseMotion.crouch.name].layer=baseLayer;
			_animation[target.EaseMotion.crouch.name].wrapMode=WrapMode.Loop;
		}
		if(target.FiringMotion.crouch){
			_animation[target.FiringMotion.crouch.name].layer=baseLayer;
			_animation[target.FiringMotion.crouch.name].wrapMode=WrapMode.Loop;
		}
		
		// The melee stand clip keeps its default wrap mode.
		if(target.MeleeStand)
			_animation[target.MeleeStand.name].layer=baseLayer;
		
		// Move clips of both motion kinds share layer 2 and loop.
		foreach(moveAnim anim in target.EaseMotion.moveAnimations){
			_animation[anim.anim.name].layer=weaponMixLayer;
			_animation[anim.anim.name].wrapMode=WrapMode.Loop;
		}
		
		foreach(moveAnim anim in target.FiringMotion.moveAnimations){
			_animation[anim.anim.name].layer=weaponMixLayer;
			_animation[anim.anim.name].wrapMode=WrapMode.Loop;
		}
		
		foreach(moveAnim anim in target.EaseMotion.crouchMoveAnimations){
			_animation[anim.anim.name].layer=weaponMixLayer;
			_animation[anim.anim.name].wrapMode=WrapMode.Loop;
		}
		
		foreach(moveAnim anim in target.FiringMotion.crouchMoveAnimations){
			_animation[anim.anim.name].layer=weaponMixLayer;
			_animation[anim.anim.name].wrapMode=WrapMode.Loop;
		}
		
		if(footStepAnimation){
			_animation[footStepAnimation.name].layer=weaponMixLayer;
			_animation[footStepAnimation.name].wrapMode=WrapMode.Loop;
		}
		
		// One-shot clips clamp at their end; the phase checks in StartTumble, StartDown and mount
		// ending compare time past length, which relies on these clamped clips.
		if(target.jump){
			_animation[target.jump.name].wrapMode=WrapMode.ClampForever;
			_animation[target.jump.name].layer=specialMeleeLayer;
		}
		
		// Fire is additive and mixed to mixingTransform, so it adds to the current pose instead of
		// replacing it.
		if(target.fire){
			_animation[target.fire.name].AddMixingTransform(mixingTransform);
			_animation[target.fire.name].blendMode=AnimationBlendMode.Additive;
			_animation[target.fire.name].wrapMode=WrapMode.Once;
			_animation[target.fire.name].layer=weaponFireLayer;
		}
		
		// Dejam, reload and normal melee are limited to mixingTransform's bones, so the lower body
		// keeps its base clip.
		if(target.dejam){
			_animation[target.dejam.name].wrapMode=WrapMode.ClampForever;
			_animation[target.dejam.name].layer=specialMeleeLayer;
			_animation[target.dejam.name].AddMixingTransform(mixingTransform);
		}
		
		if(target.reload){
			_animation[target.reload.name].wrapMode=WrapMode.ClampForever;
			_animation[target.reload.name].layer=specialMeleeLayer;
			_animation[target.reload.name].AddMixingTransform(mixingTransform);
		}
		
		foreach(AnimationClip anim in target.Melee){
			_animation[anim.name].wrapMode=WrapMode.ClampForever;
			_animation[anim.name].layer=specialMeleeLayer;
			_animation[anim.name].AddMixingTransform(mixingTransform);
		}
		
		foreach(AnimationClip anim in target.BelowMelee){
			_animation[anim.name].wrapMode=WrapMode.ClampForever;
			_animation[anim.name].layer=specialMeleeLayer;
		}
		foreach(AnimationClip anim in target.SmashMelee){
			_animation[anim.name].wrapMode=WrapMode.ClampForever;
			_animation[anim.name].layer=specialMeleeLayer;
		}
		
		foreach(AnimationClip anim in target.MountMelee){
			_animation[anim.name].wrapMode=WrapMode.ClampForever;
			_animation[anim.name].layer=specialMeleeLayer;
		}
		// Tackle clips get their own layer above other actions.
		if(target.Tackle){
			_animation[target.Tackle.name].wrapMode=WrapMode.ClampForever;
			_animation[target.Tackle.name].layer=tackleLayer;
		}
		if(target.TackleCaptured){
			_animation[target.TackleCaptured.name].wrapMode=WrapMode.ClampForever;
			_animation[target.TackleCaptured.name].layer=tackleLayer;
		}
		
		// Lean and aim clips are frozen with speed 0 and posed by setting their time in
		// AnimUpdate.
		if(target.leanLeft){
			_animation[target.leanLeft.name].speed=0;
			_animation[target.leanLeft.name].layer=leanLayer;
			_animation[target.leanLeft.name].wrapMode=WrapMode.Loop;
		}
		
		if(target.leanRight){
			_animation[target.leanRight.name].speed=0;
			_animation[target.leanRight.name].layer=leanLayer;
			_animation[target.leanRight.name].wrapMode=WrapMode.Loop;
		}
		
		if(target.crouchLeanRight){
			_animation[target.crouchLeanRight.name].speed=0;
			_animation[target.crouchLeanRight.name].layer=leanLayer;
			_animation[target.crouchLeanRight.name].wrapMode=WrapMode.Loop;
		}
		
		if(target.crouchLeanLeft){
			_animation[target.crouchLeanLeft.name].speed=0;
			_animation[target.crouchLeanLeft.name].layer=leanLayer;
			_animation[target.crouchLeanLeft.name].wrapMode=WrapMode.Loop;
		}
		
		if(target.aimUpDown){
			_animation[target.aimUpDown.name].speed=0;
			_animation[target.aimUpDown.name].layer=leanLayer;
			_animation[target.aimUpDown.name].AddMixingTransform(mixingTransform);
			_animation[target.aimUpDown.name].wrapMode=WrapMode.Loop;
		}
		
		if(target.aimCrouchUpDown){
			_animation[target.aimCrouchUpDown.name].speed=0;
			_animation[target.aimCrouchUpDown.name].layer=leanLayer;
			_animation[target.aimCrouchUpDown.name].AddMixingTransform(mixingTransform);
			_animation[target.aimCrouchUpDown.name].wrapMode=WrapMode.Loop;
		}
		
		if(target.SprintMotion){
			_animation[target.SprintMotion.name].wrapMode=WrapMode.Loop;
			_animation[target.SprintMotion.name].layer=weaponMixLayer;
		}
		
		if(target.TumbleStartAnim){
			_animation[target.TumbleStartAnim.name].wrapMode=WrapMode.ClampForever;
			_animation[target.TumbleStartAnim.name].layer=specialMeleeLayer;
		}
		if(target.TumbleDoingAnim){
			_animation[target.TumbleDoingAnim.name].wrapMode=WrapMode.ClampForever;
			_animation[target.TumbleDoingAnim.name].layer=specialMeleeLayer;
		}
		if(target.TumbleEndAnim){
			_animation[target.TumbleEndAnim.name].wrapMode=WrapMode.ClampForever;
			_animation[target.TumbleEndAnim.name].layer=specialMeleeLayer;
		}
		if(target.DownStartAnim){
			_animation[target.DownStartAnim.name].wrapMode=WrapMode.ClampForever;
			_animation[target.DownStartAnim.name].layer=specialMeleeLayer;
		}
		if(target.DownDoingAnim){
			_animation[target.DownDoingAnim.name].wrapMode=WrapMode.ClampForever;
			_animation[target.DownDoingAnim.name].layer=specialMeleeLayer;
		}
		if(target.DownEndAnim){
			_animation[target.DownEndAnim.name].wrapMode=WrapMode.ClampForever;
			_animation[target.DownEndAnim.name].layer=specialMeleeLayer;
		}
		
		if(target.FalledMountedPosition){
			_animation[target.FalledMountedPosition.name].wrapMode=WrapMode.Loop;
			_animation[target.FalledMountedPosition.name].layer=specialMeleeLayer;
		}
		if(target.TumbledMountedPosition){
			_animation[target.TumbledMountedPosition.name].wrapMode=WrapMode.Loop;
			_animation[target.TumbledMountedPosition.name].layer=specialMeleeLayer;
		}
		if(target.FinishMountPosition){
			_animation[target.FinishMountPosition.name].wrapMode=WrapMode.ClampForever;
			_animation[target.FinishMountPosition.name].layer=specialMeleeLayer;
		}

		// Synced layers keep the playback of their clips in step, so switching direction clips
		// does not jump in the walk cycle.
		_animation.SyncLayer(weaponMixLayer);
		
		_animation.SyncLayer(leanLayer);
		
		_animation.SyncLayer(tackleLayer);
	}


	/// <summary>
	/// Length of the tackle clip in seconds.
	/// </summary>
	public override float GetTackleAnimLength(){
		return _animation[nowMotionSet.Tackle.name].length;
	}

	/// <summary>
	/// Half the length of the first stomp clip; the other melee lengths below are halved the same
	/// way.
	/// </summary>
	public override float GetStompAnimLength(){
		return _animation[nowMotionSet.BelowMelee[0].name].length/2;
	}

	public override float GetMeleeAnimLength(){
		return _animation[nowMotionSet.Melee[0].name].length/2;
	}

	public override float GetSmashAnimLength(){
		return _animation[nowMotionSet.SmashMelee[0].name].length/2;
	}

	/// <summary>
	/// Coroutine for the tumble sequence: plays start, lying and end clips in turn, halting the
	/// mover each frame, then clears tumbling.
	/// </summary>
	public override IEnumerator StartTumble(){
		
		if(!enabled)
			yield break;
		
		// A new tumble while already tumbling and at None or End puts the phase back to Doing and
		// exits.
		if(tumbling){
			if(nowAnimPhase==animPhase.None||nowAnimPhase==animPhase.End){
				nowAnimPhase=animPhase.Doing;
				yield break;
			}
		}
		// While down, a tumble request becomes a down request instead.
		if(Downing){
			tumbling=false;
			StartCoroutine("StartDown");
			yield break;
		}
		
		finishingMounting=false;
		// Slip goes backward, the opposite of StartDown.
		slipDir=-headingTransform.forward;
		nowHeading=headingTransform.rotation.eulerAngles.y;
		tumbling=true;
		Downing=false;
		nowAnimPhase=animPhase.Start;
		// The prone collider stays on until the next normal AnimUpdate turns it off.
		proneCollider.enabled=true;
		nowMotionMode=nowMotionSet.EaseMotion;
		while(nowAnimPhase!=animPhase.None){

			mover.HaltThisFlame();
			if(nowAnimPhase==animPhase.Start){
				_animation.CrossFade(nowMotionSet.TumbleStartAnim.name);
				// Each phase advances when its clamped clip's time passes its length.
				if(!(_animation[nowMotionSet.TumbleStartAnim.name].time<=_animation[nowMotionSet.TumbleStartAnim.name].length))
					nowAnimPhase=animPhase.Doing;
			}else if(nowAnimPhase==animPhase.Doing){
				// While mounted the lying pose holds and the phase never leaves Doing.
				if(IsTrue(meleeManager.IsMounted())){
					_animation.CrossFade(nowMotionSet.TumbledMountedPosition.name);
					mounted=true;				
				}else{
					_animation.CrossFade(nowMotionSet.TumbleDoingAnim.name);
					// The lying clip must also have faded in above weight 0.9 before the stand-up
					// starts.
					if(!(_animation[nowMotionSet.TumbleDoingAnim.name].time<=_animation[nowMotionSet.TumbleDoingAnim.name].length)
					&&!(_animation[nowMotionSet.TumbleDoingAnim.name].weight<=0.9f))
						nowAnimPhase=animPhase.End;
				}
			}else if(nowAnimPhase==animPhase.End){
				// The stand-up clip starts without a cross-fade, unlike in StartDown.
				_animation.Play(nowMotionSet.TumbleEndAnim.name);
				if(!(_animation[nowMotionSet.TumbleEndAnim.name].time<=_animation[nowMotionSet.TumbleEndAnim.name].length))
					nowAnimPhase=animPhase.None;
			}
			
			yield return null;
		}
		
		tumbling=false;
		yield break;
	}

	/// <summary>
	/// Coroutine for the down sequence, mirroring StartTumble with the down clips, a forward slip
	/// and a cross-faded stand-up.
	/// </summary>
	public override IEnumerator StartDown(){
		
		if(!enabled)
			yield break;
		
		
		
		if(Downing){
			if(nowAnimPhase==animPhase.None||nowAnimPhase==animPhase.End){
				nowAnimPhase=animPhase.Doing;
				yield break;
			}
		}
		if(tumbling){
			Downing=false;
			StartCoroutine("StartTumble");
			yield break;
		}
		
		finishingMounting=false;
		// Slip goes forward, the opposite of StartTumble.
		slipDir=headingTransform.forward;
		nowHeading=headingTransform.rotation.eulerAngles.y;
		Downing=true;
		tumbling=false;
		nowAnimPhase=animPhase.Start;
		proneCollider.enabled=true;
		nowMotionMode=nowMotionSet.EaseMotion;
		while(nowAnimPhase!=animPhase.None){
			mover.HaltThisFlame();

			if(nowAnimPhase==animPhase.Start){
				_animation.CrossFade(nowMotionSet.DownStartAnim.name);
				// Each phase advances when its clip's time passes its length, as in StartTumble.
				if(!(_animation[nowMotionSet.DownStartAnim.name].time<=_animation[nowMotionSet.DownStartAnim.name].length))
					nowAnimPhase=animPhase.Doing;
			}else if(nowAnimPhase==animPhase.Doing){
				
				if(IsTrue(meleeManager.IsMounted())){
						_animation.CrossFade(nowMotionSet.FalledMountedPosition.name);
						mounted=true;
				}else{
					_animation.CrossFade(nowMotionSet.DownDoingAnim.name);
					if(!(_animation[nowMotionSet.DownDoingAnim.name].time<=_animation[nowMotionSet.DownDoingAnim.name].length)
					&&!(_animation[nowMotionSet.DownDoingAnim.name].weight<=0.9f))
						nowAnimPhase=animPhase.End;
				}
			}else if(nowAnimPhase==animPhase.End){
				_animation.CrossFade(nowMotionSet.DownEndAnim.name);
				if(!(_animation[nowMotionSet.DownEndAnim.name].time<=_animation[nowMotionSet.DownEndAnim.name].length))
					nowAnimPhase=animPhase.None;
			}
			
			yield return null;
		}
		
		Downing=false;
		yield break;
	}

	/// <summary>
	/// A hit with no direction picks tumble or down at random; an ongoing tumble or down is started
	/// again in the same kind.
	/// </summary>
	public override void ImHit(){
		if(!enabled)
			return;
		
		if(!tumbling&&!Downing){
			// Random.Range(0,2) with ints returns 0 or 1, so each outcome has even odds.
			if(Random.Range(0,2)==0)
				StartCoroutine(StartTumble());
			else
				StartCoroutine(StartDown());
		}else if(tumbling){
			StartCoroutine(StartTumble());
		}else if(Downing){
			StartCoroutine(StartDown());
		}
	}

	/// <summary>
	/// A hit from a known point chooses by side: a source in front tumbles the character, one
	/// behind knocks it down.
	/// </summary>
	public override void ImHit(Vector3 fromPos){
		if(!enabled)
			return;

		if(!tumbling&&!Downing){
			// A positive dot product means the source lies in the front half of the heading.
			if(Vector3.Dot(headingTransform.forward, (fromPos - headingTransform.position).normalized) > 0)
				StartCoroutine(StartTumble());
			else
				StartCoroutine(StartDown());
		}else if(tumbling){
			StartCoroutine(StartTumble());
		}else if(Downing){
			StartCoroutine(StartDown());
		}
	}

	/// <summary>
	/// Syncs nowHeading to the current yaw before tumbling, so the body does not turn back
	/// afterwards.
	/// </summary>
	public override void MountFinishedByEnemy(){
		nowHeading=headingTransform.rotation.eulerAngles.y;

		StartCoroutine(StartTumble());
	}

	/// <summary>
	/// Starts the mount ending that AnimUpdate plays, keeping the current yaw.
	/// </summary>
	public override void FinishMounted(){
		nowHeading=headingTransform.rotation.eulerAngles.y;
		finishingMounting=true;
	}


	/// <summary>
	/// Requested readiness, compared against new requests so a repeat call does nothing.
	/// </summary>
	bool readyingBodyStat;
	float bodyProgress;
	
	/// <summary>
	/// Seconds for a full body readiness change; 0.2 means about 0.2 s from 0 to 1.
	/// </summary>
	[Range(0.01f,0.3f)]
	public float bodyStateChangeSpeed=0.2f;

	/// <summary>
	/// Set as soon as readiness is requested and read by AnimUpdate to choose firing poses.
	/// </summary>
	bool isEngaging;
	
	/// <summary>
	/// Becomes true only after a full readiness ramp; SetWeapon waits on it before raising.
	/// </summary>
	bool canRiseWeapon;
	
	bool isChangingbodyState;

	/// <summary>
	/// Coroutine ramping bodyProgress the same way SetWeapon ramps riseProgress; overlapping and
	/// repeated requests are ignored.
	/// </summary>
	public override IEnumerator SetBodyReadyEngage(bool ready){
		if(isChangingbodyState||readyingBodyStat==ready)yield break;
		isChangingbodyState=true;
		readyingBodyStat=ready;
		
		if(readyingBodyStat){
			bodyProgress=0;
			isEngaging=true;
			while(bodyProgress<1){
				bodyProgress+=Time.deltaTime/bodyStateChangeSpeed;
				yield return null;
			}
		}else{
			bodyProgress=1;
			isEngaging=false;
			while(bodyProgress>0){
				bodyProgress-=Time.deltaTime/bodyStateChangeSpeed;
				yield return null;
			}
		}
		
		// Only a completed ramp toward ready allows a weapon raise.
		canRiseWeapon=bodyProgress>=1?true:false;
		
		isChangingbodyState=false;
		yield break;
	}
	
	/// <summary>
	/// Running counts only when requested and faster than the midpoint of walk and run speed: with
	/// 2 and 4 that is over 3 m/s, so 3.5 passes and 2.5 does not.
	/// </summary>
	public override bool IsRunning(){
		return running &&  mover.currentMoveSpeed*2 > walkSpeed+runSpeed;
	}

	/// <summary>
	/// Converts object results, such as the melee manager's mount checks and the Can methods, to
	/// bool using the Boo runtime's rules.
	/// </summary>
	static bool IsTrue(object value){
		return Boo.Lang.Runtime.RuntimeServices.ToBool(value);
	}
	
	
	
	
}
