using UnityEngine;
using System.Collections;

/**
 * 体力管理の基本 (AliceHealthManager, AdvancedHealthManagerの親)。キャラクターのルートにつける
 */
[System.Serializable]
public class HealthManager : MonoBehaviour
{
	public bool isDead;
	public bool isNeutralize;
	public FPSRoleManager lastAttacker;

	public virtual void OnDrawGizmosSelected() {}
	public virtual void Awake() {}

	public virtual void Start()
	{
		if (isDead)
			BroadcastMessage("YouAreKilled");
	}

	public virtual void OnGUI() {}
	public virtual void Update() {}

	public virtual float GetFaceBlueStrength() { return 0; }
	public virtual float GetFaceCheekStrength() { return isDead ? 0 : 1; }

	public virtual void MeleeDamageApply(MeleeDamage meleeDamage) {}

	public virtual void ApplyPartDamage(PartDamage a)
	{
		lastAttacker = a.shooter;
	}

	public virtual void UseStamina(float a) {}
	public virtual void CheckAlive() {}
	public virtual void CheckTired() {}
	public virtual void HeatBeatNow() {}
	public virtual void CalcVitals() {}

	public virtual void YouAreKilled()
	{
		isDead = true;
	}

	public virtual void StopHeartBeat() {}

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
	public virtual float GetHealthyParam() { return isDead ? 0 : 1; }
	public virtual float GetVisibleValue() { return 0; }
	public virtual bool hasConsciouns() { return !isDead; }
	public virtual bool LOCOnlyPain() { return isDead; }
	public virtual string GetHealthString() { return isDead ? "0.0" : "1.0"; }
	public virtual void SetInitialize(string initMessage) {}

	public virtual bool RightHandAlive() { return !isDead; }
	public virtual bool LeftHandAlive() { return !isDead; }
	public virtual bool LeftLegAlive() { return !isDead; }
	public virtual bool RightLegAlive() { return !isDead; }
	public virtual bool InternalAlive() { return !isDead; }
	public virtual bool RightHandAche() { return false; }
	public virtual bool LeftHandAche() { return false; }
	public virtual bool LeftLegAche() { return false; }
	public virtual bool RightLegAche() { return false; }
	public virtual bool InternalAche() { return false; }
	public virtual bool BothHandAlive() { return RightHandAlive() && LeftHandAlive(); }
	public virtual bool OneHandAlive() { return RightHandAlive() || LeftHandAlive(); }
	public virtual bool BothLegAlive() { return LeftLegAlive() && RightLegAlive(); }
	public virtual bool OneLegAlive() { return LeftLegAlive() || RightLegAlive(); }
	public virtual bool HasUnderBody() { return true; }

	public virtual void HearBlastSound(float level) {}
	public virtual bool CanStand() { return OneLegAlive(); }
	public virtual bool CanFreeLook() { return CanStand(); }
	public virtual bool DeadlyPain() { return false; }
	public virtual void StartConcussion() {}
	public virtual void RecoverConsciousness() {}

	/**
	 * AIから見てどれだけ死んでいるように見えるか (0:死んでいる 1:ふつう 2:倒れかけ)
	 */
	public virtual float HowLooksDead()
	{
		return isDead ? 0f : 1f;
	}

	/**
	 * AIから見てどれだけ生きているように見えるか
	 */
	public virtual float HowLooksAlive()
	{
		return isDead ? 1f : 0.5f;
	}

	public virtual FPSSaveData GetSaveData()
	{
		return new FPSSaveData();
	}

	public virtual void LoadSaveData(FPSSaveData dat) {}
}
