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

    public DamageData(float a, float b, Vector3 c, DamageType d, FPSRoleManager s)
    {
        Damage = a;
        Penetrate = b;
        fromPosition = c;
        type = d;
        shooter = s;
    }

    public DamageData(float a, float b, Vector3 c, DamageType d, bool e, FPSRoleManager s)
    {
        Damage = a;
        Penetrate = b;
        fromPosition = c;
        type = d;
        IgnoreDouble = e;
        shooter = s;
    }
}


[System.Serializable]
public class SuppressData
{
    public Ray ray;
    public float power;
    public RaycastHit hit;
    public FPSRoleManager shooter;

    public SuppressData(Ray _ray, float _power, RaycastHit _hit, FPSRoleManager sh)
    {
        ray = _ray;
        power = _power;
        hit = _hit;
        shooter = sh;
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

    public BulletData(Vector3 p, Vector3 f, float spd, float rng, float po, float penet, int cnt, FPSRoleManager sh)
    {
        pos = p;
        fwd = f;
        range = rng;
        hitPower = po;
        hitPenetrate = penet;
        ricochet = cnt;
        shooter = sh;
    }

    public virtual Ray GetRay()
    {
        return new Ray(pos, fwd);
    }

    public virtual DamageData GetDamageData(float firstSpeed)
    {
        return new DamageData(hitPower*Mathf.InverseLerp(firstSpeed*0.5f,firstSpeed, fwd.magnitude),
                              hitPenetrate,
                              pos,
                              DamageType.Bullet,
                              shooter);
    }
}
