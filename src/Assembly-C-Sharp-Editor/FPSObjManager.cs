/*
 * Base component for items in the field, tying a scene object to its serializable InfieldObject
 * record. Awake fills in missing references, so later calls can count on objectData,
 * centerTransform and CargoSlots being set. The placement messages switch the collider, the
 * rigidbody's kinematic flag, the enabled state and the parenting. The weapon, magazine, HUD and
 * drag-and-drop hooks return neutral defaults for subclasses to override.
 */
using System;
using UnityEngine;

/**
 * フィールドにある物 (武器、弾倉など) の基底。
 * 置き場所 (手、ポケット、物の中、フィールド) が変わると OnCharacterHand / OnCharacterPocket / OnObjectCargo / OnOutToField が届く
 */
[System.Serializable]
public class FPSObjManager : FPSComponent {
	// この物のフィールドデータ
	public InfieldObject objectData;
	// 物理の本体 (コライダーとリジッドボディ)
	public Transform centerTransform;
	// この物の中に入っている物
	public InfieldObject[] CargoSlots;
	// 表示名
	public string inGameName;

	/// <summary>
	/// Creates a data record if none was assigned and links it back to this component, which
	/// InfieldObject uses to broadcast placement messages. centerTransform falls back to this
	/// object's own transform.
	/// </summary>
	public override void Awake(){
		if(objectData == null) objectData = new InfieldObject();
		objectData.fpsObjManager = this;
		if(!centerTransform) centerTransform = transform;
		if(CargoSlots == null) CargoSlots = new InfieldObject[0];
	}

	// 銃の動き (Weaponが上書きする)
	public virtual void BulletShot(){
	}
	public virtual void LastBulletShot(){
	}
	public virtual void JamBulletShot(){
	}
	public virtual void BoltBacked(){
	}
	public virtual void SwitchFireMode(){
	}
	public virtual void MagazineInvisible(){
	}
	public virtual void MagazineVisible(){
	}
	public virtual void TapMagazine(){
	}
	public virtual bool HasReloadFunction(){
		return false;
	}
	public virtual bool CanFireAlt(){
		return false;
	}
	public virtual void FuncAlt(){
	}
	public virtual bool FireAltGun(){
		return false;
	}

	// 拾う動作をした者 (Picker) が拾う
	public virtual void ActionNow(GameObject Picker){
		// A missing picker is ignored; otherwise the picker's PickItem receiver gets this item's
		// data record.
		if(Picker){
			Picker.SendMessage("PickItem", objectData);
		}
	}

	// 置き場所が変わった
	public override void OnObjectCargo(int bringerIndex){
		// Inside another object the item is taken out of physics: the collider is off, the body is
		// kinematic, the component is disabled and the item is unparented.
		centerTransform.collider.enabled = false;
		this.enabled = false;
		transform.parent = null;
		centerTransform.rigidbody.isKinematic = true;
	}
	public override void OnCharacterPocket(int bringerIndex){
		centerTransform.collider.enabled = false;
		this.enabled = false;
		transform.parent = null;
		centerTransform.rigidbody.isKinematic = true;
	}
	// "OnCharacterHand"(持ち主の番号) のメッセージもこちらへ
	public override void OnCharacterHand(int bringerIndex){
		OnCharacterHand();
	}
	/// <summary>
	/// In the hand the collider and physics also stay off, but the component is enabled and the
	/// parent is left unchanged.
	/// </summary>
	public virtual void OnCharacterHand(){
		centerTransform.collider.enabled = false;
		this.enabled = true;
		centerTransform.rigidbody.isKinematic = true;
	}
	/// <summary>
	/// Back in the field the collider is enabled and the body is no longer kinematic, so the item
	/// falls and collides again.
	/// </summary>
	public override void OnOutToField(){
		centerTransform.collider.enabled = true;
		this.enabled = false;
		transform.parent = null;
		centerTransform.rigidbody.isKinematic = false;
	}

	// 中に物を入れる
	public virtual bool CanPickItem(InfieldObject item){
		return false;
	}
	// 入れられなければitemを返す
	public virtual InfieldObject PickItem(InfieldObject item){
		return item;
	}

	// 副武装の弾倉
	public virtual Magazine[] GetAltMagazine(){
		return null;
	}
	public virtual bool IsUsingMagazine(Magazine mag){
		return false;
	}
	public virtual bool CanUseAltMagazine(InfieldObject item){
		return false;
	}
	public virtual void SetAltClip(Magazine mag){
	}

	// HUDとAIへの状態
	public virtual int GetMainWeaponBullet(){
		return 0;
	}
	public virtual bool IsJummed(){
		return false;
	}
	public virtual Color GetAltStatColor(){
		return Color.gray;
	}
	public virtual String GetAltStatString(){
		return String.Empty;
	}
	public virtual String GetObjNameShort(){
		return inGameName;
	}
	public virtual String GetObjNameLong(){
		return inGameName;
	}

	// ドラッグアンドドロップでitemをこの物に重ねたときの働き
	public virtual bool HasDnDFunction(FPSObjManager item){
		return false;
	}
	public virtual void DoDnDFunction(FPSObjManager item){
	}

	// 保存される弾数 (-1: 弾がない物)
	public virtual int GetAmmo(){
		return -1;
	}
	public virtual void SetClipRaw(int c){
	}
}
