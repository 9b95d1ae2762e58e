/*
 * Health model of a body made of seven parts and three organs, with the upper and lower trunk as
 * parents of the head and limbs. SetDamage applies a hit to one part, then rolls random chances
 * for bone, artery and organ hits using that part's own odds, and records what was struck in
 * innerHits. The aggregate queries sum bleeding and ache across parts, with aches clamped to 0..1,
 * and LoadDat restores every part from save data.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * 体全体の体力: 体の7部位と内臓 (AIは脳・胸・心臓)
 * 上半身に頭と両腕、下半身に両脚がつながる
 */
[System.Serializable]
public class AIEntireHealthData
{
	public PartHelthData Head = new PartHelthData();
	public PartHelthData BodyUp = new PartHelthData();
	public PartHelthData BodyDown = new PartHelthData();
	public PartHelthData ArmLeft = new PartHelthData();
	public PartHelthData ArmRight = new PartHelthData();
	public PartHelthData LegLeft = new PartHelthData();
	public PartHelthData LegRight = new PartHelthData();

	public PartHelth Brain = new PartHelth();
	public PartHelth Chest = new PartHelth();
	public PartHelth Heart = new PartHelth();

	// 最後の被弾で傷ついた内臓など
	public InnerHits innerHits;

	public virtual PartHelthData[] GetBodyParts()
	{
		// Trunk first, then head, arms and legs; GetAllParts follows this order and appends the
		// organs.
		return new PartHelthData[] { BodyUp, BodyDown, Head, ArmLeft, ArmRight, LegLeft, LegRight };
	}

	public virtual PartHelth[] GetOrgans()
	{
		return new PartHelth[] { Brain, Chest, Heart };
	}

	public virtual IEnumerable<PartHelth> GetAllParts()
	{
		foreach (PartHelth p in GetBodyParts()) yield return p;
		foreach (PartHelth p in GetOrgans()) yield return p;
	}

	public virtual PartHelthData GetParent(PartHelthData part)
	{
		if (part == Head || part == ArmLeft || part == ArmRight) return BodyUp;
		if (part == LegLeft || part == LegRight) return BodyDown;
		return null;
	}

	// まだ体についている部位 (ちぎれた部位の先は含まない。ちぎれた部位は傷口として含む)
	public virtual IEnumerable<PartHelthData> GetBodyPartsInherit()
	{
		foreach (PartHelthData p in GetBodyParts())
		{
			PartHelthData parent = GetParent(p);
			// Trunk parts are always kept; a broken upper trunk drops the head and both arms but
			// still yields itself.
			if (parent == null || !parent.IsBroken()) yield return p;
		}
	}

	// 部位が傷つき、残った貫通力で骨、動脈、内臓に当たる
	public virtual void SetDamage(PartHelthData part, PartDamage d)
	{
		// Reset on every hit, so it describes only the latest one.
		innerHits = InnerHits.None;
		part.damaging = true;
		part.SetDamage(d);
		// A bone hit takes BoneStrength off the remaining penetration, which decides the through
		// flag below.
		if (Random.value < part.BoneHitRarity)
			d.Penetrate -= part.BoneStrength;
		// Positive penetration left after the bone roll means the shot went through, which selects
		// the through odds rather than the direct ones for the artery and organ rolls.
		bool through = d.Penetrate > 0;
		if (Random.value < (through ? part.ArteryHitRarity : part.ArteryDirectHitRarity))
		{
			innerHits |= InnerHits.Artery;
			// The artery hit adds a random sudden blood loss, between the part's minimum and
			// maximum, to that part's bleeding.
			part.nowBleeding += Random.Range(part.suddenBloodLossMin, part.suddenBloodLossMax);
		}
		HitOrgans(part, d, through);
	}

	public virtual void HitOrgans(PartHelthData part, PartDamage d, bool through)
	{
		HitOrgan(Brain, through ? part.BrainHitRarity : part.BrainDirectHitRarity, InnerHits.Brain, d);
		HitOrgan(Chest, through ? part.ChestHitRarity : part.ChestDirectHitRarity, InnerHits.Chest, d);
		HitOrgan(Heart, through ? part.HeartHitRarity : part.HeartDirectHitRarity, InnerHits.Heart, d);
	}

	public virtual void HitOrgan(PartHelth organ, float rarity, InnerHits hit, PartDamage d)
	{
		// Damage of zero or less never reaches an organ. Each organ rolls on its own, so one hit
		// can strike several.
		if (d.Damage > 0 && Random.value < rarity)
		{
			innerHits |= hit;
			organ.damaging = true;
			organ.SetDamage(d);
		}
	}

	public virtual void ApplyReduceAche(float t)
	{
		foreach (PartHelth p in GetAllParts()) p.ApplyReduceAche(t);
	}

	public virtual void UpdateBleedingAll(float bloodGain, float bloodQuality)
	{
		foreach (PartHelth p in GetAllParts()) p.UpdateBleeding(bloodGain, bloodQuality);
	}

	public virtual float GetAllBleeding()
	{
		// Counts only parts still attached, plus the organs, so limbs beyond a broken parent stop
		// adding to the blood loss.
		float a = 0;
		foreach (PartHelth p in GetBodyPartsInherit()) a += p.nowBleeding;
		foreach (PartHelth p in GetOrgans()) a += p.nowBleeding;
		return a;
	}

	public virtual float GetRapidAche()
	{
		float a = 0;
		foreach (PartHelth p in GetAllParts()) a += p.rapidAche;
		// Aches add up and the total is capped at 1; for example, 0.6 and 0.7 give 1.
		return Mathf.Clamp01(a);
	}

	public virtual float GetLongAche()
	{
		float a = 0;
		foreach (PartHelth p in GetAllParts()) a += p.longAche;
		return Mathf.Clamp01(a);
	}

	public virtual float GetLongAcheTarget()
	{
		float a = 0;
		foreach (PartHelth p in GetAllParts()) a += p.longAcheTarget;
		return Mathf.Clamp01(a);
	}

	public virtual bool HasHPZero()
	{
		// True as soon as any part or organ is at or below zero health.
		foreach (PartHelth p in GetAllParts())
			if (p.health <= 0) return true;
		return false;
	}

	public virtual void LoadDat(AIEntireHealthSaveData d)
	{
		Head.LoadDat(d.Head);
		BodyUp.LoadDat(d.BodyUp);
		BodyDown.LoadDat(d.BodyDown);
		ArmLeft.LoadDat(d.ArmLeft);
		ArmRight.LoadDat(d.ArmRight);
		LegLeft.LoadDat(d.LegLeft);
		LegRight.LoadDat(d.LegRight);
		Brain.LoadDat(d.Brain);
		Chest.LoadDat(d.Chest);
		Heart.LoadDat(d.Heart);
	}
}
