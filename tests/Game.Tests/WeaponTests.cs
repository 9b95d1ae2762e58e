/*
 * Builds a small firing range in code and drives guns, magazines, melee, grenades, ragdolls and
 * other effects through key presses, sent messages and direct calls. Build reuses HealthTests'
 * field and bodies. It puts the player at the origin, the enemy 10 m ahead and a friend 30 m to
 * the side, lays the gun and three magazines in a row beside the player, and then runs the
 * optional extra step. Load stores that step before loading because Build reads it, and Arm goes
 * on to put a loaded gun in the player's hand. The built objects sit in static fields that each
 * load replaces.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// C1-C7 guns, reloads, items, melee, grenades, ragdolls and extras: HealthTests' bodies holding a gun built as its prefab.
public class WeaponTests : GameTest, IDisposable
{
	const string Field = "WeaponField";
	/// <summary>
	/// Extra scene setup run at the end of Build; Load sets it, and it is null for the plain range.
	/// </summary>
	static Action extra;
	/// <summary>
	/// Reassigned by Build on every load; tests read them after Load.
	/// </summary>
	static FPSRoleManager player, enemy, friend;
	static Weapon gun;
	static Magazine magA, magB, magC;

	/// <summary>
	/// Records whether the ragdoll stopped face up, from the OnStoppedRagdoll message.
	/// </summary>
	class Stopped : MonoBehaviour { public bool faceUp; void OnStoppedRagdoll(bool up) { faceUp = up; } }

	public WeaponTests()
	{
		Driver.Register(Field, Build);
		GameManager.currentSingleMission = new FieldSaveData(Field, "", "") { difficulty = Difficultys.Hard };
		OptionManager.DecalStay = DecalMode.Off;
		// A fixed seed keeps random rolls the same from run to run.
		UnityEngine.Random.seed = 7;
	}

	public new void Dispose()
	{
		GameManager.currentSingleMission = null;
		base.Dispose();
	}

	static GameObject Child(GameObject p, string name, params Type[] types) { return Scenes.Child(p, name, types); }

	static GameObject PlayerPrefab()
	{
		GameObject root = HealthTests.PlayerPrefab();
		MeleeManager mm = root.GetComponent<MeleeManager>();
		// Two melee colliders: index 0 for a strike, index 1 marked as the tackle.
		mm.meleeCollider = new[] { Melee(root, mm, "NormalMelee", new Vector3(1.5f, 0.5f, 0.6f)), Melee(root, mm, "TackleMelee", new Vector3(1, 2, 0.6f)) };
		mm.meleeCollider[1].isTackeCollider = true;
		return root;
	}

	static MeleeCollider Melee(GameObject root, MeleeManager mm, string tag, Vector3 size)
	{
		// Each melee box is a disabled kinematic trigger in front of the chest.
		GameObject c = Child(root, tag, typeof(BoxCollider), typeof(Rigidbody), typeof(MeleeCollider), typeof(AudioSource), typeof(AudioVolumer));
		c.transform.localPosition = new Vector3(0, 1.3f, 0.6f);
		((BoxCollider)c.collider).size = size;
		c.collider.isTrigger = true;
		c.collider.enabled = false;
		c.rigidbody.isKinematic = true;
		MeleeCollider m = c.GetComponent<MeleeCollider>();
		// Every melee hit has power 30 and two 0.3 s clips, named so the strike test can tell a
		// hit from a miss.
		m.meleeManage = mm; m.typeTag = tag; m.meleePower = 30; m.meleeType = DamageType.Melee; m.audioSource = c.audio;
		m.HitEffectSound = new AudioClip { name = "Hit", length = 0.3f }; m.MissEffectSound = new AudioClip { name = "Miss", length = 0.3f };
		return m;
	}

	static GameObject AIPrefab(AITeam side)
	{
		GameObject root = HealthTests.AIPrefab(HealthSimMode.OnlyHP);
		root.GetComponent<FPSRoleManager>().soldier.side = side;
		// AI bodies also get a melee manager, mounted at the upper body, so a tackle can capture
		// them.
		root.AddComponent<MeleeManager>().MountPositionRoot = root.transform.Find("BodyUp");
		return root;
	}

	static GameObject MagPrefab(string type, int count)
	{
		GameObject m = Driver.Prefab("Mag" + type, typeof(Magazine));
		Magazine mag = m.GetComponent<Magazine>();
		mag.typeName = type; mag.shellCount = mag.shellMax = count;
		mag.centerTransform = Child(m, "Body", typeof(BoxCollider), typeof(Rigidbody)).transform;
		// Without gravity a magazine stays where it is placed.
		mag.centerTransform.rigidbody.useGravity = false;
		return m;
	}

	static GameObject GunPrefab(GameObject mag)
	{
		GameObject g = Scenes.RiflePrefab(mag);
		Weapon w = g.GetComponent<Weapon>();
		w.objectData = new InfieldObject { id = 100 };
		w.centerTransform.rigidbody.useGravity = false;
		// No jams and no spread, so every shot goes straight and fires; tests raise these only
		// when they need them.
		w.MainFire.jamRate = 0; w.MainFire.muzzleSpread = 0;
		return g;
	}

	static void Build()
	{
		HealthTests.BuildField();
		FieldManager field = HealthTests.field;
		GameObject cam = GameObject.Find("Camera");
		// The camera sits behind and above the player; the shake uses a linear 0 to 1 curve over
		// 0.5 s.
		cam.transform.position = new Vector3(0, 1.6f, -2);
		CameraShake shake = cam.AddComponent<CameraShake>();
		shake.shakeAnim = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		shake.shakeTime = 0.5f;
		player = Spawn(PlayerPrefab(), Vector3.zero);
		enemy = Spawn(AIPrefab(AITeam.Opfor), new Vector3(0, 0, 10));
		friend = Spawn(AIPrefab(AITeam.Blufor), new Vector3(30, 0, 0));
		field.Soldiers = new[] { player.soldier, enemy.soldier, friend.soldier };
		GameObject mag = MagPrefab("556", 30);
		gun = Make<Weapon>(GunPrefab(mag), new Vector3(2, 0, 0));
		magA = Make<Magazine>(mag, new Vector3(3, 0, 0));
		magB = Make<Magazine>(mag, new Vector3(4, 0, 0));
		magC = Make<Magazine>(mag, new Vector3(5, 0, 0));
		// Magazine B starts at 20 rounds so it can be told apart from A and C.
		magB.shellCount = 20;
		if (extra != null) extra();
	}

	static T Make<T>(GameObject prefab, Vector3 at) where T : Component { return ((GameObject)Object.Instantiate(prefab, at, Quaternion.identity)).GetComponent<T>(); }

	static FPSRoleManager Spawn(GameObject prefab, Vector3 at)
	{
		FPSRoleManager r = Make<FPSRoleManager>(prefab, at);
		// Links the soldier record to its spawned body and to the field manager.
		r.soldier.gameObject = r.gameObject;
		r.fieldManager = HealthTests.field;
		return r;
	}

	static void Load(Action scene = null)
	{
		// Set before the load, because Build reads it during the load.
		extra = scene;
		Driver.Load(Field);
		Driver.Frames(2);
		// Distinct ids for the three magazines, given after the load because each load makes new
		// copies from one prefab.
		magA.objectData.id = 1; magB.objectData.id = 2; magC.objectData.id = 3;
	}

	// The player loads magazine A into the gun on the ground, picks it and magazine B up, and takes the gun in hand.
	static void Arm(Action scene = null)
	{
		Load(scene);
		// PickItem returns null when it takes the item; here the gun loads magazine A.
		Assert.Null(gun.PickItem(magA.objectData));
		gun.SendMessage("ActionNow", player.gameObject);
		magB.SendMessage("ActionNow", player.gameObject);
		player.BroadcastMessage("GrabWeapon", gun);
		Driver.Frames(2);
	}

	static FireGun fg { get { return gun.MainFire; } }
	static ThirdPersonController controller { get { return player.GetComponent<ThirdPersonController>(); } }
	// The shots the player's body was told of: each adds the gun's recoil.
	static int fired { get { return Mathf.RoundToInt(controller.recoilPower / gun.standRecoil); } }
	/// <summary>
	/// Sum over all body parts, so a hit on any part lowers it.
	/// </summary>
	static float Hp(FPSRoleManager r) { return r.GetComponent<AdvancedHealthManager>().entireHealthData.GetAllParts().Sum(p => p.health); }
	static T Find<T>() where T : Object { return (T)Object.FindObjectOfType(typeof(T)); }

	// C1
	[Fact]
	public void TriggerPullFiresFromTheMuzzleHeardNearAndAJamWaitsForTheBolt()
	{
		Arm();
		float hp = Hp(enemy);
		Driver.Press(KeyCode.Mouse0);
		Driver.Frames(1);
		// A single shot empties the chamber and puts out one smoke particle.
		Assert.True(fired == 1 && fg.ChamberNow == 0 && fg.FireSmokeEffect.particleCount == 1);
		// The shot can be heard at 50 but not at 500.
		Assert.True(gun.GetCurrentNoise(50) > 0 && gun.GetCurrentNoise(500) == 0);
		// One ejected shell flies out to the right, +x.
		Assert.Single(Object.FindObjectsOfType(typeof(Rigidbody)).Cast<Rigidbody>(), r => r.name == "Shell(Clone)" && r.velocity.x > 1);
		Driver.Frames(10);
		// After 10 frames the bullet has hurt the enemy and a new round is chambered, leaving 28
		// in the magazine.
		Assert.True(Hp(enemy) < hp && fg.ChamberNow == 1 && magA.shellCount == 28);
		// At jam rate 1 the next pull still fires, as fired reaching 2 shows, but leaves the gun
		// jammed, and the pull after it fires nothing.
		fg.jamRate = 1;
		gun.PulledFirstTrigger(-1);
		Driver.Frames(10);
		Assert.True(gun.IsJummed() && !gun.CanFire());
		gun.PulledFirstTrigger(-1);
		Driver.Frames(10);
		Assert.Equal(2, fired);
		fg.jamRate = 0;
		// T works the bolt; after 70 frames the gun can fire again and the magazine is down to 26.
		Driver.Press(KeyCode.T);
		Driver.Frames(70);
		Assert.True(!gun.IsJummed() && gun.CanFire() && magA.shellCount == 26);
	}

	// C1 rule: a gun without a magazine fires the round in its chamber, by a held trigger or aimed at a point, and is then empty.
	[Fact]
	public void ChamberedRoundFiresWithoutAMagazine()
	{
		Load();
		// One round in the chamber and no magazine.
		gun.SetClipRaw(1);
		gun.fireMode = FireMode.Full;
		gun.SendMessage("ActionNow", player.gameObject);
		player.BroadcastMessage("GrabWeapon", gun);
		// A held trigger on full auto fires once, and then the gun is empty.
		Driver.Hold(KeyCode.Mouse0);
		Driver.Frames(10);
		Driver.Release(KeyCode.Mouse0);
		Assert.True(fired == 1 && fg.GetWeaponState() == WeaponState.Empty);
		gun.SetClipRaw(1);
		// FireMainTo fires the chambered round toward a point 1 m above the enemy's feet.
		fg.FireMainTo(-1, enemy.transform.position + Vector3.up);
		Driver.Frames(10);
		Assert.True(fired == 2 && fg.GetWeaponState() == WeaponState.Empty);
	}

	// C1 rule: the fire mode cycles through the enabled ones; a burst fires three rounds per pull, a held trigger fires only on full auto.
	[Fact]
	public void FireModesCycleAsEnabledAndABurstFiresThreePerPull()
	{
		Arm();
		// Burst is enabled so the cycle includes it.
		gun.enableBurstAuto = true;
		// B steps the mode, and from the rifle's starting mode the first step gives Full.
		Driver.Press(KeyCode.B);
		Driver.Frames(1);
		Assert.Equal(FireMode.Full, gun.fireMode);
		gun.SwitchFireMode();
		Assert.Equal(FireMode.Burst, gun.fireMode);
		// One pull in burst fires three rounds within 60 frames.
		gun.PulledFirstTrigger(-1);
		Driver.Frames(60);
		Assert.Equal(3, fired);
		// The next mode does not fire from a held trigger, so fired stays at 3.
		gun.SwitchFireMode();
		gun.PullingTrigger(-1);
		Driver.Frames(10);
		Assert.Equal(3, fired);
		gun.SwitchFireMode();
		// After the third switch, 30 frames of held trigger add 4 or 5 shots.
		for (int i = 0; i < 30; i++) { gun.PullingTrigger(-1); Driver.Frames(1); }
		Assert.InRange(fired, 7, 8);
	}

	// C1 rule: the muzzle cone reaches a body ahead, widens with the spread, and the gun's effect falls with range.
	[Fact]
	public void MuzzleConeWidensWithSpreadAndEffectFallsWithRange()
	{
		Arm();
		// hits(x) tests the muzzle cone against a 2 m upright capsule 10 m ahead and x metres to
		// the side.
		Func<float, bool> hits = x => VellatiaMathf.CheckCollide(fg.GetMuzzleConeData(), new CapsuleData(new Vector3(x, 0, 10), new Vector3(x, 2, 10), 0.3f));
		// With no spread the cone reaches only the capsule in line.
		Assert.True(hits(0) && !hits(5));
		fg.muzzleSpread = 40;
		Assert.True(hits(5));
		// Effectivity falls linearly from 1 at 0 m to 0 at 100 m: 50 m gives 0.5, and 200 m lies
		// past the last key, where the curve holds its end value 0.
		fg.distanceEffectivity = new AnimationCurve(new Keyframe(0, 1), new Keyframe(100, 0));
		Assert.Equal(new[] { 0.5f, 0 }, new[] { gun.GetWeaponEffectivity(50), gun.GetWeaponEffectivity(200) });
	}

	// The reload key: the player's reload clip hides the magazine, swaps it and shows it again, and ends the reload.
	static void Reload()
	{
		// The clip hides the magazine within 40 frames and shows it again 120 frames later.
		Driver.Press(KeyCode.R);
		Driver.Frames(40);
		Assert.True(controller.IsReloading() && !gun.thisMagazine[0].renderer.enabled);
		Driver.Frames(120);
		Assert.True(!controller.IsReloading() && gun.thisMagazine[0].renderer.enabled);
	}

	// C2 (and C1's harmless mistake: an empty gun clicks and does not fire); a magazine the player does not hold leaves the gun's as it is
	[Fact]
	public void ReloadEventsSwapMagazinesAndAnEmptyOneIsThrownAway()
	{
		Arm();
		// Magazine C lies on the ground, not with the player, so the gun keeps A and A does not go
		// to the pocket.
		fg.WeaponAutoReload(magC);
		Assert.True(fg.currentMag == magA && !player.pocketItems.Contains(magA.objectData));
		magB.shellCount = 1;
		Reload();
		Assert.True(fg.currentMag == magB && magB.objectData.exist == existType.isInObject && player.pocketItems.Contains(magA.objectData));
		// Rifle(2) is B's one round plus the round left in the chamber.
		Assert.Equal("Rifle(2)", gun.GetObjNameShort());
		Assert.True(GameObject.Find("ClipOut(Clone)") && GameObject.Find("Tap(Clone)"));
		// Three pulls: the chamber round and B's single round fire, and the third clicks empty.
		for (int i = 0; i < 3; i++) { gun.PulledFirstTrigger(-1); Driver.Frames(10); }
		Assert.True(fired == 2 && fg.GetWeaponState() == WeaponState.Empty && GameObject.Find("Click(Clone)"));
		Reload();
		Assert.Same(magA, fg.currentMag);
		Assert.Equal("Rifle(29)", gun.GetObjNameShort());
		// The emptied B is destroyed, so Unity's bool test on it is false, and it is gone from the
		// pocket.
		Assert.False(magB || player.pocketItems.Contains(magB.objectData));
	}

	// C2 rule: a magazine of another type fits neither gun nor launcher; a launcher alone takes its round; the launcher's round flies and blasts on impact once armed (C5 impact fuse).
	[Fact]
	public void LauncherTakesItsRoundWhichBlastsOnImpact()
	{
		Arm();
		GameObject round = Driver.Prefab("40mm", typeof(SphereCollider), typeof(Rigidbody), typeof(FlyGrenade));
		round.rigidbody.useGravity = false;
		round.GetComponent<FlyGrenade>().HitEffect = Driver.Prefab("Blast", typeof(Bomb));
		GameObject nadeMag = MagPrefab("40mm", 1);
		GrenadeLauncher gl = new GameObject("Launcher").AddComponent<GrenadeLauncher>();
		gl.transform.parent = gun.transform;
		gl.transform.localPosition = Vector3.zero;
		// The launcher sits at the gun's origin and fires at 50 m/s with no spread.
		gl.canFire = true; gl.GrenadeModel = round; gl.muzzleVelocity = 50; gl.muzzleSpread = 0;
		gl.availableMagazine = new[] { nadeMag.GetComponent<Magazine>() };
		gun.AltFire = gl;
		Magazine nade = Make<Magazine>(nadeMag, new Vector3(6, 0, 0)), wrong = Make<Magazine>(MagPrefab("9mm", 15), new Vector3(7, 0, 0));
		Driver.Frames(1);
		// An empty launcher cannot fire.
		Assert.False(gun.CanFireAlt());
		FireGun main = fg;
		// With the main gun removed, PickItem reaches the launcher, which takes the 40mm round.
		gun.MainFire = null;
		Assert.Null(gun.PickItem(nade.objectData));
		gun.MainFire = main;
		// The 9mm magazine fits neither part and is handed back.
		Assert.Same(wrong.objectData, gun.PickItem(wrong.objectData));
		Assert.Equal("1", gun.GetAltStatString());
		// A 10 × 10 wall 40 m down range.
		GameObject wall = new GameObject("Wall", typeof(BoxCollider));
		wall.transform.position = new Vector3(0, 1.3f, 40);
		((BoxCollider)wall.collider).size = new Vector3(10, 10, 1);
		Driver.Press(KeyCode.Mouse1);
		Driver.Frames(1);
		// The alt shot adds one recoil, and the now empty launcher cannot fire again.
		Assert.True(fired == 1 && !gun.FireAltGun());
		FlyGrenade flying = Find<FlyGrenade>();
		Assert.Equal(50, flying.rigidbody.velocity.z, 1);
		// Within 60 frames the round has hit the wall and been destroyed, leaving its blast
		// between 38 and 40 m.
		Driver.Frames(60);
		Assert.False(flying);
		Assert.InRange(Find<Bomb>().transform.position.z, 38, 40);
	}

	// C3
	[Fact]
	public void ItemsMoveBetweenFieldCargoPocketAndHand()
	{
		Load();
		Assert.Null(gun.PickItem(magA.objectData));
		// The loaded magazine is inside the gun with its collider off.
		Assert.True(magA.objectData.exist == existType.isInObject && !magA.centerTransform.collider.enabled);
		// Moved within the player's reach for E.
		gun.transform.position = new Vector3(1, 0, 0);
		Driver.Press(KeyCode.E);
		Driver.Frames(1);
		Assert.Equal(existType.isInCharacterPocket, gun.objectData.exist);
		// In the pocket the gun is disabled and kinematic, with its collider off.
		Assert.True(!gun.enabled && gun.centerTransform.rigidbody.isKinematic && !gun.centerTransform.collider.enabled);
		// Alpha1 takes it into the hand at (0, 1.3, 0.3), with the fire script and laser on.
		Driver.Press(KeyCode.Alpha1);
		Driver.Frames(1);
		Assert.True(player.handItem == gun.objectData && player.pocketItems.Length == 0 && gun.objectData.exist == existType.isInPlayerHand);
		Assert.Equal(new Vector3(0, 1.3f, 0.3f), gun.transform.position);
		Assert.True(fg.enabled && fg.LaserEffect.gameObject.activeSelf);
		Assert.Equal(new[] { "Rifle(30)", "Rifle\n(30)" }, new[] { gun.GetObjNameShort(), gun.GetObjNameLong() });
		magA.shellCount = 20;
		// Dropping C onto the gun exchanges rounds: afterwards A holds 30 and C holds 20.
		Assert.True(gun.HasDnDFunction(magC));
		gun.DoDnDFunction(magC);
		Assert.True(magA.shellCount == 30 && magC.shellCount == 20);
		// G drops the gun to the field: physics back on, fire script and laser off.
		Driver.Press(KeyCode.G);
		Driver.Frames(1);
		Assert.True(player.handItem == null && gun.objectData.exist == existType.isInField && gun.transform.parent == null);
		Assert.True(gun.centerTransform.collider.enabled && !gun.centerTransform.rigidbody.isKinematic);
		Assert.False(fg.enabled || fg.LaserEffect.gameObject.activeSelf);
	}

	/// <summary>
	/// Puts the enemy 1 m ahead and the friend next to him, both in reach, then starts the named
	/// melee and lets 5 frames pass.
	/// </summary>
	static void Melee(string tag)
	{
		enemy.transform.position = new Vector3(0, 0, 1);
		friend.transform.position = new Vector3(0.5f, 0, 0.8f);
		Driver.Frames(2);
		player.GetComponent<MeleeManager>().InitiatingMelee(tag);
		Driver.Frames(5);
	}

	// C4
	[Fact]
	public void StrikeHurtsTheEnemyInReachWithAHitSoundButNotAFriend()
	{
		Load();
		float e = Hp(enemy), f = Hp(friend);
		Melee("NormalMelee");
		// MeleeFireNow lands the strike, and only the enemy loses health.
		player.GetComponent<MeleeManager>().MeleeFireNow();
		Driver.Frames(2);
		Assert.True(Hp(enemy) < e && Hp(friend) == f);
		AudioSource sound = player.GetComponent<MeleeManager>().meleeCollider[0].audioSource;
		Assert.True(sound.clip.name == "Hit" && sound.isPlaying);
	}

	// C4 rule: a tackle captures the enemy it touches, who is held until his escape progress passes 1.
	[Fact]
	public void TackleMountsTheEnemyUntilHeEscapes()
	{
		Load();
		float e = Hp(enemy);
		Melee("TackleMelee");
		MeleeManager me = player.GetComponent<MeleeManager>(), him = enemy.GetComponent<MeleeManager>();
		// The tackle hurts and captures: the player is mounting, and the enemy is mounted and
		// frozen.
		Assert.True(Hp(enemy) < e && (bool)me.IsMounting() && (bool)him.IsMounted());
		Assert.Equal(RigidbodyConstraints.FreezeAll, him.MountPositionRoot.rigidbody.constraints);
		// The nearby friend's melee manager ends up disabled.
		Assert.False(friend.GetComponent<MeleeManager>().enabled);
		new GameObject("GUI").AddComponent<MeleeManagerGUI>().meleeManager = him;
		him.AddProgress(0.6f);
		Driver.Frames(1);
		Assert.Contains(Driver.Controls, c => c.Text == "prog 0.6");
		// 0.6 + 0.6 = 1.2 passes 1, so both are freed and the freeze is lifted.
		him.AddProgress(0.6f);
		Driver.Frames(1);
		Assert.False((bool)me.IsMounting() || (bool)him.IsMounted());
		Assert.Equal(RigidbodyConstraints.None, him.MountPositionRoot.rigidbody.constraints);
	}

	// C4 rule: death ends being held: the holder lets go of a captive who dies.
	[Fact]
	public void AHeldEnemyWhoDiesIsLetGo()
	{
		Load();
		Melee("TackleMelee");
		MeleeManager me = player.GetComponent<MeleeManager>(), him = enemy.GetComponent<MeleeManager>();
		Assert.True((bool)me.IsMounting());
		// YouAreKilled sent to the captive makes the holder let go within a frame.
		enemy.BroadcastMessage("YouAreKilled");
		Driver.Frames(1);
		Assert.False((bool)me.IsMounting() || (bool)him.IsMounted());
	}

	// C5 (a listener on the sound layer alone hears the blast too)
	[Fact]
	public void ThrownGrenadeBlastsAfterItsFuseByDistance()
	{
		Load(() =>
		{
			GameObject bomb = Driver.Prefab("Blast", typeof(Bomb));
			Bomb b = bomb.GetComponent<Bomb>();
			// A hit layer of -1 is a mask of every layer; radius 12, damage 60, push power 600.
			b.hitLayer = -1; b.explosionRadius = 12; b.damagePower = 60; b.power = 600;
			GameObject nade = Driver.Prefab("Grenade", typeof(Rigidbody), typeof(ThrowGrenade));
			nade.rigidbody.useGravity = false;
			nade.GetComponent<ThrowGrenade>().bomb = bomb;
			nade.GetComponent<ThrowGrenade>().bombAfterSeconds = 1;
			Throw t = player.gameObject.AddComponent<Throw>();
			t.grenadeObject = nade; t.keyCode = KeyCode.G;
			// The friend stands 16 m ahead, farther from the blast than the enemy at 10.
			friend.transform.position = new Vector3(0, 0, 16);
		});
		// A free crate to the right of the throw line, for the blast to push.
		GameObject crate = new GameObject("Crate", typeof(BoxCollider), typeof(Rigidbody));
		crate.rigidbody.useGravity = false;
		crate.transform.position = new Vector3(2, 1, 8);
		float e = Hp(enemy), f = Hp(friend);
		EarSim ear = player.GetComponent<AliceHealthManager>().earSim;
		Driver.Press(KeyCode.G);
		// After 58 frames there is no blast yet, and the grenade has flown past 7 m.
		Driver.Frames(58);
		Assert.Null(Find<Bomb>());
		ThrowGrenade thrown = Find<ThrowGrenade>();
		Assert.True(thrown.transform.position.z > 7);
		// Eight frames later the grenade is gone and its bomb exists.
		Driver.Frames(8);
		Assert.False(thrown);
		Bomb blast = Find<Bomb>();
		Assert.True(Find<CameraShake>().enabled);
		float near = e - Hp(enemy), far = f - Hp(friend);
		// The nearer enemy loses more than 1.5 times what the friend loses, and the friend still
		// loses some.
		Assert.True(near > 1.5f * far && far > 0, near + " " + far);
		float level = ear.nowLevel;
		Assert.InRange(level, 0.7f, 0.95f);
		Driver.Frames(2);
		Assert.True(crate.rigidbody.velocity.x > 0);
		// A second blast with no damage and no hit layer, only sound on every layer, still drops
		// the player's hearing below half.
		Bomb bang = Make<Bomb>(blast.gameObject, new Vector3(0, 1, 1));
		bang.damagePower = 0; bang.hitLayer = 0; bang.soundLayer = -1;
		Driver.Frames(2);
		Assert.True(ear.nowLevel < level / 2);
	}

	// C5 rule: a smoke grenade smokes after its delay, hides its model when done and goes once the smoke has cleared.
	[Fact]
	public void SmokeGrenadeSmokesThenHidesAndGoes()
	{
		Load();
		GameObject prefab = Driver.Prefab("Smoke", typeof(MeshRenderer), typeof(ParticleSystem), typeof(SmokeNadeEmit));
		ParticleSystem ps = prefab.GetComponent<ParticleSystem>();
		// Looping emission of 30 per second with 1 s particles; the smoke starts at 0.5 s and ends
		// at 2 s.
		ps.emissionRate = 30; ps.loop = true; ps.playOnAwake = true; ps.startLifetime = 1;
		SmokeNadeEmit s = prefab.GetComponent<SmokeNadeEmit>();
		s._emitter = ps; s.startTime = 0.5f; s.endTime = 2;
		GameObject smoke = Make<Transform>(prefab, Vector3.zero).gameObject;
		// Nothing is emitted before the start time.
		Driver.Frames(20);
		Assert.Equal(0, smoke.particleSystem.particleCount);
		Driver.Frames(60);
		Assert.True(smoke.particleSystem.particleCount > 10);
		// After the end time the model is hidden.
		Driver.Frames(100);
		Assert.False(smoke.renderer.enabled);
		// The object goes once the last particles have died.
		Driver.Frames(70);
		Assert.False(smoke);
	}

	// C6 (the arms turn to lie along the body's motion)
	[Fact]
	public void KnockedOutGetsUpButKilledStaysDown()
	{
		Load(() =>
		{
			RagdollFeedback fb = friend.gameObject.AddComponent<RagdollFeedback>();
			fb.rootRigid = friend.transform.Find("BodyUp").rigidbody;
			fb.leftShoulder = friend.transform.Find("ArmLeft").rigidbody; fb.rightShoulder = friend.transform.Find("ArmRight").rigidbody;
			// The arms point down along the body, and the feedback starts disabled.
			fb.leftArmDirection = fb.rightArmDirection = Vector3.down;
			fb.enabled = false;
			friend.gameObject.AddComponent<Stopped>();
		});
		death_ragdoll rd = friend.GetComponent<AdvancedHealthManager>().ragdoller;
		RagdollFeedback arms = friend.GetComponent<RagdollFeedback>();
		Rigidbody arm = arms.leftShoulder;
		// Starting the ragdoll enables arm feedback and frees the arm bodies.
		rd.StartRagdoll();
		Assert.True(rd.ragdolling && arms.enabled && !arm.isKinematic);
		// The body moves forward at 3 m/s: within 3 frames the arm turns more than 5°, and within
		// 33 its down axis lies within 5° of the motion.
		arms.rootRigid.velocity = Vector3.forward * 3;
		Quaternion before = arm.rotation;
		Driver.Frames(3);
		Assert.True(Quaternion.Angle(before, arm.rotation) > 5);
		Driver.Frames(30);
		Assert.True(Vector3.Angle(arm.transform.TransformDirection(Vector3.down), arms.rootRigid.velocity) < 5);
		// CrossFadeRagdoll(2) ends the feedback; 130 frames later the body stands with kinematic
		// arms, and Stopped recorded that it stopped face up.
		rd.CrossFadeRagdoll(2);
		Assert.False(arms.enabled);
		Driver.Frames(130);
		Assert.True(!rd.ragdolling && arm.isKinematic && friend.GetComponent<Stopped>().faceUp);
		// Once killed, the body is still ragdolled after 300 frames.
		friend.BroadcastMessage("YouAreKilled");
		Driver.Frames(300);
		Assert.True(rd.ragdolling && !arm.isKinematic);
	}

	// C6 rule: an AI's death ragdoll takes the body from its mover, animator, collider and animation; the player lives on.
	[Fact]
	public void AiDeathRagdollHandsTheBodyToPhysics()
	{
		Load();
		GameObject prefab = Driver.Prefab("AIBody", typeof(Animation), typeof(CapsuleCollider), typeof(FPSRoleManager), typeof(NaviMeshMover), typeof(MeshMoveAnimator), typeof(Death_ragdoll_AI));
		Death_ragdoll_AI p = prefab.GetComponent<Death_ragdoll_AI>();
		// The ragdoll is given its root, collider, animation, two bone bodies, and the mover and
		// animator scripts, which start off in the prefab.
		p.root = prefab; p.collid = prefab.collider; p.animComp = prefab.animation;
		p.rigids = Enumerable.Range(0, 2).Select(i => Child(prefab, "Bone" + i, typeof(BoxCollider), typeof(Rigidbody)).rigidbody).ToArray();
		p.controllScript = prefab.GetComponent<NaviMeshMover>(); p.animScript = prefab.GetComponent<MeshMoveAnimator>();
		p.controllScript.enabled = p.animScript.enabled = false;
		Death_ragdoll_AI d = Make<Death_ragdoll_AI>(prefab, new Vector3(5, 0, 5));
		Driver.Frames(2);
		// While alive, the bones are kinematic.
		Assert.True(d.rigids.All(b => b.isKinematic));
		// The scripts are turned on so the death can be seen turning them off.
		d.controllScript.enabled = d.animScript.enabled = true;
		d.BroadcastMessage("YouAreKilled");
		// The AI's death leaves the player's state unchanged.
		Assert.Equal(PlayerStates.Alive, GameManager.PlayerState);
		Assert.True(d.rigids.All(b => !b.isKinematic));
		Assert.False(d.controllScript.enabled || d.animScript.enabled || d.collider.enabled || d.animation.enabled);
	}

	// C7
	[Fact]
	public void FlashRecoilNightVisionScopeAndDetachedRigid()
	{
		Arm();
		// CameraUpWhenFire pitches the camera from the controller's recoil.
		GameObject.Find("Camera").AddComponent<CameraUpWhenFire>().tpsc = controller;
		Driver.Frames(1);
		gun.PulledFirstTrigger(-1);
		// On the shot the flash and its light are on and the stealth value is 2; two frames later
		// both are off and stealth is back to 1.
		Assert.True(fg.FireEffect.flashing && fg.FireEffect._light.enabled && gun.GetCurrentStealth() == 2);
		Driver.Frames(2);
		Assert.True(!fg.FireEffect._light.enabled && !fg.FireEffect.Model.enabled && gun.GetCurrentStealth() == 1);
		// 357.7° of pitch is the camera turned 2.3° upward.
		Assert.Equal(357.7f, GameObject.Find("Camera").transform.localEulerAngles.x, 1);
		// A FlashOneFrame object is gone after one frame.
		Make<Transform>(Driver.Prefab("Spark", typeof(FlashOneFrame)), Vector3.zero);
		Driver.Frames(1);
		Assert.Null(GameObject.Find("Spark(Clone)"));
		GameObject nv = new GameObject("NV", typeof(NightVisionToggle), typeof(NightVisionEffect), typeof(Light));
		nv.GetComponent<NightVisionToggle>().activeWhenOn = nv.GetComponent<NightVisionEffect>();
		nv.GetComponent<NightVisionToggle>().activeWhenOff = nv.light;
		nv.GetComponent<NightVisionEffect>().enabled = false;
		// B toggles night vision: the effect comes on and the plain light goes off.
		Driver.Press(KeyCode.B);
		Driver.Frames(1);
		Assert.True(nv.GetComponent<NightVisionEffect>().enabled && !nv.light.enabled);
		ScopeDrawer scope = new GameObject("Scope", typeof(GUITexture), typeof(ScopeDrawer)).GetComponent<ScopeDrawer>();
		scope.ScopeTexture = new Texture2D(4, 4);
		// Main puts the scope texture over the whole screen.
		scope.SendMessage("Main");
		Assert.Same(scope.ScopeTexture, scope.guiTexture.texture);
		Assert.Equal(new Rect(0, 0, Screen.width, Screen.height), scope.guiTexture.pixelInset);
		GameObject holder = Driver.Prefab("Holder");
		// The strap sits 1 m above a holder placed at (0, 0, 3); SimWorldRigid detaches it at its
		// world position (0, 1, 3).
		Child(holder, "Strap", typeof(SimWorldRigid)).transform.localPosition = Vector3.up;
		Make<Transform>(holder, new Vector3(0, 0, 3));
		Driver.Frames(1);
		Assert.Null(GameObject.Find("Strap").transform.parent);
		Assert.Equal(0, Vector3.Distance(new Vector3(0, 1, 3), GameObject.Find("Strap").transform.position), 3);
	}

	// C7 rule: water lifts a body by its volume and fogs the camera inside it; a prone collider slides its controller out of what it touches.
	[Fact]
	public void WaterLiftsByVolumeAndProneColliderSlidesOut()
	{
		Load();
		GameObject water = new GameObject("Water", typeof(BoxCollider), typeof(waterEffects));
		((BoxCollider)water.collider).size = new Vector3(20, 4, 20);
		water.collider.isTrigger = true;
		// Three bodies, a unit box, a sphere and a capsule, 3 m apart inside the water box.
		Rigidbody[] bodies = new[] { typeof(BoxCollider), typeof(SphereCollider), typeof(CapsuleCollider) }.Select((t, i) => new GameObject("Body" + i, t, typeof(Rigidbody)).rigidbody).ToArray();
		for (int i = 0; i < 3; i++) { bodies[i].useGravity = false; bodies[i].transform.position = new Vector3(3 * i - 3, 0, 0); }
		((SphereCollider)bodies[1].collider).radius = ((CapsuleCollider)bodies[2].collider).radius = 0.5f;
		((CapsuleCollider)bodies[2].collider).height = 2;
		Driver.Frames(3);
		Assert.True(bodies[0].velocity.y > 0);
		// Lift follows volume. The box is 1 m³. A sphere of radius 0.5 is 4/3·π·0.125 ≈ 0.524. A
		// capsule of radius 0.5 and height 2 is a 1 m cylinder, π·0.25 ≈ 0.785, plus that sphere,
		// ≈ 1.309.
		Assert.Equal(0.524f, bodies[1].velocity.y / bodies[0].velocity.y, 3);
		Assert.Equal(1.309f, bodies[2].velocity.y / bodies[0].velocity.y, 3);
		GameObject prone = new GameObject("Prone", typeof(CharacterController), typeof(BoxCollider), typeof(Rigidbody), typeof(ProneCollider));
		prone.GetComponent<ProneCollider>().targetController = prone.GetComponent<CharacterController>();
		prone.rigidbody.useGravity = false;
		// The prone box spans y 1.7 to 2.7 and overlaps the floor box, whose top is at 2.0, so it
		// must end up higher than it started.
		prone.transform.position = new Vector3(0, 2.2f, 20);
		GameObject floor = new GameObject("Floor", typeof(BoxCollider));
		floor.transform.position = new Vector3(0, 1.5f, 20);
		Driver.Frames(10);
		Assert.True(prone.transform.position.y > 2.2f);
	}
}
