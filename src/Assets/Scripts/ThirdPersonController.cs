/*
 * Each frame, Update first ends finished motions by checking whether the clip named in
 * _tumbleClip, _downClip or _weaponClip is still playing, and moves the state on. Then, unless the
 * game is paused, it moves the body and handles the weapon and action keys. Other components
 * trigger hit, stumble, fall and stand-up reactions; these play clips and set tumbling, Downing
 * and characterState, and those flags block free movement in Move until the clips end. Awake must
 * register every clip on the Animation before any of them can play. LateUpdate runs after
 * animation to hold cut-off joints still.
 */
using UnityEngine;
using System.Collections;

/// プレイヤーの移動スクリプト(体の状態とモーション)。AI の MeshMoveAnimator に当たるプレイヤーの MoveScript。
/// VellatiaInput のキー設定でカメラに対して歩き・走り・しゃがみ・跳び、手の武器を撃ち・リロードし・落とし・持ち替え、"ActionNow" を送る。
/// AliceHealthManager(被弾モーション・よろけ・転倒・部位欠損)、MouseOrbit(しゃがみ・ダウン・転倒・フリールック)、
/// CameraUpWhenFire(リコイル)が呼ぶメンバーと、"SetHeading"・"GrabWeapon"・"FiredBullet" を受ける。
[System.Serializable]
public class ThirdPersonController : MoveScript {

	/// 移動速度の倍率(スタミナで AliceHealthManager が 0.5〜1 にする)。
	public float speedRate = 1;
	/// 今の体の力の入れ具合(移動の労力)。O2/スタミナの消費に使われる。
	public float torque;
	/// 射撃の反動の累計(CameraUpWhenFire が前フレームとの差だけカメラを上げる)。
	public float recoilPower;
	/// 倒れている(倒れ始めも含む)。
	public bool Downing;
	/// よろけている。
	public bool tumbling;

	// 移動の速さ (m/s)
	public float walkSpeed = 2;
	public float runSpeed = 4;
	public float crouchSpeed = 1;
	public float jumpSpeed = 4;
	/// "ActionNow" が届く距離。
	public float actionReach = 1.5f;

	/// 移動の向きの基準(なければメインカメラ)。
	public Transform cameraTransform;
	/// 武器を持つ手の骨。
	public Transform weaponHanging;
	/// リロード・ジャム直し・立ち上がりのモーション(リロードとジャム直しのクリップのイベントは体のモデルの WeaponController が受ける)。
	public motiondata motions = new motiondata();
	/// <summary>
	/// Optional. Every use in this class checks it first, so a body without one still moves, with
	/// no stand-up or free-look limits and no fall damage.
	/// </summary>
	public AliceHealthManager healthManager;

	// 被弾モーション(上位レイヤーに加算で重ねる)。
	public AnimationClip hitUpBodyAnimation;
	public AnimationClip hitDownBodyAnimation;
	public AnimationClip hitLeftArmAnimation;
	public AnimationClip hitRightArmAnimation;
	public AnimationClip hitLeftLegAnimation;
	public AnimationClip hitRightLegAnimation;
	// よろけ(押された方向: 前へ/後ろへ)。
	public AnimationClip tumbleFrontAnimation;
	public AnimationClip tumbleBackAnimation;
	// 倒れる(前へ/後ろへ)と倒れたまま。
	public AnimationClip downStartFrontAnimation;
	public AnimationClip downStartBackAnimation;
	public AnimationClip downDoingAnimation;

	/// <summary>
	/// Animation layer for the additive hit clips. SetupClip assigns it so they sit above the base
	/// motions.
	/// </summary>
	public int hitLayer = 10;
	/// <summary>
	/// Cross-fade times in seconds. hitFadeTime is also used for reload and de-jam motions.
	/// </summary>
	public float hitFadeTime = 0.05f;
	public float tumbleFadeTime = 0.1f;
	public float downFadeTime = 0.2f;

	/// 欠損してモーションを受けなくなった関節と、欠損した時のその向き。
	public System.Collections.Generic.List<Transform> removedParts = new System.Collections.Generic.List<Transform>();
	/// <summary>
	/// Kept index-aligned with removedParts. removedParts is public, so adding to it anywhere other
	/// than RemovePartAnimation would break the pairing that LateUpdate relies on.
	/// </summary>
	System.Collections.Generic.List<Quaternion> removedRotations = new System.Collections.Generic.List<Quaternion>();

