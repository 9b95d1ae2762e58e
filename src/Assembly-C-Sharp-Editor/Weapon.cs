/*
 * Acts as a weapon object that passes firing, reload, ammo and status queries on to a main fire
 * component (MainFire) and an optional alternate fire component (AltFire). It also drives the
 * slide animations, magazine visibility and magazine sounds, and switches collider and rigidbody
 * state as the object moves between cargo, pocket, hand and field. Magazine items that are picked
 * up go to the main reload or to a GrenadeLauncher alternate clip, and are then added to
 * CargoSlots. Most queries give a neutral value when the component they need is absent.
 */
using System;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class Weapon : FPSObjManager {
	public      GripMode  gripType       ;
	public      FireGun   MainFire       ;
	public      FireAlt   AltFire        ;
	public      Vector3   Rotate         ;
	public      Vector3   Offset         ;
	public      float     standRecoil    ;
	public      float     crouchRecoil   ;
	public      float     FireStamina    ;
	public      float     ReloadSpeed    ;
	public      FireMode  fireMode       ;
	public      bool      enableFullAuto ;
	public      bool      enableSemiAuto ;
	public      bool      enableBurstAuto;
	public      bool      tumblable      ;
		
	public					float							weaponRank		;
		
	public      Animation					 _animation             ;
	public      AnimationClip      slideBackAnimation     ;
	public      AnimationClip      slideForwardAnimation  ;
	public      AnimationClip      slideWhenReady         ;
	public      GameObject[]       thisMagazine           ;
	public      GameObject[]       thisSlide              ;
	public      Vector3    slideBackPos ;
	
	public      GameObject         ClipOutSound  ;
	public      GameObject         ClipInSound   ;
	public      GameObject         MagazineTapSound   ;
	public      Vector3            ClipSoundPosition   ;
		
	public      Texture2D         hudGuiTexture;

	/// <summary>
	/// Full is the starting mode that SwitchFireMode cycles away from.
	/// </summary>
	public Weapon(){
			fireMode = FireMode.Full;
	}
		
	/// <summary>
	/// Scratch reference that the alternate-launcher methods reuse after casting AltFire.
	/// </summary>
	private GrenadeLauncher tmpGl;
	/// <summary>
	/// Holds the most recently spawned magazine sound object; it is only read right after
	/// Instantiate.
	/// </summary>
	private GameObject tmpEf;
		
	public override void OnDrawGizmosSelected () {
		// ClipSoundPosition is rotated by the object's rotation and then offset by its position,
		// which gives the same world point where the magazine sounds spawn.
		Gizmos.DrawIcon(transform.position+(transform.rotation*ClipSoundPosition) , "", true);
	}
		
	/// <summary>
	/// Each clip is optional. Back and forward play once so the queued chain can move on, and the
	/// ready clip loops as the resting state.
	/// </summary>
	public override void Start () {
			if(_animation){
					if(slideBackAnimation     ){
							_animation[slideBackAnimation.name].wrapMode     = WrapMode.Once;
					    
					}
					if(slideForwardAnimation  ){
							_animation[slideForwardAnimation.name].wrapMode  = WrapMode.Once;
					}
					if(slideWhenReady         )_animation[slideWhenReady.name].wrapMode      = WrapMode.Loop;
			}
	}
	/// <summary>
	/// All three clips must be present. Playing slide back and then queueing forward and ready
	/// makes the slide cycle and come back to its looping idle.
	/// </summary>
	public override void BulletShot(){
			if(_animation){
					if(slideBackAnimation     &&
					   slideForwardAnimation  &&
					   slideWhenReady
					){
					_animation.Play(slideBackAnimation.name);
					_animation.PlayQueued(slideForwardAnimation.name);
					_animation.PlayQueued(slideWhenReady.name);
					}
			}
	}
	/// <summary>
	/// Plays only slide back, so the slide stays open after the last round. BoltBacked plays the
	/// forward clip later.
	/// </summary>
	public override void LastBulletShot(){
			if(_animation){
					if(slideBackAnimation     &&
					   slideForwardAnimation  &&
					   slideWhenReady
					){
					
					_animation.Play(slideBackAnimation.name);
					}
			}
	}
	/// <summary>
	/// Plays the same full cycle as BulletShot.
	/// </summary>
	public override void JamBulletShot(){
			if(_animation){
					if(slideBackAnimation     &&
					   slideForwardAnimation  &&
					   slideWhenReady
					){
					_animation.Play(slideBackAnimation.name);
					_animation.PlayQueued(slideForwardAnimation.name);
					_animation.PlayQueued(slideWhenReady.name);
					}
			}
	}
	/// <summary>
	/// Closes the slide with the forward clip only; the ready loop is not queued here.
	/// </summary>
	public override void BoltBacked(){
			if(_animation){
					if(slideBackAnimation     &&
					   slideForwardAnimation  &&
					   slideWhenReady
					){
					_animation.Play(slideForwardAnimation.name);
					}
			}
	}
		
	/// <summary>
	/// Cycles Full to Burst to Semi to Full, skipping modes that are not enabled. For example, Full
	/// with burst disabled and semi enabled becomes Semi. If neither of the other two modes is
	/// enabled, the mode stays as it is.
	/// </summary>
	public override void SwitchFireMode() {	
		if(fireMode == FireMode.Full){
				if     (enableBurstAuto)fireMode = FireMode.Burst;
				else if(enableSemiAuto )fireMode = FireMode.Semi;
		}
		else if(fireMode == FireMode.Burst){
				if     (enableSemiAuto )fireMode = FireMode.Semi;
				else if(enableFullAuto )fireMode = FireMode.Full;
		}
		else if(fireMode == FireMode.Semi){
				if     (enableFullAuto )fireMode = FireMode.Full;
				else if(enableBurstAuto)fireMode = FireMode.Burst;
		}
	}
		
					/// <summary>
					/// Hides every magazine renderer and skips entries that have none. The clip-out
					/// sound plays only if at least one renderer was visible before, so repeated
					/// calls do not replay it. The sound is parented to the weapon so it follows
					/// it.
					/// </summary>
					public override void MagazineInvisible(){
						bool show = false;
						foreach(var thisMag in thisMagazine){
						if(thisMag.renderer){
								if(thisMag.renderer.enabled == true )show = true;
								thisMag.renderer.enabled = false;
						}
						}
						if(ClipOutSound){
								if(show){
										tmpEf = Instantiate(ClipOutSound,transform.position+(transform.rotation*ClipSoundPosition),transform.rotation)as GameObject;
										tmpEf.transform.parent = transform;
								}
						}
	}
		
	/// <summary>
	/// Mirror of MagazineInvisible: shows every renderer and plays the clip-in sound only if at
	/// least one renderer was hidden.
	/// </summary>
	public override void MagazineVisible(){
						bool show = false;
						foreach(var thisMag in thisMagazine){
						if(thisMag.renderer){
								if(thisMag.renderer.enabled == false)show = true;
								thisMag.renderer.enabled = true ;
						}
						}
						if(ClipInSound){
								if(show){
										tmpEf = Instantiate(ClipInSound,transform.position+(transform.rotation*ClipSoundPosition),transform.rotation)as GameObject;
										tmpEf.transform.parent = transform;
								}
						}
	}
		
	/// <summary>
	/// Unlike the visibility methods, this plays the tap sound on every call.
	/// </summary>
	public override void TapMagazine(){
						if(MagazineTapSound){
											 tmpEf = Instantiate(MagazineTapSound,transform.position+(transform.rotation*ClipSoundPosition),transform.rotation)as GameObject;
											 tmpEf.transform.parent = transform;
						}
	}
		
	public override bool HasReloadFunction() {
			// Reload exists only when there is a main fire component and its canReload is set.
			return MainFire && MainFire.canReload;
	}
		
	public override bool CanFire(){
			return MainFire && MainFire.CanFire();
	}
		
	public override bool CanFireAlt(){
		return AltFire && AltFire.CanFire();
	}
		public override void FuncAlt(){
			if(AltFire) AltFire.FuncAlt();	
		}
		
		public override bool FireAltGun(){
			return AltFire && AltFire.FireAltGun();
		}
		
		public override float GetWeaponEffectivity(float range){
			return MainFire == null ?
			0 :
			MainFire.GetWeaponEffectivity(range);
		}
		/// <summary>
		/// Hands this object's objectData to the picker's PickItem handler through SendMessage.
		/// </summary>
		public override void ActionNow(GameObject Picker){
			if(Picker){
		Picker.SendMessage("PickItem",objectData);
			}
	}
		
		/// <summary>
		/// Disables the collider and this component, detaches the object from its parent and
		/// freezes its physics. OnCharacterPocket does the same, and bringerIndex is not used.
		/// </summary>
		public override void OnObjectCargo(int bringerIndex){
				centerTransform.collider     .enabled     = false;
				this                         .enabled     = false;
				transform                    .parent      = null;
				centerTransform.rigidbody.isKinematic       = true ;
		}
		
		public override void OnCharacterPocket(int bringerIndex){
				centerTransform.collider     .enabled     = false;
				this                         .enabled     = false;
				transform                    .parent      = null;
				centerTransform.rigidbody.isKinematic       = true ;
		}
		
		/// <summary>
		/// The only state in this file that enables the component, which the visibility handlers
		/// use as the held flag. It snaps centerTransform to its parent's origin but leaves the
		/// parent unchanged.
		/// </summary>
		public override void OnCharacterHand(){
				centerTransform.collider     .enabled     = false;
				this                         .enabled     = true ;
				centerTransform.localPosition                     = Vector3.zero;
				centerTransform.localRotation                     = Quaternion.identity;
				centerTransform.rigidbody.isKinematic       = true ;
		}
		
		/// <summary>
		/// Loose in the world: the collider and physics are active and the component is disabled.
		/// </summary>
		public override void OnOutToField(){
				centerTransform.collider     .enabled = true ;
				this                         .enabled = false;
				transform                    .parent  = null;
				centerTransform.rigidbody.isKinematic   = false;
		}
		/// <summary>
		/// A disabled (loose) weapon resumes physics and is woken. An enabled (held) weapon only
		/// gets collision detection back.
		/// </summary>
		public override void OnFPSVisible(){
				if(!enabled){
					centerTransform .rigidbody.isKinematic = false;
					centerTransform .rigidbody.WakeUp();
				}
				else{
					centerTransform .rigidbody.detectCollisions = true;
				}
		}
		/// <summary>
		/// Reverses OnFPSVisible: a loose weapon is frozen kinematic and a held weapon stops
		/// detecting collisions.
		/// </summary>
		public override void OnFPSInvisible(){
				if(!enabled){
				centerTransform .rigidbody.isKinematic = true;
				}
				else{
					centerTransform .rigidbody.detectCollisions = false;
				}
		}
		#region About PickItem
		/// <summary>
		/// The item is accepted if either the main fire can take its magazine or the alternate
		/// launcher can.
		/// </summary>
		public override bool CanPickItem(InfieldObject item) {
			return (MainFire && MainFire.CanUseMagazine(item.fpsObjManager as Magazine)) ||
			(CanUseAltMagazine(item));
		}
		/// <summary>
		/// A refused item is returned unchanged. Otherwise the main fire takes priority: it
		/// auto-reloads, and only if that fails is the item set as the alternate clip. The item is
		/// then added to CargoSlots as a new array and moved into this object by id, and null
		/// signals that it was consumed.
		/// </summary>
		public override InfieldObject PickItem(InfieldObject item){
			if(!CanPickItem(item)){
				return item;
			}
			if(MainFire && MainFire.CanUseMagazine(item.fpsObjManager as Magazine)){
				MainFire.WeaponAutoReload(item.fpsObjManager as Magazine);
			}
			else if(CanUseAltMagazine(item)){
				SetAltClip(item.fpsObjManager as Magazine);
			}
			CargoSlots = CargoSlots.Concat(new InfieldObject[]{item}).ToArray();
			item.MoveInToObject(objectData.id);
			return null;
		}
		#endregion
		
		public override void PulledFirstTrigger(float spread){
			if(MainFire){
				MainFire.PulledFirstTrigger(spread);	
			}
		}
		public override void PullingTrigger(float spread){
			if(MainFire){
				MainFire.PullingTrigger(spread);	
			}
		}
		public override float GetCurrentStealth(){
			if(MainFire && AltFire){
				// The two stealth values are multiplied, for example 0.8 × 0.5 = 0.4. With no
				// components the result is 1.
				return MainFire.GetCurrentStealth() * AltFire.GetCurrentStealth();
			}else if(MainFire){
				return MainFire.GetCurrentStealth();
			}else if(AltFire){
				return AltFire.GetCurrentStealth();
			}
			return 1f;
		}
		public override float GetCurrentNoise(float distance){
			if(MainFire && AltFire){
				// Takes the louder of the two noises. With no components the result is 0.
				return Mathf.Max(MainFire.GetCurrentNoise(distance),AltFire.GetCurrentNoise(distance));
			}else if(MainFire){
				return MainFire.GetCurrentNoise(distance);
			}else if(AltFire){
				return AltFire.GetCurrentNoise(distance);
			}
			return 0;
		}
		public override Magazine[] GetAltMagazine(){
			// The exact type check excludes subclasses of GrenadeLauncher; any other alternate
			// fire returns null.
			if(AltFire && AltFire.GetType() == typeof(GrenadeLauncher)){
				tmpGl = AltFire as GrenadeLauncher;
				return tmpGl.availableMagazine;
			}
			return null;
		}
		public override bool IsUsingMagazine(Magazine mag){
			return MainFire && MainFire.currentMag == mag;
		}
		public override bool CanUseAltMagazine(InfieldObject item){
			if(AltFire && AltFire.GetType() == typeof(GrenadeLauncher)){
				tmpGl = AltFire as GrenadeLauncher;
				if(tmpGl.CanUseMagazine(item.fpsObjManager as Magazine)){
				 return true;
				}
			}
			return false;
		}
		public override void SetAltClip(Magazine mag){
			if(AltFire && AltFire.GetType() == typeof(GrenadeLauncher)){
				tmpGl = AltFire as GrenadeLauncher;
				tmpGl.SetAltClip(mag);
			}
		}
		
		public override int GetMainWeaponBullet(){
			// Returns 0 when there is no main fire, otherwise the total ammo that MainFire
			// reports.
			return MainFire == null ? 0 : MainFire.GetAllAmmo();
		}
		
		public override bool IsJummed(){
			return MainFire && MainFire.IsJammed();
		}
		
		public override Color GetAltStatColor(){
			return !AltFire ? Color.gray : AltFire.GetAltStatColor();
			
		}
		
		public override String GetAltStatString(){
			return !AltFire ? String.Empty : AltFire.GetAltStatString();
			
		}
		
		public override String GetObjNameShort(){
		// The ammo count is appended, as in "Name(30)", only when a magazine is loaded.
		// GetObjNameLong puts the count on a second line.
		return !MainFire||!MainFire.currentMag ?			inGameName :
		inGameName                       +
			"(" +
			MainFire.GetAllAmmo() +
			")";
		}
		public override String GetObjNameLong(){
		return !MainFire||!MainFire.currentMag ? 
			inGameName :
			inGameName                       +
			"\n"                             +
			"(" +
			MainFire.GetAllAmmo() +
			")";
		}
		
		/// <summary>
		/// A dragged magazine or weapon is handled the same way: the decision is passed to the
		/// current magazine, and there is no result without one.
		/// </summary>
		public override bool				 HasDnDFunction(FPSObjManager item){
			if(item is Magazine){
				return MainFire && MainFire.currentMag && MainFire.currentMag.HasDnDFunction(item);
			}else if(item is Weapon){
				return MainFire && MainFire.currentMag && MainFire.currentMag.HasDnDFunction(item);
			}
			return false;
		}
		public override void					DoDnDFunction(FPSObjManager item){
			if(item is Magazine){
				// After the magazine handles the drop, the bolt is charged if needed, so the new
				// ammo can be fired.
				if(MainFire && MainFire.currentMag){
					MainFire.currentMag.DoDnDFunction(item);
					MainFire.ChargeBoltIfNeed();
				}
			}else if(item is Weapon){
				if(MainFire && MainFire.currentMag){
					MainFire.currentMag.DoDnDFunction(item);
					MainFire.ChargeBoltIfNeed();
				}
			}
		}
		public override int GetAmmo(){
			// Returning -1 separates "no main fire" from an empty chamber, which is 0.
			return MainFire ? MainFire.ChamberNow : -1;
		}
		public override void  SetClipRaw(int c){
			// Writes the chamber count directly, without going through any reload.
			if(MainFire) MainFire.ChamberNow = c;
		}
	}
