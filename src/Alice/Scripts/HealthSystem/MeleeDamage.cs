using UnityEngine;

/**
 * 頭への殴打 (AliceHealthManager.MeleeDamageApply)
 */
[System.Serializable]
public class MeleeDamage
{
	public float Damage;
	public Vector3 fromPosition;

	public MeleeDamage(float damage, Vector3 from)
	{
		Damage = damage;
		fromPosition = from;
	}
}
