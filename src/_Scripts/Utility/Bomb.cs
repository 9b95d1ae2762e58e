/*
 * An explosion that runs once, as the Start coroutine. In the first frame it shakes the main
 * camera by nearness and gathers colliders in the hit or sound layers within explosionRadius. Each
 * hit-layer collider with no barrier between it and the bomb gets Blast damage through its
 * BulletDamage, scaled by the damageEffectivity curve. Every gathered collider's root hears the
 * blast. One frame later, unblocked rigidbodies get an explosion force and a directional push. The
 * object is then destroyed after four seconds.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Bomb:MonoBehaviour
{
    public float explosionRadius = 5.0F;
    public float power = 10.0F;
    public float damagePower = 10;
    public float damagePenetrate = 0.8f;
    public float buzzingMaxLevel = 1.0f;
    public float buzzingdistanceRate = 0.8f;
    public LayerMask hitLayer;
    public LayerMask soundLayer;
    public LayerMask barreaLayer;
    public AnimationCurve damageEffectivity = new AnimationCurve(new[]{new Keyframe(0, 1), new Keyframe(1, 0)});
    public bool debugNoPower;
    public float shakeMaxDistance = 100f;


    public Vector3 explosionPos;
    public Vector3 explodeDirectionOffSet;
    private BulletDamage bulletHitter;


    public virtual IEnumerator Start()
    {
        // Only in debug builds with debugNoPower set; forces still apply because they use power,
        // not damagePower.
        if (Debug.isDebugBuild && debugNoPower)
            damagePower = 0;

        explosionPos = transform.position;
        // Shake strength is 1 − d/shakeMaxDistance. Example: 25 of 100 gives 0.75, and at 100 or
        // more nothing is sent.
        if (Vector3.Distance(Camera.main.transform.position, explosionPos) < shakeMaxDistance)
            Camera.main.SendMessage("StartShake", 1 - Vector3.Distance(Camera.main.transform.position, explosionPos)/shakeMaxDistance);

        Collider[] colliders = Physics.OverlapSphere(explosionPos,
                                                     explosionRadius, hitLayer.value | soundLayer.value);
// ダメージ関連は現在の位置のみ。
        RaycastHit CastHit = new RaycastHit();
        foreach (Collider col in colliders)
        {
            // Measured to the nearest point of the bounds, so a large object near the edge counts
            // as close, and the distance is 0 when the centre is inside its bounds.
            float curDis = Vector3.Distance(col.ClosestPointOnBounds(explosionPos), explosionPos);
            if (((1 << col.gameObject.layer) & hitLayer.value) != 0)
            {
                // A barrier-layer hit between the collider and the bomb blocks damage.
                if (!Physics.Linecast(col.transform.position, transform.position, out CastHit, barreaLayer.value))
                {
                    bulletHitter = (BulletDamage) col.collider.gameObject.GetComponent(typeof (BulletDamage));

                    if (bulletHitter)
                        bulletHitter.HitBullet(
                            new DamageData(
                                damageEffectivity.Evaluate(curDis/explosionRadius)*damagePower,
                                damagePenetrate,
                                    explosionPos, DamageType.Blast , null));
                }
            }
            // Sent to hit- and sound-layer colliders alike. The value is 0 at the centre and 1 at
            // the radius.
            col.transform.root.gameObject.BroadcastMessage("HearBlastSound",
                                                           Mathf.InverseLerp(0, explosionRadius, curDis),
                                                           SendMessageOptions.DontRequireReceiver);
        }
        // Waiting a frame lets damage handlers run before forces are applied.
        yield return null;

        foreach (Collider col in colliders)
        {
            // Colliders destroyed during that frame compare as false and are skipped.
            if (!col)
            {
                continue;
            }
            if (((1 << col.gameObject.layer) & hitLayer.value) != 0)
            {
                if (col.attachedRigidbody &&
                    !Physics.Linecast(col.transform.position, transform.position, out CastHit, barreaLayer))
                {
                    col.attachedRigidbody.AddExplosionForce(power, explosionPos, explosionRadius);
                    // The offset push is full at the centre and fades linearly to zero at the
                    // radius.
                    col.attachedRigidbody.AddForce(Vector3.Lerp(explodeDirectionOffSet, Vector3.zero,
                                                                Vector3.Distance(col.ClosestPointOnBounds(explosionPos),
                                                                                 explosionPos)/explosionRadius));
                    Debug.DrawLine(transform.position, col.transform.position, Color.red, 2);
                }
            }
        }

        Destroy(gameObject, 4f);
    }


    public virtual void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(transform.position, explosionRadius);
    }


    public virtual void Main()
    {
    }
}
