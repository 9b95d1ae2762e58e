/*
 * Base for a character's health: every member is a virtual no-op or returns a fixed default, so a
 * subclass overrides only what it models. The few defaults that read isDead treat a living
 * character as fully well and conscious, and a dead one as the opposite. The state fields isDead,
 * isNeutralize and lastAttacker are public, so other components can read and set them directly.
 */
using UnityEngine;
using System.Collections;

/**
 * 体力管理の基本 (AliceHealthManager, AdvancedHealthManagerの親)。キャラクターのルートにつける
 */
[System.Serializable]
public class HealthManager : MonoBehaviour
{
	/// <summary>
	/// This is the only state the default answers below depend on.
	/// </summary>
	public bool isDead;
	public bool isNeutralize;
	public FPSRoleManager lastAttacker;

	/// <summary>
	/// Unity finds these message methods by name. They are virtual and empty here, so a subclass
	/// can override them and still call base.
	/// </summary>
	public virtual void OnDrawGizmosSelected() {}
	public virtual void Awake() {}

	public virtual void Start() {}

	public virtual void OnGUI() {}
	public virtual void Update() {}

	public virtual float GetFaceBlueStrength() { return 0; }
	/// <summary>
	/// 1 while alive and 0 once dead. The base has no partial values.
	/// </summary>
	public virtual float GetFaceCheekStrength() { return isDead ? 0 : 1; }

	public virtual void MeleeDamageApply(MeleeDamage meleeDamage) {}

	public virtual void ApplyPartDamage(PartDamage partDamage) {}

	public virtual void UseStamina(float amount) {}
	public virtual void CheckAlive() {}
	public virtual void CheckTired() {}
	public virtual void HeatBeatNow() {}
	public virtual void CalcVitals() {}

	public virtual void YouAreKilled() {}

	public virtual void StopHeartBeat() {}

	/// <summary>
	/// Coroutine overload: the base ends at once and does not wait for after.
	/// </summary>
	public virtual IEnumerator StopHeartBeat(float after)
	{
		yield break;
	}

	public virtual void ApplyStamina() {}
	public virtual float GetStamina() { return 0; }
	public virtual void DidJump() {}
	public virtual void HardLand(float velocity) {}
	public virtual void HardLandLying(float velocity) {}
	public virtual void SuppressNow(SuppressData suppressData) {}
	public virtual float GetFaceState() { return 0; }
	/// <summary>
	/// 1 while alive and 0 once dead, like the cheek strength above.
	/// </summary>
	public virtual float GetHealthyParam() { return isDead ? 0 : 1; }
	public virtual float GetVisibleValue() { return 0; }
	/// <summary>
	/// In the base, a character has consciousness exactly while it is not dead.
	/// </summary>
	public virtual bool hasConsciouns() { return !isDead; }
	/// <summary>
	/// True only once dead.
	/// </summary>
	public virtual bool LOCOnlyPain() { return isDead; }
	public virtual string GetHealthString() { return null; }
	public virtual void SetInitialize(string initMessage) {}

	/// <summary>
	/// Every part and ability check in the base returns false, so a plain HealthManager reports no
	/// working or aching parts and cannot stand or free-look.
	/// </summary>
	public virtual bool RightHandAlive() { return false; }
	public virtual bool LeftHandAlive() { return false; }
	public virtual bool LeftLegAlive() { return false; }
	public virtual bool RightLegAlive() { return false; }
	public virtual bool InternalAlive() { return false; }
	public virtual bool RightHandAche() { return false; }
	public virtual bool LeftHandAche() { return false; }
	public virtual bool LeftLegAche() { return false; }
	public virtual bool RightLegAche() { return false; }
	public virtual bool InternalAche() { return false; }
	public virtual bool BothHandAlive() { return false; }
	public virtual bool OneHandAlive() { return false; }
	public virtual bool BothLegAlive() { return false; }
	public virtual bool OneLegAlive() { return false; }
	public virtual bool HasUnderBody() { return false; }

	public virtual void HearBlastSound(float level) {}
	public virtual bool CanStand() { return false; }
	public virtual bool CanFreeLook() { return false; }
	public virtual bool DeadlyPain() { return false; }
	public virtual void StartConcussion() {}
	public virtual void RecoverConsciousness() {}

	/**
	 * AIから見てどれだけ死んでいるように見えるか (0:死んでいる 1:ふつう 2:倒れかけ)
	 */
	public virtual float HowLooksDead() { return 0; }

	/**
	 * AIから見てどれだけ生きているように見えるか
	 */
	public virtual float HowLooksAlive() { return 0; }

	/// <summary>
	/// Null means there is nothing to save. LoadSaveData ignores its argument in the base.
	/// </summary>
	public virtual FPSSaveData GetSaveData() { return null; }

	public virtual void LoadSaveData(FPSSaveData dat) {}
}