	/// <summary>
	/// Names of the clip now playing for a tumble, a fall or stand-up, and a weapon motion; null
	/// when none. Update reads them to end each state.
	/// </summary>
	string _tumbleClip;
	string _downClip;
	string _weaponClip;

	CharacterController controller;
	/// <summary>
	/// Latched by the toggle keys in Move. The hold keys are ORed with these.
	/// </summary>
	bool runToggled;
	bool crouchToggled;
	/// <summary>
	/// Starts true so the first frame is not read as a landing.
	/// </summary>
	bool grounded = true;
	/// <summary>
	/// Upward speed in m/s. Gravity lowers it each frame and ground contact resets it to 0.
	/// </summary>
	float verticalSpeed;

	public ThirdPersonController() {}

	public override void Awake(){
		base.Awake();
		// The Animation can sit on a child model, hence the child search.
		if (!_animation)
			_animation = GetComponentInChildren<Animation>();
		controller = GetComponent<CharacterController>();
		if (!healthManager)
			healthManager = GetComponent<AliceHealthManager>();
		// Initialized before the GetMotion lookups below and before any later weapon or stand-up
		// motion is fetched.
		motions.Initialize();
		// Weapon and stand-up motions stay on their own layer as normal clips. Only the six hit
		// clips become additive on hitLayer.
		foreach (string motion in new string[] { "SwapReloadAnimation", "EmptyReloadAnimation", "deJamAnimation", "StandingUpFromDownToStand" })
			SetupClip(motions.GetMotion(motion), false);
		SetupClip(hitUpBodyAnimation, true);
		SetupClip(hitDownBodyAnimation, true);
		SetupClip(hitLeftArmAnimation, true);
		SetupClip(hitRightArmAnimation, true);
		SetupClip(hitLeftLegAnimation, true);
		SetupClip(hitRightLegAnimation, true);
		SetupClip(tumbleFrontAnimation, false);
		SetupClip(tumbleBackAnimation, false);
		SetupClip(downStartFrontAnimation, false);
		SetupClip(downStartBackAnimation, false);
		SetupClip(downDoingAnimation, false);
		// Set after SetupClip, which would have made it play once if its mode was Default. Looping
		// holds the lying pose until StandUp.
		if (downDoingAnimation && _animation && _animation[downDoingAnimation.name] != null)
			_animation[downDoingAnimation.name].wrapMode = WrapMode.Loop;
	}

	/// <summary>
	/// Registers the clip under its own name if the Animation lacks it, so later lookups by
	/// clip.name find a state. Hit reactions become additive, play once and sit on hitLayer, so
	/// they add to the current motion and stop. Other clips get Once only if their wrap mode is
	/// still Default, so a mode set in the asset is kept.
	/// </summary>
	public virtual void SetupClip(AnimationClip clip, bool hitReaction){
		if (!clip || !_animation)
			return;
		if (_animation[clip.name] == null)
			_animation.AddClip(clip, clip.name);
		AnimationState state = _animation[clip.name];
		if (hitReaction){
			state.layer = hitLayer;
			state.blendMode = AnimationBlendMode.Additive;
			state.wrapMode = WrapMode.Once;
		}
		else if (state.wrapMode == WrapMode.Default)
			state.wrapMode = WrapMode.Once;
	}

	/// <summary>
	/// With no main camera, cameraTransform stays empty and Move falls back to this transform's
	/// forward.
	/// </summary>
	public override void Start(){
		if (!cameraTransform && Camera.main)
			cameraTransform = Camera.main.transform;
	}

	public override void Update(){
		// よろけ終わり
		if (tumbling && !Downing && (_tumbleClip == null || !_animation || !_animation.IsPlaying(_tumbleClip))){
			tumbling = false;
			_tumbleClip = null;
			// Only tumble states are left here; any other state set in the meantime is kept.
			if (characterState == CharacterState.Tumbling || characterState == CharacterState.TumblingStart)
				characterState = CharacterState.Idle;
		}
		// 倒れ終わり → 倒れたまま
		if (Downing && characterState == CharacterState.DownStart && (_downClip == null || !_animation || !_animation.IsPlaying(_downClip))){
			characterState = CharacterState.Downed;
			_downClip = null;
			tumbling = false;
			PlayMotion(downDoingAnimation, downFadeTime);
		}
		// リロード・ジャム直し終わり
		if (weaponControll != WeaponControll.None && !IsPlaying(_weaponClip))
			weaponControll = WeaponControll.None;
		// 立ち上がり終わり
		if (characterState == CharacterState.StandingUpFromDown && !IsPlaying(_downClip))
			characterState = CharacterState.Idle;
		// Pause skips movement and input, but the bookkeeping above still runs.
		if (EscMenu.gamePause)
			return;
		Move();
		UseWeapon();
		if (VellatiaInput.GetKeyDown("Action"))
			SendAction();
	}

