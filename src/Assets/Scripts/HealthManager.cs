using UnityEngine;

[System.Serializable]
public class HealthManager : MonoBehaviour
{
	public bool isDead;
	public FPSRoleManager lastAttacker;

	public virtual void ApplyPartDamage(PartDamage a)
	{
		lastAttacker = a.shooter;
	}

	public virtual float HowLooksDead()
	{
		return isDead ? 0f : 1f;
	}
}
