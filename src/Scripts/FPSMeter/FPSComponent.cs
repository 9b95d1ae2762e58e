/*
 * Defines the base class that game objects and weapon parts derive from, plus an empty
 * serializable FPSSaveData. Every member is virtual with a no-op or neutral default. Callers can
 * therefore invoke any of them through an FPSComponent reference, and subclasses override only
 * what they support.
 */
using UnityEngine;

[System.SerializableAttribute]
public class FPSSaveData{

}

public class FPSComponent : MonoBehaviour {

	/// <summary>
	/// Assigned through SetFieldManager, which subclasses may override to change how it is stored.
	/// </summary>
	public FieldManager fieldManager;

	public virtual void OnFPSInvisible(){
		// do something equal to OnBecameInvisible
	}
	public virtual void OnFPSVisible(){
		// do something equal to OnBecameVisible
	}
	public virtual void SetFieldManager(FieldManager newFieldManager){
		fieldManager = newFieldManager;
	}

	// Unityのメッセージ (派生クラスが上書きする)
	public virtual void Awake(){
	}
	public virtual void Start(){
	}
	public virtual void Update(){
	}
	public virtual void OnDrawGizmosSelected(){
	}

	// 銃の部品 (FireGun) が上書きする
	public virtual void CreateBullet(){
	}
	/// <summary>
	/// The defaults describe an inert weapon: zero effectiveness, no usable magazine, CanFire
	/// false, zero ammo, never jammed, Standby state and a null muzzle cone. Callers must therefore
	/// handle a null ConeData.
	/// </summary>
	public virtual float GetWeaponEffectivity(float range){
		return 0;
	}
	public virtual void StartReloading(){
	}
	public virtual bool CanUseMagazine(Magazine mag){
		return false;
	}
	public virtual void SetClip(Magazine mag){
	}
	public virtual void DeactiveGun(){
	}
	public virtual void ActiveGun(FPSRoleManager f){
	}
	public virtual void OnObjectCargo(int bringerIndex){
	}
	public virtual void OnCharacterPocket(int bringerIndex){
	}
	public virtual void OnCharacterHand(int bringerIndex){
	}
	public virtual void OnOutToField(){
	}
	public virtual void FireMain(float a){
	}
	public virtual void FireMain(AIBullet a){
	}
	/// <summary>
	/// The coroutine defaults end on their first MoveNext without yielding anything.
	/// </summary>
	public virtual System.Collections.IEnumerator FireMain(float a, Vector3 fireFrom, Quaternion fireDir){
		yield break;
	}
	public virtual void EffectFireBullet(){
	}
	/// <summary>
	/// Stealth defaults to a neutral 1 and noise to 0 until a subclass overrides them.
	/// </summary>
	public virtual float GetCurrentStealth(){
		return 1;
	}
	public virtual float GetCurrentNoise(float distance){
		return 0;
	}
	public virtual void FireMainTo(float a, Vector3 fireTo){
	}
	public virtual System.Collections.IEnumerator FireMainTo(float a, Vector3 fireFrom, Vector3 fireTo){
		yield break;
	}
	public virtual void CreateShellModel(Vector3 pos, Quaternion rot){
	}
	public virtual System.Collections.IEnumerator CreateSound(Vector3 pos, Quaternion rot){
		yield break;
	}
	public virtual void WeaponAutoReload(Magazine mag){
	}
	public virtual bool CanFire(){
		return false;
	}
	public virtual WeaponState GetWeaponState(){
		return WeaponState.Standby;
	}
	public virtual void ChargeBoltByHand(){
	}
	public virtual void ChargeBolt(){
	}
	public virtual void ChargeBoltIfNeed(){
	}
	public virtual void PulledFirstTrigger(float a){
	}
	public virtual void PullingTrigger(float a){
	}
	public virtual int GetAllAmmo(){
		return 0;
	}
	public virtual bool IsJammed(){
		return false;
	}
	public virtual System.Collections.IEnumerator BurstFire(float a){
		yield break;
	}
	public virtual ConeData GetMuzzleConeData(){
		return null;
	}
}
