/*
 * Simulates one fired projectile frame by frame. BulletStart picks a possibly randomized muzzle
 * speed, packs the current stats into a BulletData and runs CheckRay as a coroutine. Each frame
 * CheckRay advances the shot through BalliticCalc. On a hit it places a decal, plays a
 * material-specific effect, starts BulletDamager to damage and push the target and suppresses
 * nearby roles, then either ricochets with reduced range and power or stops. IsShouldProcess gates
 * damage and suppression by side, and the stat setters must run before BulletStart because their
 * values are copied into BulletData at launch.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class Bullet : MonoBehaviour
    {
        /// <summary>
        /// Marks shots from this component as the player's; ShouldCreateBulletHole checks this flag
        /// in its Low and default decal modes.
        /// </summary>
        public virtual void SetIsPlayer()
        {
            isPlayerBullet = true;
        }

        public virtual void DeleteIsPlayer()
        {
            isPlayerBullet = false;
        }

        /// <summary>
        /// Caches the scene's EffectManager; CreateEffects uses it for every hit effect.
        /// </summary>
        public virtual void Start()
        {
            effectManager = (EffectManager)UnityEngine.Object.FindObjectOfType(typeof(EffectManager));
        }

        /// <summary>
        /// Multiplies rather than sets, so repeated calls compound: a rate of 1.5 applied twice
        /// turns a hitPower of 10 into 22.5. Like the other setters, it only affects shots launched
        /// after the call.
        /// </summary>
        public virtual void SetBulletPower(float rate)
        {
            hitPower = hitPower * rate;
        }

        public virtual void SetBulletPenetrate(float rate)
        {
            hitPenetrate = hitPenetrate * rate;
        }

        public virtual void SetBulletSuppressRadius(float rate)
        {
            SuppressRadius = SuppressRadius * rate;
        }

        public virtual void SetBulletSuppressPower(float rate)
        {
            SuppressPower = SuppressPower * rate;
        }

        public virtual void SetFieldManager(FieldManager newFieldManager)
        {
            fieldManager = newFieldManager;
        }

        /// <summary>
        /// Averaging two uniform draws keeps the speed inside bulletFirstSpeed ±
        /// bulletFisrtSpeedRandom while favoring the middle: with 300 and 20 the speed falls in
        /// 280–320, most often near 300. A zero or negative spread uses the base speed exactly, and
        /// the direction is normalized so only the speed sets the velocity's length.
        /// </summary>
        public virtual void BulletStart(Vector3 dir)
        {
            if (bulletFisrtSpeedRandom > 0)
            {
                currentBulletSpeed = bulletFirstSpeed + (UnityEngine.Random.Range(-bulletFisrtSpeedRandom, bulletFisrtSpeedRandom) + UnityEngine.Random.Range(-bulletFisrtSpeedRandom, bulletFisrtSpeedRandom)) / 2;
            }
            else
            {
                currentBulletSpeed = bulletFirstSpeed;
            }
            StartCoroutine(CheckRay(new BulletData(transform.position, dir.normalized * currentBulletSpeed, currentBulletSpeed, bulletRange, hitPower, hitPenetrate, 0, bulletShooter)));
        }

        /// <summary>
        /// Same launch as the Vector3 overload, but it starts from the ray's origin instead of this
        /// object's position and scales the ray's direction without normalizing it first.
        /// </summary>
        public virtual void BulletStart(Ray ray)
        {
            if (bulletFisrtSpeedRandom > 0)
            {
                currentBulletSpeed = bulletFirstSpeed + (UnityEngine.Random.Range(-bulletFisrtSpeedRandom, bulletFisrtSpeedRandom) + UnityEngine.Random.Range(-bulletFisrtSpeedRandom, bulletFisrtSpeedRandom)) / 2;
            }
            else
            {
                currentBulletSpeed = bulletFirstSpeed;
            }
            StartCoroutine(CheckRay(new BulletData(ray.origin, ray.direction * currentBulletSpeed, currentBulletSpeed, bulletRange, hitPower, hitPenetrate, 0, bulletShooter)));
        }

        /// <summary>
        /// Runs one step per frame until the shot has travelled its range from its latest origin,
        /// has ricocheted BouceMax times, or its remaining range is zero or below; a hit without a
        /// ricochet ends it early. Scratch values such as hit, targetFPSRoler and Suppress live in
        /// instance fields shared with any other CheckRay running on this component.
        /// </summary>
        public virtual IEnumerator CheckRay(BulletData bulletData)
        {
            Vector3 originPosition;
            originPosition = bulletData.pos;
            while (Vector3.Distance(originPosition, bulletData.pos) < bulletData.range && (bulletData.ricochet < BouceMax) && bulletData.range > 0)
            {
                // BulletCast moves the shot through one frame of travel with drag and reports
                // through its static last* members, so those are read right after this call.
                if (BalliticCalc.BulletCast(bulletData.pos, bulletData.fwd, bulletDrag, wallCollider, Time.deltaTime))
                {
                    hit = BalliticCalc.lastHit;
                    bulletData.fwd = BalliticCalc.lastVelocity;
                    Debug.DrawLine(bulletData.pos, hit.point, Color.yellow, 0.3f);
                    CreateDecal(bulletData.GetRay(), hit, DecalTypes.Bullet, 15);
                    // Entry 0 is the default effect, used when the collider has no physic material
                    // or no later entry matches; when several entries match, the last one wins.
                    int HitEffectNum = 0;
                    if (hit.collider.sharedMaterial)
                    {
                        for (int i = 1; i < HitEffects.Length; i++)
                        {
                            if (HitEffects[i].PhysMat == hit.collider.sharedMaterial)
                            {
                                HitEffectNum = i;
                            }
                        }
                    }
                    // The role is looked up on the hit object's root, so a hit on any child
                    // collider resolves to the owning character.
                    targetFPSRoler = (FPSRoleManager)hit.transform.root.GetComponent(typeof(FPSRoleManager));
                    // DebugNoPower skips effects and damage, but the shot still suppresses,
                    // ricochets and leaves a decal.
                    if (!DebugNoPower && IsShouldProcess(bulletShooter, targetFPSRoler))
                    {
                        HitEffectCreator HitObject = new HitEffectCreator(hit.transform.gameObject, bulletData.GetRay(), hit.point);
                        if (!String.IsNullOrEmpty(HitEffects[HitEffectNum].EffectName))
                        {
                            HitObject.EffectName = HitEffects[HitEffectNum].EffectName;
                        }
                        if (HitEffects[HitEffectNum].HitSound)
                        {
                            HitObject.AddSound(HitEffects[HitEffectNum].HitSound);
                        }
                        HitObjects = new HitEffectCreator[] { HitObject };
                        CreateEffects(HitObjects);
                        // Runs as its own coroutine so the physics push can wait for a fixed step
                        // without pausing this loop.
                        StartCoroutine(BulletDamager(hit, bulletData));
                    }
                    // Sphere-casts along the segment just travelled; the root that was hit
                    // directly is skipped so the target is damaged but not also suppressed.
                    Suppress = BalliticCalc.BallisticSphereCastAll(BalliticCalc.lastLine, SuppressRadius, SuppressCollider);
                    if (Suppress != null)
                    {
                        for (int j = 0; j < Suppress.Length; j++)
                        {
                            if (Suppress[j].transform.root == hit.transform.root)
                            {
                                continue;
                            }
                            targetFPSRoler = (FPSRoleManager)Suppress[j].transform.root.GetComponent(typeof(FPSRoleManager));
                            if (IsShouldProcess(bulletShooter, targetFPSRoler))
                            {
                                // DontRequireReceiver lets objects without a SuppressNow handler
                                // be caught in the cast without an error.
                                Suppress[j].transform.root.BroadcastMessage("SuppressNow", new SuppressData(bulletData.GetRay(), SuppressPower, Suppress[j], bulletShooter), SendMessageOptions.DontRequireReceiver);
                            }
                        }
                    }
                    // Vector3.Angle between the incoming velocity and the outward normal is 180
                    // degrees head-on and near 90 when grazing, so the sine factor keeps more
                    // range and power on shallow hits. Example: range 300, 100 travelled, angle
                    // 150 degrees gives (300 − 100) × 0.5 = 100 remaining range, and a hitPower of
                    // 10 becomes 5.
                    if (HitEffects[HitEffectNum].ricochetRarelty > 0 && UnityEngine.Random.value <= HitEffects[HitEffectNum].ricochetRarelty && Vector3.Angle(bulletData.fwd, hit.normal) > RicochetSoftAngle)
                    {
                        bulletData.range -= Vector3.Distance(originPosition, hit.point);
                        bulletData.range *= Mathf.Sin(Vector3.Angle(bulletData.fwd, hit.normal) * Mathf.PI / 180);
                        bulletData.hitPower *= Mathf.Sin(Vector3.Angle(bulletData.fwd, hit.normal) * Mathf.PI / 180);
                        bulletData.hitPenetrate *= Mathf.Sin(Vector3.Angle(bulletData.fwd, hit.normal) * Mathf.PI / 180);
                        bulletData.ricochet++;
                        // Resetting originPosition makes the loop's distance test measure from the
                        // bounce point against the reduced range.
                        bulletData.pos = hit.point;
                        originPosition = hit.point;
                        bulletData.fwd = Vector3.Reflect(bulletData.fwd, hit.normal);
                        // The reflected direction is turned by a random rotation of up to 45
                        // degrees per axis, then its speed is cut by the sine of its new angle to
                        // the normal.
                        bulletData.fwd = Quaternion.Euler(UnityEngine.Random.insideUnitSphere * 45) * bulletData.fwd;
                        bulletData.fwd *= Mathf.Sin(Vector3.Angle(bulletData.fwd, hit.normal) * Mathf.PI / 180);
                    }
                    else
                    {
                        yield break;
                    }
                }
                else
                {
                    // No hit this frame: the shot continues from where BulletCast stopped with its
                    // slowed velocity, and every side-checked role near the path is suppressed.
                    bulletData.pos = BalliticCalc.lastPos;
                    bulletData.fwd = BalliticCalc.lastVelocity;
                    Suppress = BalliticCalc.BallisticSphereCastAll(BalliticCalc.lastLine, SuppressRadius, SuppressCollider);
                    if (Suppress != null)
                    {
                        int k = 0;
                        while (k < Suppress.Length)
                        {
                            targetFPSRoler = (FPSRoleManager)Suppress[k].transform.root.GetComponent(typeof(FPSRoleManager));
                            if (IsShouldProcess(bulletShooter, targetFPSRoler))
                            {
                                Suppress[k].transform.root.BroadcastMessage("SuppressNow", new SuppressData(bulletData.GetRay(), SuppressPower, Suppress[k], bulletShooter), SendMessageOptions.DontRequireReceiver);
                            }
                            k++;
                        }
                    }
                }
                // Yielding once per pass ties each simulation step to one rendered frame and its
                // Time.deltaTime.
                yield return null;
            }
        }

        /// <summary>
        /// Damage goes at once to the BulletDamage on the exact collider hit, built by
        /// GetDamageData with bulletFirstSpeed; the push waits for the next fixed update so it
        /// lands in a physics step.
        /// </summary>
        public virtual IEnumerator BulletDamager(RaycastHit hit, BulletData bulletData)
        {
            bulletHitter = (BulletDamage)hit.collider.gameObject.GetComponent(typeof(BulletDamage));
            if (bulletHitter)
            {
                bulletHitter.HitBullet(bulletData.GetDamageData(bulletFirstSpeed));
            }
            yield return new WaitForFixedUpdate();
            if (hit.rigidbody)
            {
                // fwd times its own magnitude gives a force of speed squared × bulletWeight × 0.5
                // along the travel direction; at 300 units per second and a weight of 0.05 that is
                // 2250.
                hit.rigidbody.AddForceAtPosition((bulletData.fwd * bulletData.fwd.magnitude * bulletWeight * 0.5f), bulletData.pos, ForceMode.Force);
            }
        }

        /// <summary>
        /// Friendly-fire gate: on the Real difficulty or with DebugForceFF every target is
        /// processed; otherwise, when both roles and a FieldManager are known, only enemies are,
        /// and any missing piece counts as processable.
        /// </summary>
        public virtual bool IsShouldProcess(FPSRoleManager sideA, FPSRoleManager sideB)
        {
            if (GameManager.IsDifficultyReal() || DebugForceFF)
            {
                return true;
            }
            else
            {
                if ((sideA && sideB) && fieldManager)
                {
                    return fieldManager.IsEnemy(sideA.soldier.side, sideB.soldier.side);
                }
                else return true;
            }
        }

        /// <summary>
        /// distance is a view-depth limit in world units. CheckRay passes 15, so Low mode only
        /// marks player hits under 7.5 units deep in view, Heavy marks any visible hit within 15,
        /// and modes other than Off and Heavy also require a player bullet.
        /// </summary>
        public virtual bool ShouldCreateBulletHole(Vector3 pos, float distance)
        {
            bool mode;
            if (OptionManager.DecalStay == DecalMode.Off)
            {
                mode = false;
            }
            else if (OptionManager.DecalStay == DecalMode.Heavy)
            {
                mode = isInsideOfCamera(Camera.main, pos, distance);
            }
            else if (OptionManager.DecalStay == DecalMode.Low)
            {
                mode = isInsideOfCamera(Camera.main, pos, distance / 2);
                if (mode) mode = isPlayerBullet;
            }
            else
            {
                mode = isInsideOfCamera(Camera.main, pos, distance);
                if (mode) mode = isPlayerBullet;
            }
            return mode;
        }

        public virtual void CreateDecal(Ray _ray, RaycastHit hit, DecalTypes type, float priority)
        {
            if (ShouldCreateBulletHole(hit.point, priority))
            {
                // Looks for the decal receiver on the hit transform first and then on its root, so
                // either placement works.
                DecalDynamicObjectJS d = hit.transform.GetComponent<DecalDynamicObjectJS>();
                if (!d)
                    d = hit.transform.root.GetComponent<DecalDynamicObjectJS>();
                if (d) d.AddDecalProjector(_ray, hit, type);
            }
        }

        /// <summary>
        /// A point counts as visible when its viewport x and y lie strictly between 0 and 1, its
        /// depth is under distance, it is in front of the camera and no wallCollider layer blocks
        /// the line to the camera; each test runs only if the previous one passed.
        /// </summary>
        public virtual bool isInsideOfCamera(Camera cam, Vector3 pos, float distance)
        {
            Vector3 screenPos = cam.WorldToViewportPoint(pos);
            bool isVisible = screenPos.x < 1;
            if (isVisible)
            {
                isVisible = screenPos.x > 0;
            }
            if (isVisible)
            {
                isVisible = screenPos.y > 0;
            }
            if (isVisible)
            {
                isVisible = screenPos.y < 1;
            }
            if (isVisible)
            {
                isVisible = screenPos.z < distance;
            }
            if (isVisible)
            {
                // The dot product rejects points behind the camera, whose negative depth would
                // otherwise pass the distance test.
                isVisible = Vector3.Dot(cam.transform.forward, pos - cam.transform.position) > 0;
            }
            if (isVisible)
            {
                isVisible = !Physics.Linecast(pos, cam.transform.position, wallCollider);
            }
            return isVisible;
        }

        /// <summary>
        /// Each hit gets one effect object from EffectManager, and a null result skips that hit.
        /// The front side faces back along the incoming ray and the back side faces along it.
        /// </summary>
        public virtual void CreateEffects(HitEffectCreator[] HitObjects)
        {
            foreach (var hitObject in HitObjects)
            {
                Quaternion frontSide = Quaternion.LookRotation(-hitObject.hitRay.direction, Vector3.up);
                Quaternion backSide = Quaternion.LookRotation(hitObject.hitRay.direction, Vector3.up);
                GameObject hitEffectObject;
                hitEffectObject = effectManager.CreateHitEffect();
                if (hitEffectObject)
                {
                    hitEffectObject.BroadcastMessage("SetEffect", hitObject.EffectName);
                    if (hitObject.frontSet)
                    {
                        hitEffectObject.BroadcastMessage("SetFrontPos", new Trnsfrm(hitObject.frontSideEffectPos, frontSide));
                    }
                    if (hitObject.backSet)
                    {
                        hitEffectObject.BroadcastMessage("SetBackPos", new Trnsfrm(hitObject.backSideEffectPos, backSide));
                    }
                    // The sound sits midway between both sides when both are set and at the front
                    // when only the front is set; when only the back is set, no sound position is
                    // sent.
                    if (hitObject.frontSet && hitObject.backSet)
                    {
                        hitEffectObject.BroadcastMessage("SetSoundPos", new Trnsfrm((hitObject.frontSideEffectPos + hitObject.backSideEffectPos) / 2, frontSide));
                    }
                    else if (hitObject.frontSet)
                    {
                        hitEffectObject.BroadcastMessage("SetSoundPos", new Trnsfrm(hitObject.frontSideEffectPos, frontSide));
                    }
                }
            }
        }

        public virtual void Main()
        {
        }

        public float bulletFirstSpeed = 300;

        public float bulletWeight = 0.05f;

        /// <summary>
        /// Half-width of the random spread around bulletFirstSpeed; zero disables it.
        /// </summary>
        public float bulletFisrtSpeedRandom;

        public float bulletDrag = 0.01f;

        /// <summary>
        /// Maximum travel in world units, measured from the launch point or the latest bounce
        /// point.
        /// </summary>
        public int bulletRange = 300;

        public LayerMask penetrateCollider;

        public LayerMask wallCollider;

        public float hitPower = 10;

        public float hitPenetrate = 0.3f;

        public float HitPowerRateWhenPenetrate = 0.5f;

        /// <summary>
        /// Cap on ricochets per shot; CheckRay stops once this count is reached.
        /// </summary>
        public int BouceMax = 100;

        public float SuppressRadius = 1f;

        public float SuppressPower = 1f;

        public LayerMask SuppressCollider;

        /// <summary>
        /// Minimum angle in degrees between velocity and surface normal for a ricochet roll to
        /// count.
        /// </summary>
        public float RicochetSoftAngle = 3f;

        /// <summary>
        /// Per-material effects, sounds and ricochet chance; index 0 is the fallback.
        /// </summary>
        public HitEffectClass[] HitEffects;

        public bool isPenetrate;

        private bool sideSet;

        /// <summary>
        /// Role that fired the shot; used for side checks and passed into suppression data.
        /// </summary>
        public FPSRoleManager bulletShooter;

        private FieldManager fieldManager;

        public bool DebugNoPower;

        /// <summary>
        /// Makes IsShouldProcess treat every target as processable.
        /// </summary>
        public bool DebugForceFF;

        private bool isPlayerBullet;

        private EffectManager effectManager;

        private float currentBulletSpeed;

        private RaycastHit hit;

        private FPSRoleManager targetFPSRoler;

        private BulletDamage bulletHitter;

        private HitEffectCreator[] HitObjects;

        private RaycastHit[] hits;

        private RaycastHit[] Suppress;

        private float penetrateFlag;

        private bool creating;
    }
