/*
 * Tracks one body part's health, bleeding, ache and damage state, with a subclass that ties the
 * part to Unity colliders and a joint. Damage lowers health and raises ache in proportion to
 * healthMax. The penetrating overload also adds bleeding and returns a weakened hit. The Become
 * methods only move state up the PartBodyStat order, so each transition fires once.
 * ApplyReduceAche decays ache over time, and LoadDat restores the runtime fields from a save.
 */
using UnityEngine;
using System;
using UnityEngine.Events;
using System.Security.Cryptography;

[System.Serializable]
public class PartHelth
{

    public float health = 100;
    public float healthMax = 100;
    public float unfunctionalHealth = 0.3f;
    public float penetratePenalty = 0.1f;
    public float maxBleeding;
    public float nowBleeding;
    public float maxBloodLoss = 1;
    public float timeBloodLossMin;
    public float timeBloodLossMax;
    public float suddenBloodLossMin;
    public float suddenBloodLossMax;
    public BleedEffectData bleed;
    public BleedEffectData bleedWhenBroke;
    public bool damaging;
    public PartBodyStat state;

    // Limb itch and sensations related to this limb and status
    public float rapidAche;
    public float longAche;
    public float longAcheTarget;
    public float rapidAcheRate = 1;
    public float longAcheRate = 1;

    /// <summary>
    /// Rapid ache falls ten times faster than its long target; with t = 1, rapidAche drops 0.3,
    /// longAcheTarget drops 0.03, and longAche moves 10% of the way toward the target.
    /// </summary>
    public virtual void ApplyReduceAche(float t)
    {
        rapidAche = Mathf.Clamp01 (rapidAche - (t * 0.3f));

        longAcheTarget = Mathf.Clamp01 (longAcheTarget - (t * 0.03f));
        longAche = Mathf.Lerp(longAche, longAcheTarget, t * 0.1f);
    }

    public virtual void UpdateBleeding (float BloodGain, float BloodQuality)
    {
        // Example: nowBleeding 0.5, BloodGain 0.2, BloodQuality 0.5 gives 0.4; the result is kept
        // within 0 and maxBleeding.
        nowBleeding = Mathf.Clamp(nowBleeding - (BloodGain * BloodQuality), 0f, maxBleeding);
    }
    public virtual bool BecomeUnfunctional()
    {
        // Compares by the enum's numeric order, so calling this on a part already at or past
        // Unfunctional changes nothing and returns false.
        if (state < PartBodyStat.Unfunctional)
        {
            state = PartBodyStat.Unfunctional;
            // Range with int arguments excludes the upper bound, so each line is a 50% chance of
            // adding a full 1, which can push ache above 1 until ApplyReduceAche clamps it.
            if (UnityEngine.Random.Range(0, 2) == 1) longAcheTarget++;
            if (UnityEngine.Random.Range(0, 2) == 1) rapidAche++;
            return true;
        }
        else
        {
            return false;
        }
    }
    public virtual bool BecomeUnrecoverble()
    {
        if (state < PartBodyStat.Unrecoverable)
        {
            state = PartBodyStat.Unrecoverable;
            if (UnityEngine.Random.Range(0, 2) == 1) longAcheTarget++;
            if (UnityEngine.Random.Range(0, 2) == 1) rapidAche++;
            return true;
        }
        else
        {
            return false;
        }
    }

    public virtual bool BecomeBroken()
    {
        if (state < PartBodyStat.Broken)
        {
            state = PartBodyStat.Broken;
            if (UnityEngine.Random.Range(0, 2) == 1) longAcheTarget++;
            if (UnityEngine.Random.Range(0, 2) == 1) rapidAche++;
            // A newly broken part starts bleeding at its maximum rate.
            nowBleeding = maxBleeding;
            return true;
        }
        else
        {
            return false;
        }
    }

