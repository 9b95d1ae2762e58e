/*
 * Wraps a melee blow as DamageData with the given damage and origin, typed Melee.
 */
using UnityEngine;

/**
 * 頭への殴打 (AliceHealthManager.MeleeDamageApply)
 */
[System.Serializable]
public class MeleeDamage : DamageData
{
	public MeleeDamage(float damage, Vector3 from) : base(damage, 0, from, DamageType.Melee, null)
	{
	}
}
