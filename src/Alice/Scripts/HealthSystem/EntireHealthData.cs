/*
 * Adds a stomach and a uterus to the AI body's health and supplies the player's rules for damage
 * and lost limbs. Hits roll the two extra organs after the base organs, and LoadDat restores them
 * only from the player's save type. The part helpers act on GetPartAndChildren, which gives a part
 * plus the body parts whose GetParent is that part.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * プレイヤーの体全体の体力: AIの部位と内臓に胃と子宮が加わる
 */
[System.Serializable]
public class EntireHealthData : AIEntireHealthData
{
	public PartHelth Stomach = new PartHelth();
	public PartHelth Uterus = new PartHelth();

	public override PartHelth[] GetOrgans()
	{
		return new PartHelth[] { Brain, Chest, Heart, Stomach, Uterus };
	}

	public override void HitOrgans(PartHelthData part, PartDamage d, bool through)
	{
		base.HitOrgans(part, d, through);
		// through picks HitRarity, the pass-through chance, over DirectHitRarity for each extra
		// organ.
		HitOrgan(Stomach, through ? part.StomachHitRarity : part.StomachDirectHitRarity, InnerHits.Stomach, d);
		HitOrgan(Uterus, through ? part.UterusHitRarity : part.UterusDirectHitRarity, InnerHits.Uterus, d);
	}

	// 落下など: 貫通も出血も内臓への被害もなく、部位だけが傷む
	public virtual void SetDamageNoPenalty(PartHelthData part, PartDamage d)
	{
		innerHits = InnerHits.None;
		part.damaging = true;
		part.SetDamage(d.Damage);
	}

	public virtual void ResetDamaging()
	{
		foreach (PartHelth p in GetAllParts()) p.damaging = false;
	}

	// 部位とその先の部位 (上半身なら頭と両腕、下半身なら両脚)
	public virtual IEnumerable<PartHelthData> GetPartAndChildren(PartHelthData part)
	{
		yield return part;
		foreach (PartHelthData p in GetBodyParts())
			if (GetParent(p) == part) yield return p;
	}

	public virtual void UnfunctionalChildren(PartHelthData part)
	{
		foreach (PartHelthData p in GetPartAndChildren(part)) p.BecomeUnfunctional();
	}

	public virtual void UnrecoverableChildren(PartHelthData part)
	{
		foreach (PartHelthData p in GetPartAndChildren(part)) p.BecomeUnrecoverble();
	}

	// 部位がちぎれる: その先の部位も一緒に失われ、その中の内臓 (Break*Broken) は壊れる。新たにちぎれたらtrue
	public virtual bool BreakChildren(PartHelthData part)
	{
		// A part that is already broken returns false and breaks nothing more. Otherwise the part
		// and its children are set Broken, and each one's organ flags are applied.
		if (!part.BecomeBroken())
			return false;
		foreach (PartHelthData p in GetPartAndChildren(part))
		{
			if (!p.IsBroken())
				p.state = PartBodyStat.Broken;
			BreakOrgan(Brain, p.BreakBrainBroken);
			BreakOrgan(Chest, p.BreakChestBroken);
			BreakOrgan(Heart, p.BreakHeartBroken);
			BreakOrgan(Stomach, p.BreakStomachBroken);
			BreakOrgan(Uterus, p.BreakUterusBroken);
		}
		return true;
	}

	public virtual void BreakOrgan(PartHelth organ, bool broken)
	{
		// Health is clamped only on a new break: 35 becomes 0, while −5 stays −5.
		if (broken && organ.BecomeBroken())
			organ.health = Mathf.Min(organ.health, 0);
	}

	public override void LoadDat(AIEntireHealthSaveData d)
	{
		base.LoadDat(d);
		EntireHealthSaveData e = d as EntireHealthSaveData;
		if (e != null)
		{
			Stomach.LoadDat(e.Stomach);
			Uterus.LoadDat(e.Uterus);
		}
	}
}
