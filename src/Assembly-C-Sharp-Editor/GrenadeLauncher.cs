/*
 * Under-barrel launcher that holds one magazine and fires projectile prefabs from a muzzle point
 * given in local space. SetAltClip loads a compatible magazine taken from the owner's inventory
 * and disposes of the old one. FireAltGun spawns and launches a round, spends a shell, and
 * triggers the sound, the flash and a FiredBullet message. Stealth, noise and HUD values are read
 * from the flash effect, the sound emitter and the magazine.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

/**
 * 銃の下に付くグレネードランチャー (Weapon.AltFire)。弾倉 (弾) を込めて、FlyGrenadeの弾を撃ち出す
 */
[Serializable]
public class GrenadeLauncher : FireAlt
{
	public Magazine[] availableMagazine;
	public Magazine currentMag;
	// 撃ち出す弾 (リジッドボディとFlyGrenadeの付いたプレハブ)
	public GameObject GrenadeModel;
	public Vector3 MuzzlePort;
	public Vector3 MuzzleVector = Vector3.forward;
	public float muzzleVelocity = 70f;
	public float muzzleSpread = 0.5f;
	public MuzzleFireEffect FireEffect;
	public float stealthWhenFlashing = 2f;
	public GameObject SoundObject;
	private AISound _Sounder;
	private Transform _transform;

	public override void Awake()
	{
		_transform = transform;
		if (SoundObject)
		{
			// The sound emitter is spawned at the muzzle, facing along the muzzle direction, and
			// parented so it moves with the launcher.
			GameObject g = (GameObject)Instantiate(SoundObject, _transform.TransformPoint(MuzzlePort), Quaternion.LookRotation(_transform.TransformDirection(MuzzleVector)));
			g.transform.parent = _transform;
			_Sounder = (AISound)g.GetComponent(typeof(AISound));
		}
	}

	public override bool CanUseMagazine(Magazine mag)
	{
		if (!mag)
			return false;
		// Compatibility goes by typeName, so any magazine of a listed type fits; availableMagazine
		// has to be non-null here.
		for (int i = 0; i < availableMagazine.Length; i++)
			if (availableMagazine[i].typeName == mag.typeName)
				return true;
		return false;
	}

	// 弾を込める。前の弾倉は持ち主に返す (空ならなくなる)
	public virtual void SetAltClip(Magazine mag)
	{
		// A null, already loaded or incompatible magazine changes nothing.
		if (!mag || currentMag == mag || !CanUseMagazine(mag))
			return;
		Magazine lastMag = currentMag;
		FPSRoleManager roler = (FPSRoleManager)transform.root.GetComponent(typeof(FPSRoleManager));
		if (roler)
			roler.RemoveItem(mag.objectData);
		currentMag = mag;
		ReloadAltNow();
		// The old magazine is destroyed if empty, pocketed if the owner can take it, and otherwise
		// dropped into the field.
		if (lastMag)
		{
			if (lastMag.shellCount <= 0)
				lastMag.objectData.Die();
			else if (roler && roler.CanPickItem(lastMag.objectData))
				roler.PickItem(lastMag.objectData);
			else
				lastMag.objectData.MoveOutToField();
		}
	}

	public override bool CanFire()
	{
		return canFire && currentMag && currentMag.shellCount > 0;
	}

	// 銃口から弾を撃ち出す
	public override bool FireAltGun()
	{
		if (!CanFire() || !GrenadeModel)
			return false;
		// Aim is the muzzle direction rotated by random Euler angles of at most muzzleSpread
		// degrees per axis; with a spread of 0.5, each axis tilts by at most half a degree either
		// way.
		Quaternion dir = Quaternion.LookRotation(_transform.TransformDirection(MuzzleVector)) * Quaternion.Euler(muzzleSpread * Random.insideUnitSphere);
		GameObject round = (GameObject)Instantiate(GrenadeModel, _transform.TransformPoint(MuzzlePort), dir);
		if (round.rigidbody)
			round.rigidbody.velocity = dir * Vector3.forward * muzzleVelocity;
		currentMag.shellCount--;
		// Spending the last shell requests a reload at once.
		if (currentMag.shellCount <= 0)
			NeedReloadAlt();
		SendMessageUpwards("FiredBullet", SendMessageOptions.DontRequireReceiver);
		if (_Sounder)
			_Sounder.StartSendingAISoundWithPlay();
		if (FireEffect)
			StartCoroutine(FireEffect.FlashNow());
		return true;
	}

	public override float GetCurrentStealth()
	{
		// Visibility multiplier: 1 normally, stealthWhenFlashing while the muzzle flash is
		// showing.
		return (!FireEffect || !FireEffect.flashing) ? 1f : stealthWhenFlashing;
	}

	public override float GetCurrentNoise(float distance)
	{
		return (!_Sounder) ? 0 : _Sounder.GetCurrentNoise(distance);
	}

	public override Color GetAltStatColor()
	{
		return CanFire() ? Color.white : Color.gray;
	}

	public override string GetAltStatString()
	{
		return currentMag ? currentMag.shellCount.ToString() : "0";
	}
}
