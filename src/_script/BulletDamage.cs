/*
 * Relays bullet hits on one body part to the owning character's HealthManager. Each hit becomes a
 * PartDamage tagged with thisPart and scaled by damageRate. References left empty in the inspector
 * are filled from the root object at Start.
 */
using System;
using UnityEngine;
using Boo.Lang;

    [Serializable]
    public class BulletDamage : MonoBehaviour
    {
        public float damageRate = 1;

        public HealthManager healthManager;

        public FPSRoleManager fpsRoleManager;

        public DamageParts thisPart;

        public virtual void Start()
        {
            if (!fpsRoleManager)
            {
                fpsRoleManager = (FPSRoleManager)transform.root.gameObject.GetComponent(typeof(FPSRoleManager));
            }
            if (!healthManager)
            {
                healthManager = (HealthManager)transform.root.gameObject.GetComponent(typeof(HealthManager));
            }
        }

        /// <summary>
        /// Reads the side from the root's role, so it needs fpsRoleManager to be assigned or found
        /// at Start.
        /// </summary>
        public virtual AITeam GetSide()
        {
            return fpsRoleManager.soldier.side;
        }

        /// <summary>
        /// Damage is multiplied by damageRate, so a rate of 2 turns a 10-point hit into 20; the
        /// false flag marks the hit as not penetrating.
        /// </summary>
        public virtual void HitBullet(DamageData damageData)
        {
            PartDamage partDamage = new PartDamage(
                thisPart,
                damageData.Damage * damageRate,
                damageData.Penetrate,
                damageData.fromPosition,
                damageData.type,
                false,
                damageData.shooter);
            this.healthManager.ApplyPartDamage(partDamage);
        }

        public virtual void HitBulletPenetrate(DamageData damageData)
        {
            this.HitBullet(damageData);
            PartDamage partDamage = new PartDamage(
                this.thisPart,
                damageData.Damage * this.damageRate,
                damageData.Penetrate,
                damageData.fromPosition,
                damageData.type,
                true,
                damageData.shooter);
            this.healthManager.ApplyPartDamage(partDamage);
        }

        public virtual void Main()
        {
        }
    }
