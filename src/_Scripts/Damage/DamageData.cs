/*
 * Serializable data carriers for the damage system. DamageData holds an amount, a penetration
 * value, the point the damage came from, its type, a double-hit flag and the attacker.
 * SuppressData bundles a ray, a power, a hit and a shooter. BulletData stores a bullet's position,
 * velocity, range, power, penetration and ricochet count. It can build its ray and a Bullet-type
 * DamageData whose amount falls off with lost speed.
 */
using UnityEngine;

[System.Serializable]
public class DamageData
{
    public float Damage;
    public float Penetrate;
    public Vector3 fromPosition;
    public DamageType type;
    public bool IgnoreDouble;
    public FPSRoleManager shooter;

    /// <summary>
    /// This overload leaves IgnoreDouble at its default of false.
    /// </summary>
    public DamageData(float damage, float penetrate, Vector3 from, DamageType damageType, FPSRoleManager attacker)
    {
        Damage = damage;
        Penetrate = penetrate;
        fromPosition = from;
        type = damageType;
        shooter = attacker;
    }

    public DamageData(float damage, float penetrate, Vector3 from, DamageType damageType, bool ignoreDouble, FPSRoleManager attacker)
    {
        Damage = damage;
        Penetrate = penetrate;
        fromPosition = from;
        type = damageType;
        IgnoreDouble = ignoreDouble;
        shooter = attacker;
    }
}


[System.Serializable]
public class SuppressData
{
    public Ray ray;
    public float power;
    public RaycastHit hit;
    public FPSRoleManager shooter;

    public SuppressData(Ray _ray, float _power, RaycastHit _hit, FPSRoleManager _shooter)
    {
        ray = _ray;
        power = _power;
        hit = _hit;
        shooter = _shooter;
    }
}


[System.Serializable]
public class BulletData
{
    public Vector3 pos;
    public Vector3 fwd;
    public float range;
    public float hitPower;
    public float hitPenetrate;
    public int ricochet;
    public FPSRoleManager shooter;

    /// <summary>
    /// The speed argument is not stored. fwd keeps the velocity vector itself, so its magnitude is
    /// the bullet's current speed.
    /// </summary>
    public BulletData(Vector3 position, Vector3 velocity, float speed, float bulletRange, float power, float penetrate, int ricochetCount, FPSRoleManager attacker)
    {
        pos = position;
        // fwd is not normalized, so GetRay passes the velocity as the ray direction.
        fwd = velocity;
        range = bulletRange;
        hitPower = power;
        hitPenetrate = penetrate;
        ricochet = ricochetCount;
        shooter = attacker;
    }

    public virtual Ray GetRay()
    {
        return new Ray(pos, fwd);
    }

    /// <summary>
    /// Power scales with where the current speed sits between half and all of firstSpeed.
    /// InverseLerp clamps to 0..1. Example: firstSpeed 800 and speed 600 give (600-400)/400 = 0.5,
    /// so half of hitPower. A speed of 400 or less gives 0, and 800 or more gives full power.
    /// </summary>
    public virtual DamageData GetDamageData(float firstSpeed)
    {
        return new DamageData(hitPower*Mathf.InverseLerp(firstSpeed*0.5f,firstSpeed, fwd.magnitude),
                              hitPenetrate,
                              pos,
                              DamageType.Bullet,
                              shooter);
    }
}