	/// <summary>
	/// Returns false for a null name, so a state with no clip ends at once.
	/// </summary>
	bool IsPlaying(string clip){
		return clip != null && _animation && _animation.IsPlaying(clip);
	}

	/// カメラに対して MoveX/MoveY の向きへ歩く・走る・しゃがんで進む。跳ぶ・落ちる・着地する。状態を characterState に。
	public virtual void Move(){
		float h = VellatiaInput.GetAxis("MoveX");
		float v = VellatiaInput.GetAxis("MoveY");
		bool jump = VellatiaInput.GetKeyDown("Jump");
		if (VellatiaInput.GetKeyDown("RunToggle"))
			runToggled = !runToggled;
		if (VellatiaInput.GetKeyDown("CrouchToggle"))
			crouchToggled = !crouchToggled;
		bool crouch = crouchToggled || VellatiaInput.GetKey("Crouch");
		// Crouching overrides running.
		bool run = !crouch && (runToggled || VellatiaInput.GetKey("Run"));
		// 倒れたままなら、動こうとした時に立てれば立つ
		if (characterState == CharacterState.Downed && (h != 0 || v != 0 || jump) && (!healthManager || healthManager.CanStand()))
			StandUp();
		// When not free, horizontal input, turning and jumping are ignored, but gravity below
		// still applies.
		bool free = !tumbling && !Downing && characterState != CharacterState.StandingUpFromDown;
		Vector3 move = Vector3.zero;
		if (free){
			// Flattened camera forward; (z, 0, -x) is the perpendicular to its right. Example:
			// forward (0,0,1) with h=1 and v=1 gives (1,0,1), clamped to length 1 so diagonals are
			// not faster, then times walkSpeed 2 and speedRate 1, giving about (1.41, 0, 1.41). A
			// camera looking straight down gives a zero vector and no horizontal move.
			Vector3 forward = (cameraTransform ? cameraTransform : transform).forward;
			forward.y = 0;
			forward.Normalize();
			move = Vector3.ClampMagnitude(forward * v + new Vector3(forward.z, 0, -forward.x) * h, 1) * (crouch ? crouchSpeed : run ? runSpeed : walkSpeed) * speedRate;
			// The body turns to face its movement. With no input it keeps its last heading.
			if (move != Vector3.zero)
				transform.rotation = Quaternion.LookRotation(move);
			// Jumping works only from the ground and not while crouched. DidJump is called once,
			// when the jump starts.
			if (jump && grounded && !crouch){
				verticalSpeed = jumpSpeed;
				if (healthManager)
					healthManager.DidJump();
			}
		}
		// Effort equals this frame's horizontal speed: 0 when not free or still, up to runSpeed
		// times speedRate.
		torque = move.magnitude;
		bool wasGrounded = grounded;
		bool hardLanding = false;
		if (controller){
			// Gravity is added before the move, so fallSpeed is the speed on the frame of contact.
			// For example, verticalSpeed -9 gives fallSpeed 9, which is compared with
			// startDamageVerticalSpeed.
			verticalSpeed += Physics.gravity.y * Time.deltaTime;
			float fallSpeed = -verticalSpeed;
			// Grounded means the move hit something below. Without a CharacterController, nothing
			// moves and grounded keeps its value.
			grounded = (controller.Move((move + Vector3.up * verticalSpeed) * Time.deltaTime) & CollisionFlags.Below) != 0;
			if (grounded){
				verticalSpeed = 0;
				// A hard landing counts only on the frame of touching down after being airborne,
				// at or above the threshold. A body that is down gets HardLandLying instead.
				if (!wasGrounded && healthManager && fallSpeed >= healthManager.startDamageVerticalSpeed){
					hardLanding = true;
					if (Downing)
						healthManager.HardLandLying(fallSpeed);
					else
						healthManager.HardLand(fallSpeed);
				}
			}
		}
		// While not free, characterState is left to the tumble, down and stand-up logic.
		if (!free)
			return;
		// Priority: reload, in the air, landing, free look, moving, still. Landing lasts a single
		// frame, because wasGrounded is true on the next one.
		if (IsReloading())
			characterState = crouch ? CharacterState.ReloadCrouch : CharacterState.ReloadStand;
		else if (!grounded)
			characterState = verticalSpeed > 0 ? CharacterState.Jumping : CharacterState.Falling;
		else if (!wasGrounded)
			characterState = hardLanding ? CharacterState.LandingHard : CharacterState.Landing;
		else if (VellatiaInput.GetKey("FreeLook") && (!healthManager || healthManager.CanFreeLook()))
			characterState = crouch ? CharacterState.FreeLookingCrouch : CharacterState.FreeLooking;
		else if (move != Vector3.zero)
			characterState = crouch ? CharacterState.Crawling : run ? CharacterState.Running : CharacterState.Walking;
		else
			characterState = crouch ? CharacterState.Crouching : CharacterState.Idle;
	}