    public virtual bool IsBroken()
    {
        if (state >= PartBodyStat.Broken)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public virtual void SetDamage(float d)
    {
        // Health is not clamped and can go below zero.
        health -= d;
        
        // Example: d = 20, healthMax = 100, both rates 1: longAcheTarget rises 0.2, and rapidAche
        // rises 0.2 on the real difficulty or 0.1 otherwise.
        if (GameManager.IsDifficultyReal()) {
            longAcheTarget += (d / healthMax) * this.longAcheRate;
            rapidAche += (d / healthMax) * this.rapidAcheRate;
        }
        else {
            longAcheTarget += (d / healthMax) * this.longAcheRate;
            rapidAche += (d / healthMax) * this.rapidAcheRate * 0.50f;
        }



    }

    public virtual PartDamage SetDamage(PartDamage d)
    {
        health -= d.Damage;

        if (GameManager.IsDifficultyReal()) {
            longAcheTarget += (d.Damage / healthMax) * this.longAcheRate;
            rapidAche += (d.Damage / healthMax) * this.rapidAcheRate;
        }
        else {
            longAcheTarget += (d.Damage / healthMax) * this.longAcheRate;
            rapidAche += (d.Damage / healthMax) * this.rapidAcheRate * 0.50f;
        }

        // InverseLerp clamps the damage fraction to 0..1; damage 50 of 100 with a range of
        // 0.2..0.4 adds 0.1..0.2, and damage above healthMax counts as the full range.
        nowBleeding += UnityEngine.Random.Range(timeBloodLossMin, timeBloodLossMax) * Mathf.InverseLerp(0f, healthMax, d.Damage);
        // Weakens the hit for whatever it reaches next: with penalty 0.1, 20 damage leaves 18 and
        // penetration drops by 0.1.
        d.Penetrate -= penetratePenalty;
        d.Damage -= d.Damage * penetratePenalty;
        return d;
    }

    public virtual bool IsHeavyAche()
    {
        // Ache counts as heavy when either the current long ache or its target reaches 0.5.
        if (longAche < 0.5f && longAcheTarget < 0.5f)return false; else return true;
    }

    /// <summary>
    /// Only runtime values are restored; maxima, bleed limits and penalties keep their configured
    /// values.
    /// </summary>
    public virtual void LoadDat(PartHelthSave d)
    {
        health = d.health;
        nowBleeding = d.nowBleeding;
        rapidAche = d.rapidAche;
        longAche = d.longAche;
        state = d.state;
        longAcheTarget = d.longAcheTarget;
        rapidAcheRate = d.rapidAcheRate;
        longAcheRate = d.longAcheRate;
    }
}

/// <summary>
/// Adds physical behaviour: breaking releases the part from its joint, and destroying it hides its
/// colliders.
/// </summary>
[Serializable]
public class PartHelthData : PartHelth
{

    public Collider[] cols;
    public Joint joint;

    public float BreakDamage = -100;
    public float BrainHitRarity;
    public float BrainDirectHitRarity;

    public float ChestHitRarity;
    public float ChestDirectHitRarity;

    public float HeartHitRarity;
    public float HeartDirectHitRarity;

    public float StomachHitRarity;
    public float StomachDirectHitRarity;

    public float UterusHitRarity;
    public float UterusDirectHitRarity;

    public float ArteryHitRarity;
    public float ArteryDirectHitRarity;

    public bool BreakBrainBroken;
    public bool BreakChestBroken;
    public bool BreakHeartBroken;
    public bool BreakStomachBroken;
    public bool BreakUterusBroken;

    public float BoneHitRarity;
    public float BoneStrength;
    public float damageWhenMissBone = 0.1f;

    /// <summary>
    /// When a joint is assigned, its transform is unparented, the joint is destroyed, and the
    /// colliders' rigidbodies are released to physics before the state changes.
    /// </summary>
    public override bool BecomeBroken()
    {
        if (state < PartBodyStat.Broken)
        {
            if (joint)
            {
                joint.transform.parent = null;
                UnityEngine.Object.Destroy(joint);
                BecomeFree();
            }
            state = PartBodyStat.Broken;

            if (UnityEngine.Random.Range(0, 2) == 1) longAcheTarget++;
            if (UnityEngine.Random.Range(0, 2) == 1) rapidAche++;
            nowBleeding = maxBleeding;
            return true;
        }
        else
        {
            return false;
        }
    }

    public virtual void BecomeFree()
    {
        foreach (var c1 in cols)
        {
            // Colliders without an attached rigidbody are skipped.
            if (c1.attachedRigidbody) c1.attachedRigidbody.isKinematic = false;
        }
    }

    /// <summary>
    /// Ache and bleeding are added only if the part was not already broken, so a broken part is not
    /// penalised twice; the joint is left untouched.
    /// </summary>
    public virtual bool BecomeDestroyed()
    {
        if (state < PartBodyStat.Destroyed)
        {
            HidePart();

            if (state < PartBodyStat.Broken)
            {
                if (UnityEngine.Random.Range(0, 2) == 1) longAcheTarget++;
                if (UnityEngine.Random.Range(0, 2) == 1) rapidAche++;
                nowBleeding = maxBleeding;
            }


            state = PartBodyStat.Destroyed;
            return true;
        }
        else
        {
            return false;
        }
    }

    public virtual void HidePart()
    {
        foreach (var c1 in cols)
        {
            // Deactivates each collider's whole GameObject, not just the collider.
            c1.gameObject.SetActive(false);
        }
    }

    
    public override void LoadDat(PartHelthSave d)
    {
        health = d.health;
        nowBleeding = d.nowBleeding;
        rapidAche = d.rapidAche;
        longAche = d.longAche;
        state = d.state;
        longAcheTarget = d.longAcheTarget;
        rapidAcheRate = d.rapidAcheRate;
        longAcheRate = d.longAcheRate;

        // A part saved as broken or worse is reloaded as Destroyed and hidden. No ache or bleeding
        // is added, since those values come from the save.
        if (state >= PartBodyStat.Broken)
        {
            HidePart();
            state = PartBodyStat.Destroyed;
        }
    }
}
