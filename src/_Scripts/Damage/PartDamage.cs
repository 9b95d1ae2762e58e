using UnityEngine;

[System.Serializable]
public class PartDamage : DamageData
{
    public DamageParts Target;

    public PartDamage(DamageParts t, float a, float b, Vector3 c)
        : this(t, a, b, c, DamageType.Melee, false)
    {
    }

    public PartDamage(DamageParts t, float a, float b, Vector3 c, DamageType d, bool e)
        : base(a, b, c, d, e, null)
    {
        Target = t;
    }

    public PartDamage(DamageParts t, float a, float b, Vector3 c, DamageType d, bool e, FPSRoleManager s)
        : base(a, b, c, d, e, s)
    {
        Target = t;
    }
}
