/*
 * Turns physical impacts on this body part into melee damage. On a collision it first pushes every
 * contacted rigidbody away from the contact point and averages the contact normals. Damage is
 * computed only when this rigidbody is non-kinematic and the other collider has no rigidbody, such
 * as static scenery. The impact value grows with the square of relative speed, with mass, and with
 * how head-on the hit is. Above 10 it is scaled by damageRate and sent to the health manager.
 */
using UnityEngine;

[System.Serializable]
public class AdvancedBulletDamage: BulletDamage
{
    public virtual void OnJointBreak()
    {
        var dat = new PartDamage(thisPart, 0, 0, Vector3.zero, DamageType.Melee, false);
    }

    public virtual void OnCollisionEnter(Collision collision)
    {
        float dmg = 0;
        PartDamage dat = null;
        Vector3 avrNormal = Vector3.zero;
        foreach (ContactPoint contact in collision.contacts)
        {
            avrNormal += contact.normal;
            // Explosion force is half the relative speed, with a radius of twice that speed, so
            // faster impacts push harder and reach further.
            if (contact.otherCollider.attachedRigidbody) contact.otherCollider.attachedRigidbody.AddExplosionForce(collision.relativeVelocity.magnitude/2,
                                                                      contact.point,
                                                                      collision.relativeVelocity.magnitude*2);
        }
        avrNormal /= collision.contacts.Length;
        if (!rigidbody.isKinematic&&!collision.rigidbody)
        {
            // Dot is 1 when the average normal lines up with the relative velocity and falls
            // toward 0 for grazing hits. A negative dot gives negative damage, which never passes
            // the threshold.
            float dot = Vector3.Dot(avrNormal, collision.relativeVelocity.normalized);

            // Example: speed 10, mass 1, dot 1 gives 100·1·1/6 ≈ 16.7, which is applied. Speed 6
            // gives 6, which is ignored.
            dmg = collision.relativeVelocity.magnitude*
                  collision.relativeVelocity.magnitude*
                  rigidbody.mass*dot/6;
            if (dmg > 10)
            {
                dat = new PartDamage(thisPart, dmg*damageRate,0, collision.relativeVelocity, DamageType.Melee, false);

                healthManager.ApplyPartDamage(dat);
                print(dmg + " " + (collision.relativeVelocity.magnitude) + " " + dot + Time.time);
                Debug.DrawRay(collision.contacts[0].point, avrNormal*10, Color.white, 3);
                Debug.DrawRay(collision.contacts[0].point, collision.relativeVelocity, Color.red, 3);
            }
        }
    }
}