	/// 手の武器(なければ null)。
	public virtual Weapon HandWeapon(){
		// Null unless fpsRoler exists, it holds a hand item, and that item's manager is a Weapon.
		return fpsRoler && fpsRoler.handItem != null ? fpsRoler.handItem.fpsObjManager as Weapon : null;
	}

	/// 撃つ・副武装を撃つ・射撃モード・リロード・ジャム直し・落とす・ポケットの武器を持つ。
	public virtual void UseWeapon(){
		// No weapon input while a reload or de-jam motion runs, that is, while weaponControll is
		// not None.
		if (!fpsRoler || weaponControll != WeaponControll.None)
			return;
		Weapon weapon = HandWeapon();
		if (weapon){
			// PulledFirstTrigger fires on the press frame and PullingTrigger on later held frames,
			// never both in one frame.
			if (VellatiaInput.GetKeyDown("Fire"))
				weapon.PulledFirstTrigger(-1);
			else if (VellatiaInput.GetKey("Fire"))
				weapon.PullingTrigger(-1);
			if (VellatiaInput.GetKeyDown("AltFire"))
				weapon.FireAltGun();
			if (VellatiaInput.GetKeyDown("ToggleFireMode"))
				weapon.SwitchFireMode();
			// A reload needs the weapon to support reloading and GetUsingWepMag to return a
			// magazine.
			if (VellatiaInput.GetKeyDown("Reload") && weapon.HasReloadFunction() && fpsRoler.GetUsingWepMag())
				weapon.MainFire.StartReloading();
			if (VellatiaInput.GetKeyDown("FixJam") && weapon.IsJummed())
				StartDejam();
		}
		// Dropping and switching work even with nothing in hand.
		if (VellatiaInput.GetKeyDown("Drop"))
			fpsRoler.DropCurrentWeapon();
		if (VellatiaInput.GetKeyDown("SwitchMainWeapon"))
			TakePocketWeapon(false);
		if (VellatiaInput.GetKeyDown("SwitchSubWeapon"))
			TakePocketWeapon(true);
	}

	/// ポケットの主武装(拳銃なら副武装)を手に持つ。
	public virtual void TakePocketWeapon(bool handGun){
		// Takes the first pocket item whose Weapon grip matches: handGun true picks HandGun grips,
		// false picks any other. GrabWeapon goes to this object and its children, then the search
		// stops.
		foreach (InfieldObject item in fpsRoler.pocketItems){
			Weapon weapon = item.fpsObjManager as Weapon;
			if (weapon && (weapon.gripType == GripMode.HandGun) == handGun){
				BroadcastMessage("GrabWeapon", weapon);
				return;
			}
		}
	}

	/// 立っているトリガー(セーブポイントなど)か、届く所の一番近い物(拾える物、ドア)へ "ActionNow"(プレイヤー)を送る。
	public virtual void SendAction(){
		// Picks the collider with the nearest bounds within actionReach, skipping the player's own
		// colliders. A trigger counts only while the player is inside its bounds (squared distance
		// 0), and a solid collider only if it has a Rigidbody. On a tie the first one found is
		// kept. The message travels up from the target, so a parent can receive it.
		Collider target = null;
		float nearest = Mathf.Infinity;
		foreach (Collider c in Physics.OverlapSphere(transform.position, actionReach)){
			float distance = c.bounds.SqrDistance(transform.position);
			if (c.transform.IsChildOf(transform) || distance >= nearest || (c.isTrigger ? distance > 0 : !c.attachedRigidbody))
				continue;
			target = c;
			nearest = distance;
		}
		if (target)
			target.gameObject.SendMessageUpwards("ActionNow", gameObject, SendMessageOptions.DontRequireReceiver);
	}

