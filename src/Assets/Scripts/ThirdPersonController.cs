using UnityEngine;
using System.Collections;

/// プレイヤーの移動スクリプト(体の状態とモーション)。
/// AliceHealthManager(被弾モーション・よろけ・転倒・部位欠損)、MouseOrbit(しゃがみ・ダウン・転倒・フリールック)、
/// CameraUpWhenFire(リコイル)が呼ぶメンバーのみ。モーションはプレイヤーの Animation にクリップ名で再生する。
[System.Serializable]
public class ThirdPersonController : MonoBehaviour {

	public Animation _animation;

	/// 今の状態(MoveScript と同じ CharacterState)。
	public CharacterState characterState;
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

	public int hitLayer = 10;
	public float hitFadeTime = 0.05f;
	public float tumbleFadeTime = 0.1f;
	public float downFadeTime = 0.2f;

	/// 欠損してモーションを受けなくなった関節。
	public System.Collections.Generic.List<Transform> removedParts = new System.Collections.Generic.List<Transform>();

	string _tumbleClip;
	string _downClip;

	public ThirdPersonController() {}

	public virtual void Awake(){
		if (!_animation)
			_animation = GetComponent<Animation>();
		if (!_animation)
			_animation = GetComponentInChildren<Animation>();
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
		if (downDoingAnimation && _animation && _animation[downDoingAnimation.name] != null)
			_animation[downDoingAnimation.name].wrapMode = WrapMode.Loop;
	}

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

	public virtual void Update(){
		// よろけ終わり
		if (tumbling && !Downing && (_tumbleClip == null || !_animation || !_animation.IsPlaying(_tumbleClip))){
			tumbling = false;
			_tumbleClip = null;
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
	}

	/// しゃがみ・匍匐中。
	public virtual bool Crouching(){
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
		return transform.InverseTransformPoint(fromPosition).z >= 0;
	}

	public virtual void HitUpBody(Vector3 fromPosition){ PlayHit(hitUpBodyAnimation); }
	public virtual void HitDownBody(Vector3 fromPosition){ PlayHit(hitDownBodyAnimation); }
	public virtual void HitLeftArm(Vector3 fromPosition){ PlayHit(hitLeftArmAnimation); }
	public virtual void HitRightArm(Vector3 fromPosition){ PlayHit(hitRightArmAnimation); }
	public virtual void HitLeftLeg(Vector3 fromPosition){ PlayHit(hitLeftLegAnimation); }
	public virtual void HitRightLeg(Vector3 fromPosition){ PlayHit(hitRightLegAnimation); }

	/// 被弾モーションを最初から今のモーションに重ねる。
	public virtual void PlayHit(AnimationClip clip){
		if (!clip || !_animation || _animation[clip.name] == null)
			return;
		_animation.Rewind(clip.name);
		_animation.Blend(clip.name, 1, hitFadeTime);
	}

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
		AnimationClip clip = IsFromFront(fromPosition) ? tumbleBackAnimation : tumbleFrontAnimation;
		_tumbleClip = clip ? clip.name : null;
		PlayMotion(clip, tumbleFadeTime);
	}

	/// よろける。もうよろけている・しゃがんでいる時は倒れる。
	public virtual void SetUnbalanceLieable(Vector3 fromPosition){
		if (Downing)
			return;
		if (tumbling || Crouching())
			Startlying(fromPosition);
		else
			SetUnbalance(fromPosition);
	}

	/// 倒れる(攻撃が来た方と逆へ)。
	public virtual void Startlying(Vector3 fromPosition){
		if (Downing)
			return;
		Downing = true;
		characterState = CharacterState.DownStart;
		AnimationClip clip = IsFromFront(fromPosition) ? downStartBackAnimation : downStartFrontAnimation;
		_downClip = clip ? clip.name : null;
		PlayMotion(clip, downFadeTime);
	}

	/// 立てなくなった(AliceHealthManager の BroadcastMessage)。
	public virtual void BecomeCantStand(){
		Startlying(transform.position + transform.forward);
	}

	/// 欠損した部位(関節)をモーションから外す。
	public virtual void RemovePartAnimation(Transform joint){
		if (!joint || removedParts.Contains(joint))
			return;
		removedParts.Add(joint);
		if (!_animation)
			return;
		foreach (AnimationState state in _animation)
			state.RemoveMixingTransform(joint);
	}
}
