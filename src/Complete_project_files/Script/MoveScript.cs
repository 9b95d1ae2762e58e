/*
 * Base component for a character's movement and animation, where most members are virtual hooks
 * that do nothing or return false, 0 or null until a derived class overrides them. The parts with
 * behaviour here are the capture sequence, the Awake wiring of the owning FPSRoleManager and
 * Animation, a per-state stealth table, and reload animation events rebroadcast to components
 * below this object. A capture runs as a coroutine on the captor that waits first on the target's
 * StartDown and then on the target's StartCaptured. The beingCapturing and beingCaptured flags on
 * each side refuse a second overlapping capture.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MoveScript : MonoBehaviour {

	public CharacterState characterState;
	public CharacterState lastStat;
	public FPSRoleManager fpsRoler;
	public Animation _animation;
	public AnimationClip capturedAnimation;
	public AnimationClip captureAnimation;

	public bool beingCapturing=false;
	public bool beingCaptured=false;

	/// <summary>
	/// Read by IsReloading; derived classes assign it as the weapon action changes.
	/// </summary>
	protected WeaponControll weaponControll;

	/// <summary>
	/// Returns at once if the target is null, more than 2 units away (squared distance above 4), or
	/// this captor is already capturing. The target is put down first, then the capture clip starts
	/// here while the target plays its captured clip. Only if this component is still enabled
	/// afterwards, not disabled by YouAreKilled, is the target told it was captured.
	/// </summary>
	public virtual IEnumerator StartCapture(FPSRoleManager target){
		if((target==null))yield break;
		if((target.centerTransform.position-fpsRoler.centerTransform.position).sqrMagnitude>4)yield break;
		if(beingCapturing)yield break;
		beingCapturing=true;
		yield return StartCoroutine(target.moveScript.StartDown());
		_animation.CrossFade(captureAnimation.name,0.3f,PlayMode.StopAll);
		yield return StartCoroutine( target.moveScript.StartCaptured(fpsRoler));
		if(enabled)target.YouAreCaptured();
		beingCapturing=false;
	}
	
	/// <summary>
	/// Waits until the captured clip has played to its length and abandons early if the captor
	/// dies. beingCaptured is cleared only on that abort, so after a finished capture later calls
	/// return at once.
	/// </summary>
	public virtual IEnumerator StartCaptured(FPSRoleManager captor){
		if((captor==null))yield break;
		if(beingCaptured)yield break;
		beingCaptured=true;
		_animation.CrossFade(capturedAnimation.name,0.3f,PlayMode.StopAll);
		while(_animation[capturedAnimation.name].time<_animation[capturedAnimation.name].length){
			if(captor.IsDead()){
				beingCaptured=false;
				yield break;
			}
			yield return null;
		}
	}

	public virtual bool GrabWeapon(Weapon weapon){
		return false;
	}

	/// <summary>
	/// The owner is looked up from the hierarchy root when not set in the Inspector. The capture
	/// clip plays once, while the captured clip uses ClampForever, so its last frame is held after
	/// the wait in StartCaptured ends.
	/// </summary>
	public virtual void Awake(){
		if(!fpsRoler)fpsRoler=((FPSRoleManager)transform.root.gameObject.GetComponentInChildren(typeof(FPSRoleManager)));
		if(!_animation)_animation=GetComponent<Animation>();
		if(captureAnimation)_animation[captureAnimation.name].wrapMode=WrapMode.Once;
		if(capturedAnimation)_animation[capturedAnimation.name].wrapMode=WrapMode.ClampForever;
	}

	/// <summary>
	/// Drops the weapon before disabling; disabling flips GetCurrentNeutralizablity to 1 and makes
	/// a running StartCapture skip YouAreCaptured.
	/// </summary>
	public virtual void YouAreKilled(){
		fpsRoler.DropCurrentWeapon();
		enabled=false;
	}

	public virtual IEnumerator SetDirection(float angle){
		yield break;
	}
	
	public virtual IEnumerator DoDown(){
		yield break;
	}

	/// <summary>
	/// 0 while this component is enabled, 1 once it has been disabled, as YouAreKilled does.
	/// </summary>
	public virtual float GetCurrentNeutralizablity(){
		return enabled?0:1f;
	}

	/// <summary>
	/// One multiplier per movement state: low-profile states such as Crouching (0.5) or DragIdle
	/// (0.4) go below 1, exposed ones such as Running or Jumping (1.5) go above, and unlisted
	/// states count as 1.
	/// </summary>
	public virtual float GetCurrentStealth(){
		switch(characterState){
		case CharacterState.Idle:
			return 1f;
		case CharacterState.Walking:
			return 1.1f;
		case CharacterState.Trotting:
			return 1.1f;
		case CharacterState.Running:
			return 1.5f;
		case CharacterState.JumpingReadying:
			return 1f;
		case CharacterState.Jumping:
			return 1.5f;
		case CharacterState.Falling:
			return 1.5f;
		case CharacterState.Crouching:
			return 0.5f;
		case CharacterState.Crawling:
			return 0.6f;
		case CharacterState.Landing:
			return 1.1f;
		case CharacterState.LandingHard:
			return 1.5f;
		case CharacterState.FreeLooking:
			return 1.1f;
		case CharacterState.FreeLookingCrouch:
			return 0.6f;
		case CharacterState.DragIdle:
			return 0.4f;
		case CharacterState.DragForward:
			return 0.6f;
		case CharacterState.FreeLookingDrag:
			return 0.5f;
		case CharacterState.FreeLookingDeadlyDrag:
			return 0.5f;
		case CharacterState.ReloadStand:
			return 1.2f;
		case CharacterState.ReloadCrouch:
			return 0.6f;
		case CharacterState.ReloadDrag:
			return 0.6f;
		case CharacterState.TumblingStart:
		case CharacterState.DownStart:
			return 1.5f;
		case CharacterState.Tumbling:
		case CharacterState.Downed:
			return 0.5f;
		case CharacterState.TumblingEnd:
		case CharacterState.StandingUpFromDown:
			return 1.2f;
		case CharacterState.Mounted:
		case CharacterState.Mounting:
			return 1.5f;
		case CharacterState.KnockingBack:
			return 1.5f;
		case CharacterState.DownedToTumbling:
		case CharacterState.TumblingToDowned:
			return 0.8f;
		default:
			return 1f;
		}
	}
	
	/// <summary>
	/// These methods relay animation events by BroadcastMessage to every component on this object
	/// and its children; DontRequireReceiver keeps a missing handler from raising an error.
	/// </summary>
	public virtual void SetNewClip(){
		BroadcastMessage("NewFullClip",SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void CatchMag(){
		BroadcastMessage("MagazineInvisible",SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void SetMag(){
		BroadcastMessage("MagazineVisible",SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void BoltAction(){
		BroadcastMessage("ChargeBoltByHand",SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void FullAutoReload(){
		// Passes the magazine of the weapon in use, read from fpsRoler, as the message argument.
		BroadcastMessage("WeaponAutoReload",fpsRoler.GetUsingWepMag(),SendMessageOptions.DontRequireReceiver);
	}

	public virtual void MagazineTap(){
		BroadcastMessage("TapMagazine",SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// True only for the three reload actions; any other weaponControll value, including the
	/// default, reads as not reloading.
	/// </summary>
	public virtual bool IsReloading(){
		return (
			(weaponControll==WeaponControll.ReloadMainEmpty)||
			(weaponControll==WeaponControll.ReloadMainSwap)||
			(weaponControll==WeaponControll.ReloadAlt)
		);
	}

	public virtual float GetCurrentMaxSpeed(){
		return 0;
	}

	public virtual void Start(){}

	public virtual void OnFPSInvisible(){}

	public virtual void OnFPSVisible(){}

	public virtual void OnStartingRagdoll(){}

	public virtual void OnStoppedRagdoll(bool isTumbled){}

	public virtual void Update(){}

	public virtual void LateUpdate(){}

	public virtual IEnumerator SetWeapon(bool rise){
		yield break;
	}

	public virtual bool ReadyToFire(){
		return false;
	}

	public virtual void AnimUpdate(){}

	public virtual void SetWatchPos(Vector3 pos){}

	public virtual void DeleteWatchPos(){}

	public virtual void DeleteWatchPos(Vector3 pos){}

	public virtual void StartSmashMelee(){}

	public virtual void StartMelee(){}

	public virtual IEnumerator StartTackleMelee(){
		yield break;
	}

	public virtual AnimationClip HasTackleMelee(){
		return null;
	}

	public virtual object CanTackleMelee(){
		return false;
	}

	public virtual bool HasMountMelee(){
		return false;
	}

	public virtual object CanMountMelee(){
		return false;
	}

	public virtual bool CanSmashMelee(){
		return false;
	}

	public virtual bool CanMelee(){
		return false;
	}

	public virtual bool CanStompMelee(){
		return false;
	}

	public virtual object CanReload(){
		return false;
	}

	public virtual object CanDejam(){
		return false;
	}

	public virtual void StartMountMelee(){}

	public virtual void StartStompMelee(){}

	public virtual void StartDejam(){}

	public virtual void StartReload(){}

	public virtual void FinishMelee(){}

	public virtual void FinishDejam(){}

	public virtual void FinishReload(){}

	public virtual void SetHeading(float angle){}

	public virtual void SetHeading(Vector3 vector){}

	public virtual void DeleteHeading(){}

	public virtual void SetElevation(float elevation){}

	public virtual void MeleeFire(){}

	public virtual void FiredBullet(){}

	/// <summary>
	/// Rotation whose forward axis points from 'from' toward 'to'.
	/// </summary>
	public virtual Quaternion GetAngle(Vector3 from,Vector3 to){
		return Quaternion.LookRotation(to-from);
	}

	public virtual void AnimInit(AIWeaponAnimationSet target){}

	public virtual float GetTackleAnimLength(){
		return 0;
	}

	public virtual float GetStompAnimLength(){
		return 0;
	}

	public virtual float GetMeleeAnimLength(){
		return 0;
	}

	public virtual float GetSmashAnimLength(){
		return 0;
	}

	public virtual IEnumerator StartTumble(){
		yield break;
	}

	public virtual IEnumerator StartDown(){
		yield break;
	}

	public virtual void ImHit(){}

	public virtual void ImHit(Vector3 fromPos){}

	public virtual void MountFinishedByEnemy(){}

	public virtual void FinishMounted(){}

	public virtual IEnumerator SetBodyReadyEngage(bool ready){
		yield break;
	}

	public virtual bool IsRunning(){
		return false;
	}

	public virtual void Main(){}
}
