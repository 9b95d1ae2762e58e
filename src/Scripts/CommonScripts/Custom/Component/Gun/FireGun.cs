/*
 * Runs a firearm: it keeps rounds in a chamber and a magazine, fires bullets through one shared
 * Bullet object, ejects shells, plays effects and reports the gun's state. Trigger calls
 * (PulledFirstTrigger, PullingTrigger, BurstFire) start a FireMain coroutine. That coroutine uses
 * up a chambered round, launches rays through _bulletData, rolls for a jam and tells WeaponScript
 * which animation to play. It then waits fireWait and reloads the chamber with ChargeBolt. The
 * firing flag, ChamberNow, currentMag.shellCount and the two jam flags are shared by all these
 * paths, and GetWeaponState reads them to decide whether another shot may start. Awake or
 * SetFieldManager has to create the bullet, and ActiveGun has to assign its shooter, before shots
 * are launched.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[Serializable]
public class FireGun : FPSComponent
{
	public Magazine[] availableMagazine;
	public MuzzleFireEffect FireEffect;
	public ParticleSystem FireSmokeEffect;
	public int FireSmokeEffectEmitCount;
	public Laser LaserEffect;
	public string shellObjName;
	public GameObject BulletModel;
	/// <summary>
	/// One bullet object, instantiated as a child of the gun. Its Bullet component is reused for
	/// every shot through BulletStart.
	/// </summary>
	private GameObject _bulletModel;
	private Bullet _bulletData;
	public GameObject SoundObject;
	private AISound _Sounder;
	public float BulletPowerRate;
	public float BulletSpeedRate;
	public float BulletPenetrateRate;
	public float BulletSuppressPowerRate;
	public float BulletSuppressRadiusRate;
	public Weapon WeaponScript;
	public Vector3 EjectionPort;
	public Vector3 EjectionConstantVector;
	public Vector3 EjectionRandomVector;
	public Vector3 EjectionConstantAngularVector;
	public Vector3 EjectionRandomAngularVector;
	public Vector3 MuzzlePort;
	public Vector3 MuzzleVector;
	public Vector3 BulletAngularVector;
	public Vector3 BulletRandomAngularVector;
	public float muzzleSpread;
	public float fireRateRPM;
	public float jamRate;
	/// <summary>
	/// Seconds between shots, derived from fireRateRPM in Awake.
	/// </summary>
	private float fireWait;
	public int ChamberMax;
	/// <summary>
	/// Rounds currently chambered, from 0 up to ChamberMax. A shot is only allowed while this is
	/// above zero.
	/// </summary>
	public int ChamberNow;
	public Magazine currentMag;
	public bool canReload;
	public int fireBulletCount;
	public float stealthWhenFlashing;
	private GameObject _gameobject;
	private Transform _transform;
	private bool thisIsActivatedByPlayer;
	private float nowControll;
	private EffectManager effectManager;
	public string thisName;
	private bool sleepEffects;
	public Vector3 inside1;
	public Vector3 inside2;
	public LayerMask wallColider;
	public bool gunIsInsideWall;
	/// <summary>
	/// isJammedBullet describes the round now chambered. nextBulletIsJum is rolled when a shot is
	/// fired and only becomes isJammedBullet on the next ChargeBolt.
	/// </summary>
	private bool isJammedBullet;
	private bool nextBulletIsJum;
	public WeaponType weaponType;
	/// <summary>
	/// Stays true from the start of a FireMain coroutine until after its cycling wait, so
	/// GetWeaponState reports Firing during that time.
	/// </summary>
	private bool firing;
	public GameObject CockingSound;
	public GameObject SlideForwardSound;
	public GameObject triggerPullSound;
	public Vector3 CockSoundPosition;
	public AnimationCurve distanceEffectivity;
	private FPSRoleManager fpsRoleManager;
	public int BurstCount;
	private bool bursting;
	private Magazine lastMag;
	/// <summary>
	/// Scratch values reused on every shot instead of being allocated per call.
	/// </summary>
	private Ray _ray;
	private Vector3 center;
	private Quaternion fireToDir;
	private GameObject newShellObject;
	private Vector3 randomVelocity;
	private Vector3 randomAngularVelocity;
	private GameObject ef;
	private int firedCount;
	
	public FireGun()
	{
		FireSmokeEffectEmitCount = 1;
		BulletPowerRate = 1f;
		BulletSpeedRate = 1f;
		BulletPenetrateRate = 1f;
		BulletSuppressPowerRate = 1f;
		BulletSuppressRadiusRate = 1f;
		muzzleSpread = 0.5f;
		fireRateRPM = 600;
		jamRate = 0.0001f;
		ChamberMax = 1;
		fireBulletCount = 1;
		stealthWhenFlashing = 2f;
		weaponType = WeaponType.SemiAuto;
		// Default curve gives full effectivity (1) at every range from 0 to 50.
		distanceEffectivity = new AnimationCurve(new Keyframe(0, 1), new Keyframe(50, 1));
		BurstCount = 3;
	}

	public override void Awake()
	{
		_gameobject = gameObject;
		_transform = transform;
		effectManager = (EffectManager)FindObjectOfType(typeof(EffectManager));
		// For example, 600 RPM gives 60 / 600 = 0.1 seconds between shots.
		fireWait = 60 / fireRateRPM;
		isJammedBullet = false;
		// SetFieldManager may already have created the bullet, so it is only created here if it is
		// still missing.
		if (!_bulletModel)
			CreateBullet();
		if (fieldManager)
			_bulletData.SetFieldManager(fieldManager);
		if (SoundObject)
		{
			// The sound emitter is placed at the muzzle, facing MuzzleVector, and parented so it
			// moves with the gun.
			GameObject g = (GameObject)Instantiate(SoundObject, _transform.TransformPoint(MuzzlePort), Quaternion.LookRotation(_transform.TransformDirection(MuzzleVector)));
			g.transform.parent = _transform;
			_Sounder = (AISound)g.GetComponent(typeof(AISound));
		}
	}

	public override void CreateBullet()
	{
		// The _bulletModel check makes repeated calls harmless, so at most one bullet object
		// exists per gun.
		if (BulletModel && !_bulletModel)
		{
			_bulletModel = (GameObject)Instantiate(BulletModel, _transform.TransformPoint(MuzzlePort), Quaternion.LookRotation(_transform.TransformDirection(MuzzleVector)));
			_bulletModel.transform.parent = transform;
			_bulletData = _bulletModel.GetComponent<Bullet>();
			if (_bulletData)
			{
				_bulletData.SetBulletPower(BulletPowerRate);
				_bulletData.SetBulletPenetrate(BulletPenetrateRate);
				_bulletData.SetBulletSuppressPower(BulletSuppressPowerRate);
				_bulletData.SetBulletSuppressRadius(BulletSuppressRadiusRate);
			}
		}
	}

	public override void OnFPSInvisible()
	{
		sleepEffects = true;
	}

	public override void OnFPSVisible()
	{
		sleepEffects = false;
	}

	public override float GetWeaponEffectivity(float range)
	{
		// Curve values are clamped into 0..1; for example, a curve value of 1.3 returns 1.
		return Mathf.Clamp01(distanceEffectivity.Evaluate(range));
	}

	public override void Update()
	{
		if (WeaponScript)
		{
			// While the weapon is not animating, each slide is snapped forward if a round is
			// chambered, or to slideBackPos if the chamber is empty.
			if (!WeaponScript._animation)
			{
				int i = 0;
				GameObject[] slides = WeaponScript.thisSlide;
				for (int length = slides.Length; i < length; i++)
				{
					if(ChamberNow > 0)
						slides[i].transform.localPosition = Vector3.zero;
					else
						slides[i].transform.localPosition = WeaponScript.slideBackPos;
				}
			}
		}
		// 자기가 벽에 파묻혔는지 파악;
		bool insideWall = Physics.Linecast(_transform.TransformPoint(inside1), _transform.TransformPoint(inside2), wallColider);
		// Physics.Linecast misses colliders that its start point is inside, so the segment is also
		// cast in reverse to catch a wall the gun sits partly in.
		if (!insideWall)
		{
			insideWall = Physics.Linecast(_transform.TransformPoint(inside2), _transform.TransformPoint(inside1), wallColider);
		}
		gunIsInsideWall = insideWall;
	}

	public override void StartReloading()
	{
		// A round still in the chamber selects the swap reload; an empty chamber selects the empty
		// reload.
		if (ChamberNow > 0)
			SendMessageUpwards("StartSwapReloadWeapon", SendMessageOptions.DontRequireReceiver);
		else
			SendMessageUpwards("StartEmptyReloadWeapon", SendMessageOptions.DontRequireReceiver);
	}

	public override bool CanUseMagazine(Magazine mag)
	{
		int i = 0;
		Magazine[] magazines = availableMagazine;
		int count = magazines.Length;
		while (i < count)
		{
			// Magazines match by typeName, not by instance.
			if (magazines[i].typeName == mag.typeName)
			{
				return true;
			}
			i++;
		}
		return false;
	}

	public override void SetClip(Magazine mag)
	{
		if (!mag)
			return;
		if (currentMag == mag) // 이미 총에 장착된 탄창
			return;
		// The old magazine is remembered so it can be put away after the new one is seated.
		if (currentMag)
			lastMag = currentMag;
		if (CanUseMagazine(mag))
			if (fpsRoleManager)
			{
				// The new magazine is only seated if the role manager lets it leave inventory. If
				// that fails, currentMag stays the old one, lastMag equals it, and the old
				// magazine is left alone.
				if (fpsRoleManager.CanDrop(mag.objectData))
				{
					fpsRoleManager.RemoveItem(mag.objectData);
					mag.objectData.MoveInToObject(WeaponScript.objectData.id);
					currentMag = mag;
				}
				// The old magazine goes back into inventory if it still holds rounds and there is
				// room for it. If there is no room it is dropped to the field, and if it is empty
				// it is destroyed.
				if (lastMag && lastMag != currentMag)
					if (lastMag.shellCount > 0)
						if (fpsRoleManager.CanPickItem(lastMag.objectData))
							fpsRoleManager.PickItem(lastMag.objectData);
						else
							lastMag.objectData.MoveOutToField();
					else
						lastMag.objectData.Die();
			}
			else
			{
				// Without a role manager, the magazine is moved into the weapon directly and the
				// previous magazine is not handled.
				mag.objectData.MoveInToObject(WeaponScript.objectData.id);
				currentMag = mag;
			}
	}

	public override void DeactiveGun()
	{
		enabled = false;
		LaserEffect.SetBool(false);
		fpsRoleManager = null;
		thisIsActivatedByPlayer = false;
		WeaponScript.MagazineVisible();
		if (_bulletData)
			_bulletData.bulletShooter = null;
	}

	public override void ActiveGun(FPSRoleManager f)
	{
		enabled = true;
		WeaponScript.MagazineVisible();
		fpsRoleManager = f;
		thisIsActivatedByPlayer = f.isPlayer;
		LaserEffect.SetBool(thisIsActivatedByPlayer);
		_bulletData.bulletShooter = f;
		// Marks bullets as fired by the player or not, following the holder.
		if (thisIsActivatedByPlayer) _bulletData.SetIsPlayer(); else _bulletData.DeleteIsPlayer();
	}

	public override void OnObjectCargo(int bringerIndex)
	{
		DeactiveGun();
	}

	public override void OnCharacterPocket(int bringerIndex)
	{
		DeactiveGun();
		thisIsActivatedByPlayer = false;
	}

	public override void OnCharacterHand(int bringerIndex)
	{
		if (ChamberNow == 0)
			ChargeBolt(); // 들자마자 장전
		// bringerIndex selects the holder in fieldManager.Soldiers, and that holder's role manager
		// becomes the shooter.
		ActiveGun(fieldManager.Soldiers[bringerIndex].GetRoler());
	}

	public override void OnOutToField()
	{
		DeactiveGun();
	}

	public override void FireMain(float a)
	{
		StartCoroutine(FireMain(a, _transform.position, _transform.rotation));
	}

	public override void FireMain(AIBullet a)
	{
		// AI requests give a direction vector, which is turned into a rotation away from
		// Vector3.forward.
		StartCoroutine(FireMain(a.Acc, a.from, Quaternion.FromToRotation(Vector3.forward, a.dir)));
	}

	public override IEnumerator FireMain(float a, Vector3 fireFrom, Quaternion fireDir)
	{
		// Outside Standby (firing, empty, jammed, in a wall, or waiting on the bolt) the coroutine
		// ends without doing anything.
		if (GetWeaponState() == WeaponState.Standby)
		{
			this.firing = true;
			// a maps to the size of the aim offset: a = 0 gives 1, and a = 1 gives 4.
			this.nowControll = (a + 1) * (a + 1); // 제어값 변환
			// Clamping stops the count going negative; for example, 2 becomes 1 and 0 stays 0.
			this.ChamberNow = Mathf.Clamp(this.ChamberNow - 1, 0, this.ChamberNow);
			if(!this.sleepEffects)
				CreateShellModel(fireFrom + fireDir * this.EjectionPort, fireDir);
			// One random offset, in degrees, is shared by every pellet of this shot. Each pellet
			// then adds its own muzzleSpread jitter around that offset.
			this.center = this.nowControll * Random.insideUnitSphere;
			if (this._bulletData)
			{
				// Each iteration builds the ray in the body, and the loop's iterator part launches
				// it, so each of the fireBulletCount rays is fired once.
				for (int i = 0; i < this.fireBulletCount; this._bulletData.BulletStart(this._ray), i++)
					this._ray = new Ray(fireFrom + fireDir * this.MuzzlePort, Quaternion.Euler(this.muzzleSpread * Random.insideUnitSphere + this.center) * fireDir * Vector3.forward);
			}
			SendMessageUpwards("FiredBullet", SendMessageOptions.DontRequireReceiver);
			// The jam chance per shot is jamRate (the default 0.0001 is 1 in 10000). A gun that is
			// already jammed does not roll a new jam.
			bool jam = Random.value < jamRate;
			if (jam)
			{
				jam = !isJammedBullet;
			}
			nextBulletIsJum = jam;
			// The normal or jam animation plays only when more than one round is left in the
			// magazine. Otherwise LastBulletShot is used.
			if (currentMag && currentMag.shellCount > 1)
			{
				if (this.nextBulletIsJum) WeaponScript.JamBulletShot();
				else WeaponScript.BulletShot();
			}
			else WeaponScript.LastBulletShot();
			EffectFireBullet();
			// The chamber is reloaded only after fireWait, while firing is still true. This is
			// what limits held-trigger fire to fireRateRPM.
			if (currentMag && currentMag.shellCount > 0 && ChamberNow < ChamberMax)
			{
				yield return new WaitForSeconds(fireWait);
				ChargeBolt();
			}
			firing = false;
		}
	}

	public override void EffectFireBullet()
	{
		if (_Sounder)
			_Sounder.StartSendingAISoundWithPlay();
		if (!sleepEffects)
		{
			if (FireSmokeEffect)
				FireSmokeEffect.Emit(FireSmokeEffectEmitCount);
			if (FireEffect)
				StartCoroutine(FireEffect.FlashNow());
		}
	}

	public override float GetCurrentStealth()
	{
		return (!FireEffect || !FireEffect.flashing) ? 1f : stealthWhenFlashing;
	}

	public override float GetCurrentNoise(float distance)
	{
		return (!_Sounder) ? 0 : _Sounder.GetCurrentNoise(distance);
	}

	public override void FireMainTo(float a, Vector3 fireTo)
	{
		StartCoroutine(FireMainTo(a, _transform.position, fireTo));
	}

	/// <summary>
	/// Same sequence as FireMain, but it aims at a world point, and the shell is created even while
	/// effects are asleep.
	/// </summary>
	public override IEnumerator FireMainTo(float a, Vector3 fireFrom, Vector3 fireTo)
	{
		if (GetWeaponState() == WeaponState.Standby)
		{
			fireToDir = Quaternion.LookRotation(fireTo - fireFrom);
			firing = true;
			nowControll = (a + 1) * (a + 1); // 제어값 변환
			ChamberNow = Mathf.Clamp(ChamberNow - 1, 0, ChamberNow);
			CreateShellModel(fireFrom + fireToDir * EjectionPort, fireToDir);
			center = nowControll * Random.insideUnitSphere;
			if (_bulletData)
			{
				for (int i = 0; i < fireBulletCount; _bulletData.BulletStart(_ray), i++)
				{
					_ray = new Ray(fireFrom + fireToDir * MuzzlePort, Quaternion.Euler(muzzleSpread * Random.insideUnitSphere + center) * fireToDir * Vector3.forward);
				}
			}
			SendMessageUpwards("FiredBullet", SendMessageOptions.DontRequireReceiver);
			bool jam = Random.value < jamRate;
			if (jam)
			{
				jam = !isJammedBullet;
			}
			nextBulletIsJum = jam;
			if (currentMag && currentMag.shellCount > 1)
			{
				if (nextBulletIsJum) WeaponScript.JamBulletShot();
				else WeaponScript.BulletShot();
			}
			else WeaponScript.LastBulletShot();
			EffectFireBullet();
			if (currentMag && currentMag.shellCount > 0 && ChamberNow < ChamberMax)
			{
				yield return new WaitForSeconds(fireWait);
				ChargeBolt();
			}
			firing = false;
		}
	}

	/// <summary>
	/// Shell speed is the constant vector plus a random amount from 0 up to EjectionRandomVector on
	/// each axis, rotated into the firing frame. For example, a random x of 2 adds between 0 and 2
	/// on x.
	/// </summary>
	public override void CreateShellModel(Vector3 pos, Quaternion rot)
	{
		if (effectManager)
		{
			newShellObject = effectManager.CreateShell();
			if (newShellObject)
			{
				newShellObject.SendMessage("SetEffect", shellObjName, SendMessageOptions.DontRequireReceiver);
				newShellObject.transform.position = pos;
				newShellObject.transform.rotation = rot;
			}
		}
		if (newShellObject)
		{
			randomVelocity.x = Random.value * EjectionRandomVector.x;
			randomVelocity.y = Random.value * EjectionRandomVector.y;
			randomVelocity.z = Random.value * EjectionRandomVector.z;
			randomAngularVelocity.x = Random.value * EjectionRandomAngularVector.x;
			randomAngularVelocity.y = Random.value * EjectionRandomAngularVector.y;
			randomAngularVelocity.z = Random.value * EjectionRandomAngularVector.z;
			newShellObject.rigidbody.velocity = (rot * (EjectionConstantVector + randomVelocity));
			newShellObject.rigidbody.angularVelocity = (rot * (EjectionConstantAngularVector + randomAngularVelocity));
		}
	}

	/// <summary>
	/// Spawns a copy of SoundObject and tells it which root object made the sound. It finishes
	/// after one frame.
	/// </summary>
	public override IEnumerator CreateSound(Vector3 pos, Quaternion rot)
	{
		if (SoundObject)
		{
			GameObject newSoundObject = (GameObject)Instantiate(SoundObject, pos, rot);
			newSoundObject.SendMessage("SetSounder", _transform.root.gameObject, SendMessageOptions.DontRequireReceiver);
		}
		yield return null;
	}

	public override void OnDrawGizmosSelected()
	{
		Gizmos.DrawIcon(this.transform.position + this.transform.rotation * CockSoundPosition, string.Empty, true);
		Gizmos.DrawRay(this.transform.TransformPoint(EjectionPort), this.transform.TransformDirection(EjectionConstantVector));
		Gizmos.color = Color.green;
		// The inside-wall probe line is drawn green, or red while the gun is detected inside a
		// wall.
		if (gunIsInsideWall)
			Gizmos.color = Color.red; // 벽 찬 것 감지;
		Gizmos.DrawLine(transform.position + transform.rotation * inside1, transform.position + transform.rotation * inside2);
	}

	/// <summary>
	/// Seats the magazine and chambers a round only if the chamber is empty.
	/// </summary>
	public override void WeaponAutoReload(Magazine mag)
	{
		SetClip(mag);
		if (ChamberNow == 0)
			ChargeBolt();
		WeaponScript.MagazineVisible();
	}

	/// <summary>
	/// True in Firing as well as Standby, so a gun that is busy cycling still counts as able to
	/// fire.
	/// </summary>
	public override bool CanFire()
	{
		bool canFire = GetWeaponState() == WeaponState.Standby;
		if (!canFire)
		{
			canFire = GetWeaponState() == WeaponState.Firing;
		}
		return canFire;
	}

	/// <summary>
	/// States are checked in priority order. A gun that is not firing, has ammo only in the
	/// magazine and has an empty chamber falls through to Firing: for example, ChamberNow 0 with
	/// shellCount 5.
	/// </summary>
	public override WeaponState GetWeaponState()
	{
		WeaponState result;
		if (this.firing)
		{
			result = WeaponState.Firing;
		}
		else if (this.GetAllAmmo() == 0)
		{
			result = WeaponState.Empty;
		}
		else if (this.isJammedBullet)
		{
			result = WeaponState.Jammed;
		}
		else if (gunIsInsideWall)
		{
			result = WeaponState.InsideWall;
		}
		else if (this.ChamberNow > 0 && !gunIsInsideWall)
		{
			result = WeaponState.Standby;
		}
		else
		{
			result = WeaponState.Firing;
		}
		return result;
	}

	public override void ChargeBoltByHand()
	{
		// Clearing the pending jam means the ChargeBolt below clears isJammedBullet, which is how
		// a hand cycle fixes a jam.
		nextBulletIsJum = false;
		ChargeBolt();
		// If the chamber is still empty after charging, the slide-forward sound plays; otherwise
		// the cocking sound plays.
		if (SlideForwardSound && ChamberNow == 0)
			ef = (GameObject)Instantiate(SlideForwardSound, _transform.position + _transform.rotation * CockSoundPosition, _transform.rotation);
		else if (CockingSound)
			ef = (GameObject)Instantiate(CockingSound, _transform.position + _transform.rotation * CockSoundPosition, _transform.rotation);
		if (ef)
			ef.transform.parent = _transform;
		WeaponScript.BoltBacked();
	}

	public override void ChargeBolt()
	{
		if (!currentMag)
			return;
		// Any chambered round is removed before one is loaded. For example, ChamberNow 1 with
		// shellCount 5 becomes 1 with 4, and ChamberNow 0 with shellCount 0 stays at 0.
		if (ChamberNow != 0) ChamberNow--;
		if (currentMag.shellCount > 0)
		{
			ChamberNow++;
			currentMag.shellCount--;
		}
		isJammedBullet = nextBulletIsJum;
	}

	public override void ChargeBoltIfNeed()
	{
		if (!currentMag)
			return;
		// Unlike ChargeBolt, this never removes a chambered round; it only fills an empty chamber.
		if (ChamberNow == 0 && currentMag.shellCount > 0)
		{
			ChamberNow++;
			currentMag.shellCount--;
		}
		isJammedBullet = nextBulletIsJum;
	}

	public override void PulledFirstTrigger(float a)
	{
		if (!currentMag)
			return;
		// A jammed or empty gun only plays the trigger click.
		if (isJammedBullet || GetAllAmmo() == 0)
		{
			if (triggerPullSound)
				Instantiate(triggerPullSound, _transform.position + _transform.rotation * CockSoundPosition, _transform.rotation);
		}
		else
		{
			// Full and Semi both fire a single shot here. Burst starts BurstFire by name, which
			// passes a through as its argument.
			if (WeaponScript.fireMode == FireMode.Full)
				FireMain(a);
			else if (WeaponScript.fireMode == FireMode.Semi)
				FireMain(a);
			else if (WeaponScript.fireMode == FireMode.Burst)
				StartCoroutine("BurstFire", a);
		}
	}

	public override void PullingTrigger(float a)
	{
		// Called while the trigger is held. FireMain ignores calls outside Standby, so fireWait
		// still sets the pace.
		if (WeaponScript.fireMode == FireMode.Full)
			FireMain(a);
	}

	public override int GetAllAmmo()
	{
		// Total ammo is the chambered rounds plus whatever remains in the magazine.
		return currentMag ? ChamberNow + currentMag.shellCount : ChamberNow;
	}

	public override bool IsJammed()
	{
		return isJammedBullet;
	}

	public override void SetFieldManager(FieldManager newFieldManager)
	{
		fieldManager = newFieldManager;
		if (!_bulletModel)
			CreateBullet();
		if (fieldManager)
			_bulletData.SetFieldManager(fieldManager);
	}

	public override IEnumerator BurstFire(float a)
	{
		// The bursting flag stops a second burst from overlapping a running one.
		if (!bursting)
		{
			bursting = true;
			firedCount = 0;
			// Fires up to BurstCount shots, waiting frame by frame while each one cycles. A burst
			// of 3 with only 2 rounds stops after 2, once the state becomes Empty.
			while (firedCount < BurstCount && GetWeaponState() == WeaponState.Standby)
			{
				FireMain(a);
				++firedCount;
				while (GetWeaponState() == WeaponState.Firing)
					yield return null;
			}
			bursting = false;
		}
	}

	public override ConeData GetMuzzleConeData()
	{
		// Cone from the muzzle along MuzzleVector, whose third value is the sine of muzzleSpread
		// in degrees (0.5° gives about 0.0087). transform is used when _transform has not been
		// cached yet.
		return !_transform
			? new ConeData(transform.TransformPoint(MuzzlePort), transform.TransformDirection(MuzzleVector),
				Mathf.Sin(Mathf.PI / 180 * muzzleSpread))
			: new ConeData(_transform.TransformPoint(MuzzlePort), _transform.TransformDirection(MuzzleVector),
				Mathf.Sin(Mathf.PI / 180 * muzzleSpread));
	}
}
