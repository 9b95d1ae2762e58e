/*
 * Base alternate-fire component whose defaults do nothing: it reports zero noise and full stealth,
 * never fires, and shows an empty gray status. Only canFire and needReload carry state, switched
 * by the enable, disable, reload-request and reload methods; the remaining members are empty
 * defaults.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class FireAlt : FPSComponent
    {
        public virtual float GetCurrentNoise(float distance)
        {
            return 0;
        }

        public virtual float GetCurrentStealth()
        {
            return 1;
        }

        public virtual void AbleAltFire()
        {
            canFire = true;
        }

        public virtual void UnableAltFire()
        {
            canFire = false;
        }

        public virtual void NeedReloadAlt()
        {
            needReload = true;
        }

        public virtual void FuncAlt()
        {
        }

        /// <summary>
        /// Returns false, reporting that no shot was fired.
        /// </summary>
        public virtual bool FireAltGun()
        {
            return false;
        }

        public virtual void ReloadAltNow()
        {
            needReload = false;
        }

        /// <summary>
        /// Reports the flag set by AbleAltFire and cleared by UnableAltFire.
        /// </summary>
        public virtual bool CanFire()
        {
            return canFire;
        }

        public virtual void ReadyNow()
        {
        }

        public virtual void ReadyNowAI()
        {
        }

        public virtual void ByeNow()
        {
        }

        public virtual UnityEngine.Color GetAltStatColor()
        {
            return UnityEngine.Color.gray;
        }

        public virtual string GetAltStatString()
        {
            return string.Empty;
        }

        public FireAlt()
        {
        }

        public bool canFire;

        public bool needReload;

        public float animSpeed;
    }
