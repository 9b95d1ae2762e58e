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

	protected WeaponControll weaponControll;

	public virtual IEnumerator StartCapture(FPSRoleManager t){
		if((t==null))yield break;
		if((t.centerTransform.position-fpsRoler.centerTransform.position).sqrMagnitude>4)yield break;
		if(beingCapturing)yield break;
		beingCapturing=true;
		yield return StartCoroutine(t.moveScript.DoDown());
		_animation.CrossFade(captureAnimation.name,0.3f,PlayMode.StopAll);
		yield return StartCoroutine( t.moveScript.StartCaptured(fpsRoler));
		if(enabled)t.YouAreCaptured();
		beingCapturing=false;
	}
	
	public virtual IEnumerator StartCaptured(FPSRoleManager f){
		if((f==null))yield break;
		if(beingCaptured)yield break;
		beingCaptured=true;
		_animation.CrossFade(capturedAnimation.name,0.3f,PlayMode.StopAll);
		while(_animation[capturedAnimation.name].time<_animation[capturedAnimation.name].length){
			if(f.IsDead()){
				beingCaptured=false;
				yield break;
			}
			yield return null;
		}
	}

	public virtual bool GrabWeapon(Weapon weapon){
		return false;
	}

	public virtual void Awake(){
		if(!fpsRoler)fpsRoler=((FPSRoleManager)transform.root.gameObject.GetComponentInChildren(typeof(FPSRoleManager)));
		if(!_animation)_animation=GetComponent<Animation>();
		if(captureAnimation)_animation[captureAnimation.name].wrapMode=WrapMode.Once;
		if(capturedAnimation)_animation[capturedAnimation.name].wrapMode=WrapMode.ClampForever;
	}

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

	public virtual float GetCurrentNeutralizablity(){
		return enabled?0:1f;
	}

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
		BroadcastMessage("WeaponAutoReload",SendMessageOptions.DontRequireReceiver);
	}

	public virtual void MagazineTap(){
		BroadcastMessage("TapMagazine",SendMessageOptions.DontRequireReceiver);
	}

	public virtual bool IsReloading(){
		return (
			(weaponControll==WeaponControll.ReloadMainEmpty)||
			(weaponControll==WeaponControll.ReloadMainSwap)||
			(weaponControll==WeaponControll.ReloadAlt)
		);
	}

	public virtual void Main(){}
}