	/// Map_Generator がスタートでプレイヤーの向きを決める。
	public override void SetHeading(float angle){
		// Sets yaw only and clears any pitch or roll.
		transform.rotation = Quaternion.Euler(0, angle, 0);
	}

	/// 武器を手の骨に武器のオフセットと回転で付ける(MeshMoveAnimator.GrabWeapon と同じ)。
	public override bool GrabWeapon(Weapon weapon){
		// A disabled controller, as during ragdoll, returns false and leaves the weapon
		// unparented.
		if (!enabled)
			return false;
		weapon.transform.parent = weaponHanging;
		weapon.transform.localPosition = weapon.Offset;
		weapon.transform.localRotation = Quaternion.Euler(weapon.Rotate);
		return true;
	}

	/// 手の武器の反動(しゃがみなら crouchRecoil)とスタミナ。
	public override void FiredBullet(){
		Weapon weapon = HandWeapon();
		if (!weapon)
			return;
		// recoilPower only grows here. Crouching is read from characterState, so a crouched reload
		// or crouched free look also uses crouchRecoil.
		recoilPower += Crouching() ? weapon.crouchRecoil : weapon.standRecoil;
		if (healthManager)
			healthManager.UseStamina(weapon.FireStamina);
	}

	// FireGun.StartReloading が送る。
	public virtual void StartSwapReloadWeapon(){ PlayWeaponMotion(WeaponControll.ReloadMainSwap, "SwapReloadAnimation"); }
	public virtual void StartEmptyReloadWeapon(){ PlayWeaponMotion(WeaponControll.ReloadMainEmpty, "EmptyReloadAnimation"); }
	public override void StartDejam(){ PlayWeaponMotion(WeaponControll.FixJam, "deJamAnimation"); }

	/// クリップのイベントを体のモデルの WeaponController が受けて弾倉を替え・ボルトを引く。クリップが終われば終わる。
	public virtual void PlayWeaponMotion(WeaponControll controll, string motion){
		// With no clip, weaponControll is unchanged, so no motion starts and weapon input stays
		// enabled.
		AnimationClip clip = motions.GetMotion(motion);
		if (!clip)
			return;
		// weaponControll blocks UseWeapon until Update sees this clip stop.
		weaponControll = controll;
		_weaponClip = clip.name;
		PlayMotion(clip, hitFadeTime);
	}

	/// 倒れた所から立ち上がる。
	public virtual void StandUp(){
		// _downClip is reused for the stand-up clip, so Update's stand-up check waits on it.
		Downing = false;
		characterState = CharacterState.StandingUpFromDown;
		AnimationClip clip = motions.GetMotion("StandingUpFromDownToStand");
		_downClip = clip ? clip.name : null;
		PlayMotion(clip, downFadeTime);
	}

	// ラグドール(気絶)の間は動かない。戻ったら倒れたまま。
	public override void OnStartingRagdoll(){
		// While disabled, Unity calls neither Update nor LateUpdate, and GrabWeapon refuses.
		enabled = false;
	}

	/// <summary>
	/// In every case the player resumes in Downed and stands up through Move.
	/// </summary>
	public override void OnStoppedRagdoll(bool isTumbled){
		enabled = true;
		Downing = true;
		tumbling = false;
		characterState = CharacterState.Downed;
	}

	/// しゃがみ・匍匐中。
	public virtual bool Crouching(){
		// Derived from characterState, so it is false in the air, while tumbling and while down.
		switch (characterState){
		case CharacterState.Crouching:
		case CharacterState.Crawling:
		case CharacterState.FreeLookingCrouch:
		case CharacterState.ReloadCrouch:
			return true;
		}
		return false;
	}

	/// フリールック中。
	public virtual bool isFreeLooking(){
		// Includes the drag states, which Move itself does not set.
		switch (characterState){
		case CharacterState.FreeLooking:
		case CharacterState.FreeLookingCrouch:
		case CharacterState.FreeLookingDrag:
		case CharacterState.FreeLookingDeadlyDrag:
			return true;
		}
		return false;
	}

