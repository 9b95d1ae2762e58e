/*
 * Simulates a character's health in one of two styles chosen by simMode. In the HP modes a hit
 * only subtracts a weighted amount from brain health. In the other modes hits go to per-part data,
 * and Update runs a per-frame model of bleeding, blood level, oxygen loss, pain and
 * unconsciousness. Both paths broadcast "YouAreKilled" once brain health reaches zero, which
 * reaches YouAreKilled here and sets isDead. StartConcussion and RecoverConsciousness switch the
 * concussion flag and drive the ragdoll, HowLooksDead and HowLooksAlive turn the state into
 * scores, and the save methods copy the same fields both ways.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class AdvancedHealthManager : HealthManager
{
	public HealthSimMode simMode;
	public AIEntireHealthData entireHealthData;
	public float bloodAmount = 1f;
	public float bloodGain = 0.0001f;
	public float o2IdleUsage = 0.003f;
	public float o2IdleGain = 0.01f;
	public float o2UsagePerTorque = 0.003f;
	public float o2Quality = 1f;
	public bool noO2;
	public float noO2Time;
	public float deadWithoutO2Time = 30;
	public float noO2BrainDamage = 0.1f;
	public bool heartBeatStop;
	public bool stopBreath;
	public float heavyBleedTime;
	public float hemorrhagicShockTime = 10;
	public bool hemorrhagicShock;
	public bool concussion;
	public float concussionRecoverTime;
	float[] bloodLossAvarage = new float[10];
	public bool noDeath;
	float bloodLoss;
	public death_ragdoll ragdoller;
	bool deadlyAche;

	/// <summary>
	/// On real difficulty the HP-only modes become their full-simulation counterparts: OnlyHP
	/// becomes Real and HeroicHP becomes RealHeroic. A character that starts already dead re-sends
	/// the death message after one yield.
	/// </summary>
	public new virtual IEnumerator Start()
	{
		if (GameManager.IsDifficultyReal())
		{
			if (simMode == HealthSimMode.OnlyHP)
			{
                simMode = HealthSimMode.Real;
			}
			if (simMode == HealthSimMode.HeroicHP)
            {
                simMode = HealthSimMode.RealHeroic;
			}
		}
		if (isDead)
		{
			yield return typeof(WaitForEndOfFrame);
			BroadcastMessage("YouAreKilled");
		}
		yield break;
	}

	public override void ApplyPartDamage(PartDamage partDamage)
	{
		lastAttacker = partDamage.shooter;
		PartHelthData data = null;
		// Weights per part: head ×2, upper and lower body ×1.5, arms ×0.5, legs ×1. For example,
		// 20 damage to the head removes 40 brain health.
		if (simMode == HealthSimMode.OnlyHP || simMode == HealthSimMode.HeroicHP)
		{
			if (partDamage.Target == DamageParts.Head)
			{
				entireHealthData.Brain.health -= partDamage.Damage*2;
			}
			else if (partDamage.Target == DamageParts.UpBody)
			{
                entireHealthData.Brain.health -= partDamage.Damage * 1.5f;
			}
			else if (partDamage.Target == DamageParts.DownBody)
			{
				entireHealthData.Brain.health -= partDamage.Damage * 1.5f;
			}
			else if (partDamage.Target == DamageParts.LeftArm)
			{
                entireHealthData.Brain.health -= partDamage.Damage * 0.5f;
			}
			else if (partDamage.Target == DamageParts.RightArm)
			{
                entireHealthData.Brain.health -= partDamage.Damage * 0.5f;
			}
			else if (partDamage.Target == DamageParts.LeftLeg)
			{
                entireHealthData.Brain.health -= partDamage.Damage;
			}
			else if (partDamage.Target == DamageParts.RightLeg)
			{
                entireHealthData.Brain.health -= partDamage.Damage;
			}
			if (entireHealthData.Brain.health <= 0)
				BroadcastMessage("YouAreKilled");
		}
		else
		{
			if (partDamage.Target == DamageParts.Head)
			{
				data = entireHealthData.Head;
			}
			else if (partDamage.Target == DamageParts.UpBody)
			{
				data = entireHealthData.BodyUp;
			}
			else if (partDamage.Target == DamageParts.DownBody)
			{
				data = entireHealthData.BodyDown;
			}
			else if (partDamage.Target == DamageParts.LeftArm)
			{
				data = entireHealthData.ArmLeft;
			}
			else if (partDamage.Target == DamageParts.RightArm)
			{
				data = entireHealthData.ArmRight;
			}
			else if (partDamage.Target == DamageParts.LeftLeg)
			{
				data = entireHealthData.LegLeft;
			}
			else if (partDamage.Target == DamageParts.RightLeg)
			{
				data = entireHealthData.LegRight;
			}
			// A target matching no listed part leaves data null, so no damage is applied, but the
			// brain check below still runs.
			if (data != null)
			{
				entireHealthData.SetDamage(data, partDamage);
				// A burst of pain at 1 or more knocks the character out.
				if (entireHealthData.GetRapidAche() >= 1f)
				{
					StartConcussion();
				}
			}
			if (entireHealthData.Brain.health <= 0)
				BroadcastMessage("YouAreKilled");
		}
	}

	public override void Update()
	{
		if (simMode == HealthSimMode.OnlyHP || simMode == HealthSimMode.HeroicHP)
			return;
		// Debug shortcut that knocks the character out. Holding left shift also sets the wake-up
		// timer to one second, which only counts down in RealHeroic.
		if (GameManager.debugMode && Input.GetKeyDown(KeyCode.End))
		{
            StartConcussion();
			if (Input.GetKey("left shift"))
			{
                concussionRecoverTime = 1;
			}
		}
		entireHealthData.UpdateBleedingAll(bloodGain, 0.8f);
		// Bleeding is clamped to 0–1 of the full blood supply per second. At 0.25, blood drains
		// from 1 to 0 in four seconds.
		bloodLoss = Mathf.Clamp01(entireHealthData.GetAllBleeding());
		bloodAmount = Mathf.Clamp01(bloodAmount - bloodLoss * Time.deltaTime);
		if (bloodLoss > 0.5f)
		{ 
			// Heavy bleeding time grows in proportion to the rate. At 0.8 it passes the default 10
			// after 12.5 seconds, and any rate of 0.5 or below resets it.
			heavyBleedTime += Time.deltaTime * bloodLoss;
		}
		else
		{
			heavyBleedTime = 0;
		}
		if (heavyBleedTime > hemorrhagicShockTime)
		{
			hemorrhagicShock = true;
		}
		else if (heavyBleedTime == 0 && bloodAmount > 0.5f)
		{
			hemorrhagicShock = false;
		}
		// A destroyed heart or chest, or no blood left, counts as no oxygen. The timer runs and
		// the character is knocked out.
		if (entireHealthData.Heart.health <= 0 || entireHealthData.Chest.health <= 0 || bloodAmount <= 0)
		{
			noO2Time += Time.deltaTime;
            StartConcussion();
		}
		else
		{
			noO2Time = 0;
		}
		// After 30 seconds without oxygen by default, the brain loses 0.1 health per second.
		if (noO2Time > deadWithoutO2Time)
		{
			entireHealthData.Brain.health -= noO2BrainDamage * Time.deltaTime;
            if (entireHealthData.Brain.health <= 0)
                BroadcastMessage("YouAreKilled");
		}
        entireHealthData.ApplyReduceAche(Time.deltaTime);
		// Deadly pain switches on when any part reaches zero HP or the long-term ache target
		// reaches 1. It switches off only when both the ache and its target are below 0.5, so
		// values in between keep the current state.
		if (entireHealthData.HasHPZero())
		{
            deadlyAche = true;
            StartConcussion();
		}
		else if (entireHealthData.GetLongAcheTarget() >= 1f)
		{
            deadlyAche = true;
            StartConcussion();
		}
		else if (entireHealthData.GetLongAche() < 0.5f && entireHealthData.GetLongAcheTarget() < 0.5f)
		{
			deadlyAche = false;
		}

        // Waking up on its own happens only in RealHeroic, and only while oxygenated and free of
        // deadly pain.
        if (concussion && (noO2Time == 0) && !deadlyAche && simMode == HealthSimMode.RealHeroic)
        {
            concussionRecoverTime -= Time.deltaTime;
            if (concussionRecoverTime <= 0)
            {
				RecoverConsciousness();
            }
        }
        // The character is neutralized while in deadly pain or unconscious.
        isNeutralize = deadlyAche || concussion;
	}

	public override void StartConcussion()
	{
		if (!concussion)
		{
            concussion = true;
			// The integer Random.Range excludes its maximum, so each term is 15–59 and the total
			// is 30–118 seconds. The guard keeps repeated calls from restarting the timer or the
			// ragdoll.
			concussionRecoverTime = UnityEngine.Random.Range(15, 60) + UnityEngine.Random.Range(15, 60);
			ragdoller.StartRagdoll();
		}
	}

	public override void RecoverConsciousness()
	{
		if (concussion)
		{
			concussion = false;
			ragdoller.CrossFadeRagdoll(2);
		}
	}

	/// <summary>
	/// Scores run dead 0, unconscious 1, shock or deadly pain 2, otherwise 1.
	/// </summary>
	public override float HowLooksDead()
	{
		if (isDead)
		{
			return 0f;
		}
		if (concussion || noO2)
		{
			return 1;
		}
		if(hemorrhagicShock || DeadlyPain()){
			return 2;
		}
		return 1;
	}

	public override float HowLooksAlive()
	{
		if (isDead)
		{
			return 1f;
		}
		if (concussion || noO2)
		{
			return 3.5f;
		}
		if(hemorrhagicShock || DeadlyPain()){
			return 1.5f;
		}
		return 0.5f;
	}

	public override bool DeadlyPain()
	{
		return deadlyAche;
	}

	/// <summary>
	/// The isDead guard makes repeated broadcasts harmless.
	/// </summary>
	public override void YouAreKilled()
	{
		if (!isDead)
		{
			isDead = true;
            heartBeatStop = true;
		}
	}

	public override FPSSaveData GetSaveData()
	{
		var dat = new AdvancedHealthSaveData();
		dat.isDead = isDead;
		dat.bloodAmount = bloodAmount;
		dat.hemorrhagicShock = hemorrhagicShock;
		dat.concussion = concussion;
		dat.concussionRecoverTime = concussionRecoverTime;
		dat.noO2 = noO2;
		dat.noO2Time = noO2Time;
		dat.heartBeatStop = heartBeatStop;
		dat.heavyBleedTime = heavyBleedTime;
		dat.hemorrhagicShockTime = hemorrhagicShockTime;
        dat.entireHealthSaveData = new AIEntireHealthSaveData(entireHealthData);
		return dat;
	}

	public override void LoadSaveData(FPSSaveData dat)
	{
		// The cast uses as, so any other save type leaves _data null.
		var _data = dat as AdvancedHealthSaveData;
		isDead = _data.isDead;
		bloodAmount = _data.bloodAmount;
		hemorrhagicShock = _data.hemorrhagicShock;
		concussion = _data.concussion;
		concussionRecoverTime = _data.concussionRecoverTime;

		noO2 = _data.noO2;
		noO2Time = _data.noO2Time;
		heartBeatStop = _data.heartBeatStop;
		heavyBleedTime = _data.heavyBleedTime;
		hemorrhagicShockTime = _data.hemorrhagicShockTime;
		entireHealthData.LoadDat(_data.entireHealthSaveData);
	}
}
