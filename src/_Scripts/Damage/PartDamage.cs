/*
 * A DamageData aimed at one body part. Each constructor passes the shared values to the base and
 * stores Target. The shortest form defaults to melee with ignoreDouble false, and the six-argument
 * form passes a null attacker.
 */
using UnityEngine;

[System.Serializable]
public class PartDamage : DamageData
{
    public DamageParts Target;

    public PartDamage(DamageParts target, float damage, float penetrate, Vector3 from)
        : this(target, damage, penetrate, from, DamageType.Melee, false)
    {
    }

    public PartDamage(DamageParts target, float damage, float penetrate, Vector3 from, DamageType damageType, bool ignoreDouble)
        : base(damage, penetrate, from, damageType, ignoreDouble, null)
    {
        Target = target;
    }

    public PartDamage(DamageParts target, float damage, float penetrate, Vector3 from, DamageType damageType, bool ignoreDouble, FPSRoleManager attacker)
        : base(damage, penetrate, from, damageType, ignoreDouble, attacker)
    {
        Target = target;
    }
}