	/// fromPosition が体の前にあるか(前から撃たれた/押された)。
	public virtual bool IsFromFront(Vector3 fromPosition){
		// A point with local z of 0 or more counts as in front. Example: a shot from 3 m ahead has
		// z 3, so SetUnbalance plays tumbleBackAnimation.
		return transform.InverseTransformPoint(fromPosition).z >= 0;
	}

	/// <summary>
	/// Each body part has its own clip, whatever the direction of the hit.
	/// </summary>
	public virtual void HitUpBody(Vector3 fromPosition){ PlayHit(hitUpBodyAnimation); }
	public virtual void HitDownBody(Vector3 fromPosition){ PlayHit(hitDownBodyAnimation); }
	public virtual void HitLeftArm(Vector3 fromPosition){ PlayHit(hitLeftArmAnimation); }
	public virtual void HitRightArm(Vector3 fromPosition){ PlayHit(hitRightArmAnimation); }
	public virtual void HitLeftLeg(Vector3 fromPosition){ PlayHit(hitLeftLegAnimation); }
	public virtual void HitRightLeg(Vector3 fromPosition){ PlayHit(hitRightLegAnimation); }

	/// 被弾モーションを最初から今のモーションに重ねる。
	public virtual void PlayHit(AnimationClip clip){
		// Rewind restarts a clip that is already playing. Blend adds the additive clip without
		// stopping the base motion, unlike PlayMotion.
		if (!clip || !_animation || _animation[clip.name] == null)
			return;
		_animation.Rewind(clip.name);
		_animation.Blend(clip.name, 1, hitFadeTime);
	}

	/// <summary>
	/// CrossFade fades out the other clips on the clip's layer. A clip not registered by SetupClip
	/// is skipped silently.
	/// </summary>
	public virtual void PlayMotion(AnimationClip clip, float fade){
		if (!clip || !_animation || _animation[clip.name] == null)
			return;
		_animation.Rewind(clip.name);
		_animation.CrossFade(clip.name, fade);
	}

	/// よろける(攻撃が来た方と逆へ)。倒れている時は何もしない。
	public virtual void SetUnbalance(Vector3 fromPosition){
		if (Downing)
			return;
		tumbling = true;
		characterState = CharacterState.Tumbling;
		// Pushed from the front, the body staggers backward. With no clip, _tumbleClip is null and
		// Update ends the tumble at the next frame.
		AnimationClip clip = IsFromFront(fromPosition) ? tumbleBackAnimation : tumbleFrontAnimation;
		_tumbleClip = clip ? clip.name : null;
		PlayMotion(clip, tumbleFadeTime);
	}

	/// よろける。もうよろけている・しゃがんでいる時は倒れる。
	public virtual void SetUnbalanceLieable(Vector3 fromPosition){
		if (Downing)
			return;
		// A second push during a tumble, or a push while crouching, turns into a fall.
		if (tumbling || Crouching())
			Startlying(fromPosition);
		else
			SetUnbalance(fromPosition);
	}

	/// 倒れる(攻撃が来た方と逆へ)。
	public virtual void Startlying(Vector3 fromPosition){
		if (Downing)
			return;
		// The Downing guard makes repeated calls harmless. tumbling stays set until Update reaches
		// Downed.
		Downing = true;
		characterState = CharacterState.DownStart;
		AnimationClip clip = IsFromFront(fromPosition) ? downStartBackAnimation : downStartFrontAnimation;
		_downClip = clip ? clip.name : null;
		PlayMotion(clip, downFadeTime);
	}

	/// 立てなくなった(AliceHealthManager の BroadcastMessage)。
	public virtual void BecomeCantStand(){
		// A point just ahead counts as from the front, so the body falls backward with
		// downStartBackAnimation.
		Startlying(transform.position + transform.forward);
	}

	/// 欠損した部位(関節)をモーションから外す(LateUpdate で欠損した時の向きに戻す)。
	public virtual void RemovePartAnimation(Transform joint){
		// Duplicates are ignored. The pose stored is the joint's rotation at the moment of the
		// call.
		if (!joint || removedParts.Contains(joint))
			return;
		removedParts.Add(joint);
		removedRotations.Add(joint.localRotation);
	}

	/// アニメーションが付けた向きを、欠損した関節だけ戻す。
	public override void LateUpdate(){
		// Runs after animation each frame, so the stored rotation overrides what the clips wrote.
		// Destroyed joints are skipped but stay in the lists.
		for (int i = 0; i < removedParts.Count; i++)
			if (removedParts[i])
				removedParts[i].localRotation = removedRotations[i];
	}
}
