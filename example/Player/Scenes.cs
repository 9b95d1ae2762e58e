// The host's scenes: each builds what the game's scene holds, with the inspector values a scene would hold and blank placeholder art.
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// These strings are both the keys Driver.Register binds the builders to and the level names
	/// handed to the title and editor menus, so a change here affects both.
	/// </summary>
	public const string Title = "title", CharacterEdit = "CharacterEdit", Dungeon = "Dungeon", Story = "Story";

	public static void Register()
	{
		Driver.Register(Title, BuildTitle);
		Driver.Register(CharacterEdit, BuildCharacterEdit);
		Driver.Register(Dungeon, BuildDungeon);
		// Story registers a builder that creates nothing, so loading it gives an empty scene.
		Driver.Register(Story, () => { });
	}

	// The single missions offered on the title, as the mission files the inspector would hand it.
	public static FieldData[] Missions = { new FieldData(Dungeon, "Dungeon Patrol", "Search the underground halls and reach the goal.") };

	/// <summary>
	/// Packs a mission the way the title takes its mission files: BinaryFormatter serializes the
	/// FieldData into bytes, which are wrapped as a TextAsset named after missionTitle. Serialize
	/// throws if FieldData or anything it holds is not serializable.
	/// </summary>
	public static TextAsset MissionFile(FieldData mission)
	{
		MemoryStream stream = new MemoryStream();
		new BinaryFormatter().Serialize(stream, mission);
		return Driver.MakeTextAsset(mission.missionTitle, stream.ToArray());
	}

	public static keydata[] DefaultKeyBinds()
	{
		// Every line that is not blank and does not start with # is one binding of nine fields
		// split on single spaces: name, pos, altpos, neg, altneg, the Joys axis, the invert flag,
		// sensitivity and dead zone. A doubled space shifts the fields, and a short line or an
		// unknown key or axis name throws. Both floats use the invariant culture, so a decimal
		// point reads the same on any locale.
		return ((TextAsset)Resources.Load("DefaultKeyBinds")).text.Split('\n')
			.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#"))
			.Select(l => l.Split(' ')).Select(f => new keydata {
				name = f[0], pos = Key(f[1]), altpos = Key(f[2]), neg = Key(f[3]), altneg = Key(f[4]),
				axs = (Joys)Enum.Parse(typeof(Joys), f[5]), axsInv = bool.Parse(f[6]),
				axsSens = float.Parse(f[7], System.Globalization.CultureInfo.InvariantCulture),
				axsdead = float.Parse(f[8], System.Globalization.CultureInfo.InvariantCulture) }).ToArray();
	}
	/// <summary>
	/// Enum.Parse without ignoreCase, so names in the bind file must match KeyCode's spelling and
	/// case exactly, unlike the host's key command.
	/// </summary>
	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name); }

	// The random dungeon (the title's ChallengeLevel): Map_Generator builds it from GameManager.MapSeed with blank tiles (each with its floor)
	// and places the player; the field master spawns the items that the tiles' FieldObjects register (beside the start, a loaded rifle and
	// magazines) and shows the level's messages; the options, the pause menu, the cursor lock, screenshots and the play time as a level holds them.
	static void BuildDungeon()
	{
		// The camera is made and tagged MainCamera first because PlayerPrefab reaches it through
		// Camera.main. Its MotionBlur is handed to the health GUI as tiredVisibleSim further down.
		GameObject camera = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener), typeof(MotionBlur));
		camera.tag = "MainCamera";
		BuildOptions();
		new GameObject("Menu", typeof(EscMenu), typeof(MouseLock), typeof(TakeScreenShots), typeof(PlayTimeCounter)).GetComponent<EscMenu>().customSkin = new GUISkin();
		BuildEffects();

		// This object holds the field master's parts: the message component and FieldManager here,
		// and ObjectManager and DynamicFieldManager added once the items and the player exist.
		GameObject master = new GameObject("FieldMaster", typeof(VellatiaMessage));
		master.tag = "SectorMaster";
		FieldManager field = master.AddComponent<FieldManager>();

		// The CharacterController goes on the prefab before Instantiate, so the copy has it.
		// Height 1.8 with a center of 0.9 puts the capsule's bottom at 0.9 − 1.8/2 = 0, the
		// object's origin, and its top at 1.8.
		GameObject prefab = PlayerPrefab();
		CharacterController body = prefab.AddComponent<CharacterController>();
		body.radius = 0.3f;
		body.height = 1.8f;
		body.center = new Vector3(0f, 0.9f, 0f);
		GameObject player = (GameObject)UnityEngine.Object.Instantiate(prefab);
		player.name = "Player";
		FPSRoleManager role = player.GetComponent<FPSRoleManager>();
		role.soldier.gameObject = player;
		role.fieldManager = field;
		// The player's soldier is the field's only soldier.
		field.Soldiers = new[] { role.soldier };
		ThirdPersonController controller = player.GetComponent<ThirdPersonController>();
		player.GetComponent<AliceHealthManager>().Stamina = 1000;
		HealthManagerGUI gui = player.AddComponent<HealthManagerGUI>();
		gui.healthManager = player.GetComponent<AliceHealthManager>();
		gui._thirdPersonController = controller;
		gui.tiredVisibleSim = camera.GetComponent<MotionBlur>();
		gui.healthColor = new Gradient();
		// The health colour runs from red at 0 to green at 1, so 0.5 evaluates to an even mix of
		// the two. The single alpha key keeps it opaque.
		gui.healthColor.SetKeys(new[] { new GradientColorKey(Color.red, 0f), new GradientColorKey(Color.green, 1f) }, new[] { new GradientAlphaKey(1f, 0f) });
		MouseOrbit orbit = camera.AddComponent<MouseOrbit>();
		orbit.target = player.transform;
		// Transform.Find with a plain name searches only direct children. It therefore finds the
		// Head damage part that Character put under the root, not the avatar's Head bone nested
		// under Model, Hips and Spine.
		orbit.targetWhenFreeLook = player.transform.Find("Head");
		orbit._thirdPersonController = controller;
		orbit._deathRagdoll = player.GetComponent<death_ragdoll>();
		orbit.meleeManager = player.GetComponent<MeleeManager>();
		camera.AddComponent<CameraUpWhenFire>().tpsc = controller;

		// The loose magazine item carries the same kind string, "556", as the magazine loaded into
		// the rifle below.
		GameObject magazine = Driver.Prefab("Magazine", typeof(BoxCollider), typeof(Rigidbody), typeof(Magazine), typeof(ItemRotate));
		magazine.GetComponent<Magazine>().typeName = "556";
		magazine.GetComponent<ItemRotate>().speed = 90;
		GameObject rifle = RiflePrefab(magazine);
		// The rifle's own magazine rides inside it. It is marked isInObject, its collider is off
		// and its rigidbody is kinematic, so physics neither collides nor moves it apart from the
		// gun. It is set as currentMag, so the rifle starts loaded.
		Magazine loaded = Child(rifle, "Magazine", typeof(BoxCollider), typeof(Rigidbody), typeof(Magazine)).GetComponent<Magazine>();
		loaded.typeName = "556";
		loaded.objectData = new InfieldObject { exist = existType.isInObject };
		loaded.collider.enabled = false;
		loaded.rigidbody.isKinematic = true;
		rifle.GetComponent<FireGun>().currentMag = loaded;
		// The order of objDatas matters: entry 0 is the magazine and entry 1 the rifle. These are
		// the numbers the start tile's InfieldObject types use below, which lists two magazines
		// and one rifle.
		master.AddComponent<ObjectManager>().objDatas = new[] { new ObjData { prefab = magazine, GUIIcon = "Magazine.png" }, new ObjData { prefab = rifle, GUIIcon = "Rifle.png" } };
		master.AddComponent<DynamicFieldManager>().player = player;

		Map_Generator map = new GameObject("Map").AddComponent<Map_Generator>();
		// Each tile slot gets a blank Tile with a floor. Walls, doors, the roof and the floor
		// container are plain prefabs without a floor.
		map.stop = Tile("stop");
		map.straight = Tile("straight");
		map.curve = Tile("curve");
		map.threeWay = Tile("threeWay");
		map.fourWay = Tile("fourWay");
		map.StiarUp = Tile("StiarUp");
		map.StiarDown = Tile("StiarDown");
		map.smallRoom = Tile("smallRoom");
		map.start = Tile("start", typeof(FieldObjects));
		// A magazine at (2, 0.5, 3) with Ammo 12, a second one at (−2, 0.5, 3) turned 45° about Y,
		// and the rifle at (0, 0.5, 1).
		map.start.GetComponent<FieldObjects>().thisField = new[] {
			new InfieldObject { type = 0, position = new Vector3S(new Vector3(2, 0.5f, 3)), Ammo = 12 },
			new InfieldObject { type = 0, position = new Vector3S(new Vector3(-2, 0.5f, 3)), rotation = new Vector3S(new Vector3(0, 45, 0)) },
			new InfieldObject { type = 1, position = new Vector3S(new Vector3(0, 0.5f, 1)) } };
		map.savePoint = Tile("savePoint", typeof(BoxCollider), typeof(SavePoint));
		// Tile adds the floor BoxCollider first and the one named in components second. Index 1
		// therefore becomes the trigger, and the floor at index 0 stays solid.
		map.savePoint.GetComponents<BoxCollider>()[1].isTrigger = true;
		map.savePoint.GetComponent<SavePoint>().fieldManager = field;
		map.savePoint.GetComponent<SavePoint>().customSkin = new GUISkin();
		map.goal = Tile("goal");
		map.BigRoom = Tile("BigRoom");
		map.BigRoomWall = Driver.Prefab("BigRoomWall");
		map.BigRoomDoor = Driver.Prefab("BigRoomDoor");
		map.HugeRoomFloor = Tile("HugeRoomFloor");
		map.HugeRoomRoof = Driver.Prefab("HugeRoomRoof");
		map.HugeRoomBridge = Tile("HugeRoomBridge");
		map.HugeRoomCatWalk = Tile("HugeRoomCatWalk");
		map.HugeRoomWall = Driver.Prefab("HugeRoomWall");
		map.HugeRoomDoor = Driver.Prefab("HugeRoomDoor");
		map.FloorContainer = Driver.Prefab("Floor");
		// The generator gets the live player instance, not the prefab.
		map.player = player;
	}

	// A blank tile: its floor is a box whose top is the tile's ground.
	static GameObject Tile(string name, params Type[] components)
	{
		// BoxCollider comes first, so GetComponent below returns the floor even when components
		// add a second BoxCollider.
		GameObject tile = Driver.Prefab(name, new[] { typeof(BoxCollider) }.Concat(components).ToArray());
		BoxCollider floor = tile.GetComponent<BoxCollider>();
		floor.size = new Vector3(15f, 0.2f, 15f);
		// A box 0.2 high centred at y −0.1 spans −0.2 to 0, so the tile's ground lies at its
		// origin's height; the floor is 15 by 15.
		floor.center = new Vector3(0f, -0.1f, 0f);
		return tile;
	}

	public static GameObject Child(GameObject parent, string name, params Type[] types)
	{
		GameObject c = Driver.Prefab(name, types);
		// Assigning transform.parent keeps the world position, so callers that need a spot
		// relative to the parent set localPosition afterwards.
		c.transform.parent = parent.transform;
		return c;
	}

	// The effect pools a level holds (EffectManager): hit effects and shells.
	public static EffectManager BuildEffects()
	{
		GameObject hit = Driver.Prefab("HitEffect", typeof(EffectSwitcher), typeof(HitEffectManager), typeof(EffectActvateManager));
		HitEffectData d = hit.GetComponent<HitEffectManager>().thisObject;
		d.frontSideParticle = Child(hit, "Front", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		d.backSideParticle = Child(hit, "Back", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		d.SoundObject = Child(hit, "Sound", typeof(AudioSource), typeof(AudioVolumer)).GetComponent<AudioSource>();
		d.playClip = new AudioClip();
		// The name Default is the one the rifle's bullet asks for in HitEffects and FireGun asks
		// for in shellObjName, so renaming it here means renaming it there too.
		hit.GetComponent<EffectSwitcher>().Effects = new[] { new EffectData { name = "Default", @object = Child(hit, "Default") } };
		EffectManager effects = new GameObject("Effects").AddComponent<EffectManager>();
		effects.ShellObject = Driver.Prefab("Shell", typeof(Rigidbody), typeof(EffectSwitcher), typeof(EffectActvateManager));
		effects.ShellObject.GetComponent<EffectSwitcher>().Effects = new[] { new EffectData { name = "Default", @object = Child(effects.ShellObject, "Default") } };
		effects.HitEffectObject = hit;
		effects.shellMaxCount = effects.HitEffectMaxCount = 3;
		return effects;
	}

	/// <summary>
	/// These three arrays are parallel. Character's loop reads them with one index, in the same
	/// order as its parts array. partSpots are offsets from the root: the head at 1.7, the upper
	/// body and arms at 1.3, the lower body at 0.9 and the legs at 0.4, with the arms at x ±0.4 and
	/// the legs at ±0.15.
	/// </summary>
	static readonly string[] partNames = { "Head", "BodyUp", "BodyDown", "ArmLeft", "ArmRight", "LegLeft", "LegRight" };
	static readonly DamageParts[] partTargets = { DamageParts.Head, DamageParts.UpBody, DamageParts.DownBody, DamageParts.LeftArm, DamageParts.RightArm, DamageParts.LeftLeg, DamageParts.RightLeg };
	public static readonly Vector3[] partSpots = { new Vector3(0, 1.7f, 0), new Vector3(0, 1.3f, 0), new Vector3(0, 0.9f, 0), new Vector3(-0.4f, 1.3f, 0), new Vector3(0.4f, 1.3f, 0), new Vector3(-0.15f, 0.4f, 0), new Vector3(0.15f, 0.4f, 0) };

	// A character prefab: the root with its health manager and ragdoll, its animated model, one child per body part with a collider and a BulletDamage.
	public static GameObject Character<T>(AITeam side, AIEntireHealthData body, Type damage) where T : HealthManager
	{
		GameObject root = Driver.Prefab(typeof(T).Name, typeof(FPSRoleManager), typeof(death_ragdoll), typeof(T));
		root.GetComponent<FPSRoleManager>().soldier = new Soldier { side = side };
		death_ragdoll ragdoll = root.GetComponent<death_ragdoll>();
		ragdoll.animComp = Child(root, "Model", typeof(Animation)).animation;
		ragdoll.animationRoot = root.transform;
		// Both recover clips are the same blank clip.
		ragdoll.recoverAnimationsUp = ragdoll.recoverAnimationsDown = new AnimationClip { name = "Recover" };
		HealthManager hm = root.GetComponent<T>();
		// T must be AliceHealthManager or AdvancedHealthManager, or the cast in the else branch
		// throws. For AliceHealthManager, body must also be an EntireHealthData, which
		// PlayerPrefab passes.
		if (hm is AliceHealthManager) { ((AliceHealthManager)hm).entireHealthData = (EntireHealthData)body; ((AliceHealthManager)hm).ragdoller = ragdoll; }
		else { ((AdvancedHealthManager)hm).entireHealthData = body; ((AdvancedHealthManager)hm).ragdoller = ragdoll; }
		System.Collections.Generic.List<Rigidbody> rigids = new System.Collections.Generic.List<Rigidbody>();
		PartHelthData[] parts = new[] { body.Head, body.BodyUp, body.BodyDown, body.ArmLeft, body.ArmRight, body.LegLeft, body.LegRight };
		for (int i = 0; i < partNames.Length; i++)
		{
			// damage must be BulletDamage or derive from it, because GetComponent<BulletDamage>
			// below needs to find it on every part.
			GameObject c = Child(root, partNames[i], typeof(BoxCollider), typeof(Rigidbody), damage);
			c.rigidbody.useGravity = false;
			rigids.Add(c.rigidbody);
			// This is set after Child because parenting keeps the world position.
			c.transform.localPosition = partSpots[i];
			((BoxCollider)c.collider).size = Vector3.one * 0.25f;
			c.GetComponent<BulletDamage>().thisPart = partTargets[i];
			// Each part's health data points at its single 0.25 cube collider and bleeds from it:
			// forward normally, upward once broken. maxBleeding is 1, and both blood-loss times
			// are 0.3.
			parts[i].cols = new[] { c.collider };
			parts[i].bleed = new BleedEffectData { from = c.transform, fwd = Vector3.forward };
			parts[i].bleedWhenBroke = new BleedEffectData { from = c.transform, fwd = Vector3.up };
			parts[i].maxBleeding = 1;
			parts[i].timeBloodLossMin = parts[i].timeBloodLossMax = 0.3f;
		}
		ragdoll.rigids = rigids.ToArray();
		// rigids[1] is BodyUp in partNames order, so the upper body becomes the ragdoll's root.
		ragdoll.rootRigid = rigids[1];
		return root;
	}

	// The player as a level holds it: the character that the keys control (ThirdPersonController; a level adds the CharacterController it walks
	// with), its melee and ears; its model is the avatar of the profile (its face looking at the main camera), with the gun hand, WeaponController,
	// which takes the events of the blank reload and de-jam clips, and the damage textures of its body.
	public static GameObject PlayerPrefab()
	{
		// This passes full player body data, so the EntireHealthData cast in Character holds.
		GameObject root = Character<AliceHealthManager>(AITeam.Blufor, new EntireHealthData(), typeof(BulletDamage));
		root.tag = "Player";
		FPSRoleManager role = root.GetComponent<FPSRoleManager>();
		role.isPlayer = true;
		role.soldier.ingameName = "Alicia";
		ThirdPersonController controller = root.AddComponent<ThirdPersonController>();
		// Model is the child that Character made for the Animation, and the avatar is built onto
		// it rather than onto a new object.
		GameObject model = root.transform.Find("Model").gameObject;
		model.AddComponent<WeaponController>();
		AliceHealthManager hm = root.GetComponent<AliceHealthManager>();
		// Camera.main must already find a camera tagged MainCamera, or reading its transform
		// throws; BuildDungeon makes its camera before calling this.
		CharactorCustomize avatar = BuildAvatar(model.name, Camera.main.transform, model);
		avatar.healthManager = hm;
		hm._face = avatar.GetComponent<Facial_Motion>();
		hm._face.healthManager = hm;
		ApplyDamageTexture damage = model.AddComponent<ApplyDamageTexture>();
		damage._healthManager = hm;
		damage.charaCustom = avatar;
		damage.DamageMaterials = avatar.allMat;
		// Each of the avatar's nine materials gets all seven *Prog floats set to 1.
		foreach (Material mat in damage.DamageMaterials)
			foreach (string part in new[] { "_HeadProg", "_UpBodyProg", "_DownBodyProg", "_RightArmProg", "_LeftArmProg", "_RightLegProg", "_LeftLegProg" }) mat.SetFloat(part, 1f);
		// The weapon hangs from a Hand child placed 1.3 up and 0.3 forward in the model.
		controller.weaponHanging = Child(model, "Hand").transform;
		controller.weaponHanging.localPosition = new Vector3(0f, 1.3f, 0.3f);
		Animation animation = model.animation;
		// Clip spaces its events evenly. SwapReload (2 s, four events) fires them at 0.4, 0.8, 1.2
		// and 1.6 s, EmptyReload (three events) at 0.5, 1.0 and 1.5 s, and DeJam's single event at
		// 0.5 s.
		controller.motions.SwapReloadAnimation = Clip(animation, "SwapReload", 2f, "CatchMag", "FullAutoReload", "SetMag", "MagazineTap");
		controller.motions.EmptyReloadAnimation = Clip(animation, "EmptyReload", 2f, "CatchMag", "FullAutoReload", "SetMag");
		controller.motions.deJamAnimation = Clip(animation, "DeJam", 1f, "BoltAction");
		controller.motions.StandingUpFromDownToStand = Clip(animation, "StandUp", 1f);
		hm._thirdPersonController = controller;
		// One Blood prefab serves all four bleed levels.
		hm.bleedEffect = hm.mediumBleedEffect = hm.heavyBleedEffect = hm.DeadlyBleedEffect = Driver.Prefab("Blood");
		hm.partBrokeEffect = Driver.Prefab("Gore");
		hm.earSim = root.AddComponent<EarSim>();
		hm.earSim.buzzingAudio = root.AddComponent<AudioVolumer>();
		hm.closeBulletEffect = root.AddComponent<CloseBulletEffect>();
		hm.closeBulletEffect.soundEffects = new[] { new audioData { clip = new AudioClip { name = "Whizz" } } };
		hm.closeBulletEffect._player = root.AddComponent<AudioSource>();
		// BuildDungeon hands this melee manager to the camera's MouseOrbit.
		root.AddComponent<MeleeManager>().fpsRoleManager = role;
		return root;
	}

	// The rifle as its prefab holds it (Weapon, FireGun and its bullet, sounds, flash, smoke and laser), taking magazines of the given kind.
	public static GameObject RiflePrefab(GameObject magazine)
	{
		GameObject g = Driver.Prefab("Rifle", typeof(Weapon), typeof(FireGun));
		Weapon w = g.GetComponent<Weapon>();
		FireGun f = g.GetComponent<FireGun>();
		// The rifle starts in semi-auto with both semi and full auto enabled. The crouch recoil of
		// 0.01 is half the stand recoil of 0.02, and FireStamina is 2.
		w.MainFire = f; w.inGameName = "Rifle"; w.gripType = GripMode.Rifle; w.fireMode = FireMode.Semi; w.enableSemiAuto = w.enableFullAuto = true;
		w.standRecoil = 0.02f; w.crouchRecoil = 0.01f; w.FireStamina = 2;
		// Body is a box 0.1 wide, 0.2 high and 0.9 long along Z, the same axis as MuzzleVector.
		w.centerTransform = Child(g, "Body", typeof(BoxCollider), typeof(Rigidbody)).transform;
		((BoxCollider)w.centerTransform.collider).size = new Vector3(0.1f, 0.2f, 0.9f);
		w.thisMagazine = new[] { Child(g, "MagModel", typeof(MeshRenderer)) };
		w.ClipOutSound = Driver.Prefab("ClipOut"); w.ClipInSound = Driver.Prefab("ClipIn"); w.MagazineTapSound = Driver.Prefab("Tap");
		f.WeaponScript = w;
		// availableMagazine lists only the given prefab's Magazine, so that object must carry one
		// or this entry is null.
		f.availableMagazine = new[] { magazine.GetComponent<Magazine>() };
		Bullet b = Driver.Prefab("Bullet556", typeof(Bullet)).GetComponent<Bullet>();
		b.wallCollider = b.SuppressCollider = -1;
		// ricochetRarelty is 0, and the hit effect is Default, the name BuildEffects' switcher
		// provides.
		b.HitEffects = new[] { new HitEffectClass { ricochetRarelty = 0, EffectName = "Default" } };
		f.BulletModel = b.gameObject;
		f.SoundObject = Driver.Prefab("ShotSound", typeof(AudioSource), typeof(AISound));
		f.SoundObject.audio.clip = new AudioClip { name = "Shot", length = 0.5f };
		// minDistance 5 and maxDistance 200 set the range of the AudioSource's distance rolloff.
		f.SoundObject.audio.minDistance = 5; f.SoundObject.audio.maxDistance = 200;
		f.LaserEffect = Child(g, "Laser", typeof(Laser)).GetComponent<Laser>();
		f.FireEffect = Child(g, "Flash", typeof(MuzzleFireEffect), typeof(Light), typeof(MeshRenderer)).GetComponent<MuzzleFireEffect>();
		f.FireEffect._light = f.FireEffect.light; f.FireEffect.Model = f.FireEffect.renderer;
		f.FireSmokeEffect = Child(g, "Smoke", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		// The muzzle points along +Z, the port sits 0.5 forward of the rifle's origin, and shells
		// are thrown toward +X with length 2.
		f.MuzzleVector = Vector3.forward; f.MuzzlePort = new Vector3(0, 0, 0.5f); f.EjectionConstantVector = Vector3.right * 2;
		f.canReload = true; f.shellObjName = "Default";
		f.triggerPullSound = Driver.Prefab("Click");
		return g;
	}

	static void BuildTitle()
	{
		// The title camera carries bloom and antialiasing, where the dungeon camera carries
		// MotionBlur.
		GameObject camera = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener), typeof(BloomAndLensFlares), typeof(AntialiasingAsPostEffect));
		camera.tag = "MainCamera";

		// The title and the editor each make their own GameManager; the dungeon makes none.
		AddGameManager();

		BuildOptions();

		// The title gets a LevelLoader prefab as levelLoadObject, where the editor hands over a
		// live object's component.
		GameObject loader = SetUpLevelLoader(Driver.Prefab("LevelLoader", typeof(LevelLoader)));

		TitleMenu title = new GameObject("TitleMenu").AddComponent<TitleMenu>();
		title.customSkin = new GUISkin();
		title.StoryLevel = Story;
		title.ChallengeLevel = Dungeon;
		title.CharaEditLevel = CharacterEdit;
		title.titleOfGame = "Alicia";
		title.levelLoadObject = loader;
		// Each entry of Missions becomes one serialized TextAsset, in array order.
		title.singleMissions = Missions.Select(MissionFile).ToArray();
	}

	// The "Options" object of the title and the levels: key bindings, the FPS counter and the options window.
	static void BuildOptions()
	{
		// The title and the dungeon build this the same way. The options window starts disabled.
		GameObject options = new GameObject("Options");
		options.AddComponent<VellatiaInput>().defaultkeyDatas = DefaultKeyBinds();
		options.AddComponent<FPS>().customSkin = new GUISkin();
		OptionManager optionManager = options.AddComponent<OptionManager>();
		optionManager.customSkin = new GUISkin();
		optionManager.enabled = false;
	}

	static GameManager AddGameManager()
	{
		GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
		manager.a = (TextAsset)Resources.Load("Keys/a");
		manager.b = (TextAsset)Resources.Load("Keys/b");
		return manager;
	}

	static GameObject SetUpLevelLoader(GameObject loader)
	{
		// A single blank 4×4 texture and a blank skin; the object is returned so that calls can
		// chain.
		loader.GetComponent<LevelLoader>().textures = new[] { new Texture2D(4, 4) };
		loader.GetComponent<LevelLoader>().guiSkin = new GUISkin();
		return loader;
	}

	// The character editor (the title's "Edit"): the avatar model turning on a right drag and idling, its face looking at the camera, the editor's menus.
	static void BuildCharacterEdit()
	{
		AddGameManager();

		GameObject camera = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener));
		camera.tag = "MainCamera";
		// The camera stands 2.5 in front of the origin at height 1.3 and looks along −Z, slightly
		// down, toward the avatar built at the origin.
		camera.transform.position = new Vector3(0f, 1.3f, 2.5f);
		camera.transform.rotation = Quaternion.LookRotation(new Vector3(0f, -0.1f, -1f));

		CharactorCustomize model = BuildAvatar("Alicia", camera.transform);
		model.gameObject.AddComponent<CustomizingMover>();
		model.gameObject.AddComponent<AliceController>();
		// BuildAvatar's new object has no Animation, so one is added here, and Clip registers
		// every idle clip on it.
		Animation animation = model.gameObject.AddComponent<Animation>();
		EditorCharaAnim idle = model.gameObject.AddComponent<EditorCharaAnim>();
		// Stand runs 2 s, the two random clips 3 s each and the idles 4 and 5 s; none of them has
		// events.
		idle.StandAnim = Clip(animation, "Stand", 2f);
		idle.RandomAnims = new[] { new EditAnim { anim = Clip(animation, "Breath", 3f) }, new EditAnim { anim = Clip(animation, "LookAround", 3f) } };
		idle.IdleAnims = new[] { Clip(animation, "Idle_Stretch", 4f), Clip(animation, "Idle_CheckClothes", 5f) };

		LevelLoader loader = SetUpLevelLoader(new GameObject("LevelLoader", typeof(LevelLoader))).GetComponent<LevelLoader>();

		CharacterCustomizeGUI gui = new GameObject("CharacterCustomizeGUI").AddComponent<CharacterCustomizeGUI>();
		gui.target = model;
		gui.customSkinStatic = new GUISkin();
		gui.customSkinDynamic = new GUISkin();
		gui.TitleLevel = Title;
		gui._camera = camera.GetComponent<Camera>();
		gui.levelLoader = loader;
	}

	// A blank clip; its events come one after another over its length.
	static AnimationClip Clip(Animation animation, string name, float length, params string[] events)
	{
		AnimationClip clip = new AnimationClip { name = name, length = length };
		// Event i of n falls at length × (i+1)/(n+1), so none lands at 0 or at the end. For
		// example, two events on a 3 s clip fire at 1 s and 2 s.
		for (int i = 0; i < events.Length; i++) clip.AddEvent(new AnimationEvent { time = length * (i + 1) / (events.Length + 1), functionName = events[i] });
		animation.AddClip(clip, name);
		return clip;
	}

	// The player's model as its prefab holds it: bones, a few blank parts in each slot (hidden until CharactorCustomize shows the chosen ones),
	// the stumps shown when a limb breaks, the materials CharactorCustomize instances per character, and the face (Face_Data on each face,
	// Facial_Motion on the model looking at sightTarget), on the given model object or a new one. The editor and the in-game player add their own
	// components to it.
	public static CharactorCustomize BuildAvatar(string name, Transform sightTarget, GameObject model = null)
	{
		// On the player the model object is reused, so the bones and pieces hang below it. The
		// editor passes none and gets a new root called name.
		GameObject root = model ?? new GameObject(name);
		// Bone offsets add up down the chain: the hips at 1, the spine at 1.2, the head at 1.6,
		// the arms at 1.5 and x ±0.2, and the thighs at 0.9 and x ±0.1 above the root.
		Transform hips = Bone("Hips", root.transform, new Vector3(0f, 1f, 0f));
		Transform spine = Bone("Spine", hips, new Vector3(0f, 0.2f, 0f));
		Transform head = Bone("Head", spine, new Vector3(0f, 0.4f, 0f));
		Transform armL = Bone("UpperArm.L", spine, new Vector3(-0.2f, 0.3f, 0f));
		Transform armR = Bone("UpperArm.R", spine, new Vector3(0.2f, 0.3f, 0f));
		Transform legL = Bone("Thigh.L", hips, new Vector3(-0.1f, -0.1f, 0f));
		Transform legR = Bone("Thigh.R", hips, new Vector3(0.1f, -0.1f, 0f));

		Material skin = Mat("Skin", "_Color", new Color(1f, 0.87f, 0.77f));
		Material hair = Mat("Hair", "_Color", new Color(0.35f, 0.2f, 0.1f));
		Material face = FaceMat("Face");
		string[] slots = { "Tops", "TopsInner", "Pants", "PantsInner", "Shoes", "Socks" };
		// One cloth material per slot, in slots order, so cloth[0] is Tops and cloth[5] is Socks,
		// as used below.
		Material[] cloth = slots.Select(s => ClothMat(s)).ToArray();

		CharactorCustomize custom = root.AddComponent<CharactorCustomize>();
		Facial_Motion faceMotion = root.AddComponent<Facial_Motion>();
		faceMotion.sightTarget = sightTarget;
		faceMotion.CheekColor = new Color(1f, 0.4f, 0.45f, 0f);
		faceMotion.complexionColor = new Color(0.55f, 0.65f, 0.9f, 0f);

		custom.Face = new[] { Face(root.transform, "Face A", face, head, faceMotion), Face(root.transform, "Face B", face, head, faceMotion) };
		custom.frontHairs = Parts(root.transform, "FrontHair", 3, hair, new[] { head }, new[] { DamageParts.Head }, false);
		custom.sideHairs = Parts(root.transform, "SideHair", 2, hair, new[] { head }, new[] { DamageParts.Head }, false);
		custom.rearHairs = Parts(root.transform, "RearHair", 2, hair, new[] { head }, new[] { DamageParts.Head }, false);
		custom.tops = Parts(root.transform, "Tops", 3, cloth[0], new[] { spine, armL, armR }, new[] { DamageParts.UpBody, DamageParts.LeftArm, DamageParts.RightArm }, true);
		// The bare-skin entry goes in front, so tops[0] is the skin option and the three cloth
		// designs follow at 1 to 3. No other slot gets one.
		custom.tops = new[] { Bare(root.transform, "Tops", skin, new[] { spine, armL, armR }, new[] { DamageParts.UpBody, DamageParts.LeftArm, DamageParts.RightArm }) }.Concat(custom.tops).ToArray();
		custom.topsInner = Parts(root.transform, "TopsInner", 2, cloth[1], new[] { spine }, new[] { DamageParts.UpBody }, true);
		custom.pants = Parts(root.transform, "Pants", 2, cloth[2], new[] { hips, legL, legR }, new[] { DamageParts.DownBody, DamageParts.LeftLeg, DamageParts.RightLeg }, true);
		custom.pantsInner = Parts(root.transform, "PantsInner", 2, cloth[3], new[] { hips }, new[] { DamageParts.DownBody }, true);
		custom.shoes = Parts(root.transform, "Shoes", 2, cloth[4], new[] { legL, legR }, new[] { DamageParts.LeftLeg, DamageParts.RightLeg }, false);
		custom.socks = Parts(root.transform, "Socks", 2, cloth[5], new[] { legL, legR }, new[] { DamageParts.LeftLeg, DamageParts.RightLeg }, false);
		// The upper body has no stump (an empty array). The head and arm stumps hang from the
		// spine, and the lower-body and leg stumps from the hips.
		custom.defaultBrokenPart = new ModelData {
			head = new[] { Piece(root.transform, "Stump Head", skin, spine) }, upbody = new SkinnedMeshRenderer[0],
			downBody = new[] { Piece(root.transform, "Stump DownBody", skin, hips) },
			rightArm = new[] { Piece(root.transform, "Stump ArmR", skin, spine) }, leftArm = new[] { Piece(root.transform, "Stump ArmL", skin, spine) },
			rightLeg = new[] { Piece(root.transform, "Stump LegR", skin, hips) }, leftLeg = new[] { Piece(root.transform, "Stump LegL", skin, hips) } };
		custom.HairMat = new[] { hair };
		custom.FaceMat = new[] { face };
		custom.SkinMat = new[] { skin };
		// allMat holds nine materials: skin, hair and face, then the six cloth ones in slot order.
		custom.allMat = new[] { skin, hair, face }.Concat(cloth).ToArray();
		custom.skinColorGrad = new Gradient();
		// Skin colour runs from dark at 0 through a mid tone at 0.5 to light at 1, opaque at both
		// ends.
		custom.skinColorGrad.SetKeys(new[] { new GradientColorKey(new Color(0.45f, 0.3f, 0.2f), 0f), new GradientColorKey(new Color(0.85f, 0.65f, 0.5f), 0.5f), new GradientColorKey(new Color(1f, 0.9f, 0.82f), 1f) },
			new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
		return custom;
	}

	static Transform Bone(string name, Transform parent, Vector3 localPosition)
	{
		// The bone is parented before localPosition is set, so the offset is measured from its
		// parent bone.
		Transform bone = new GameObject(name).transform;
		bone.parent = parent;
		bone.localPosition = localPosition;
		return bone;
	}

	static Material Mat(string name, string colorName, Color color)
	{
		// Every material starts from the Diffuse shader. colorName picks the property: _Color for
		// skin and hair, _rColor for cloth and the face.
		Material mat = new Material(Shader.Find("Diffuse")) { name = name };
		mat.SetColor(colorName, color);
		return mat;
	}

	static Material ClothMat(string name)
	{
		Material mat = Mat(name, "_rColor", new Color(0.9f, 0.9f, 0.9f));
		mat.SetColor("_gColor", new Color(0.2f, 0.2f, 0.3f));
		mat.SetColor("_bColor", new Color(0.8f, 0.1f, 0.1f));
		return mat;
	}

	static Material FaceMat(string name)
	{
		Material mat = Mat(name, "_rColor", new Color(0.3f, 0.5f, 0.9f));
		mat.SetColor("_gColor", new Color(0.3f, 0.5f, 0.9f));
		mat.SetColor("_bColor", new Color(0.3f, 0.2f, 0.1f));
		mat.SetColor("_Color", Color.white);
		mat.SetColor("_cheekColor", new Color(1f, 0.4f, 0.45f, 0f));
		mat.SetColor("_complexionColor", new Color(0.55f, 0.65f, 0.9f, 0f));
		// The five face textures are set to null.
		foreach (string tex in new[] { "_reTex", "_leTex", "_eyebaseTex", "_ebTex", "_mouthTex" }) mat.SetTexture(tex, null);
		return mat;
	}

	static Texture2D Tex(string name) { return new Texture2D(4, 4) { name = name }; }

	// One renderer of a part, hidden until CharactorCustomize shows it.
	static SkinnedMeshRenderer Piece(Transform parent, string name, Material mat, params Transform[] bones)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		SkinnedMeshRenderer r = go.AddComponent<SkinnedMeshRenderer>();
		// The mesh is three points: the first bone's world position, 0.1 above it and 0.1 to its
		// right. Only bones[0] shapes the mesh and serves as rootBone, so at least one bone is
		// needed.
		r.sharedMesh = new Mesh { name = name, vertices = new[] { bones[0].position, bones[0].position + Vector3.up * 0.1f, bones[0].position + Vector3.right * 0.1f } };
		r.sharedMaterials = new[] { mat };
		r.rootBone = bones[0];
		r.bones = bones;
		r.enabled = false;
		return r;
	}

	// count parts of a slot: one renderer per bone, each on its body part; when that part breaks it is torn (torn) or goes. Two designs each.
	static partData[] Parts(Transform parent, string slot, int count, Material mat, Transform[] bones, DamageParts[] on, bool torn)
	{
		return Enumerable.Range(0, count).Select(i => {
			// Designs are lettered from A, so count 3 for Tops gives Tops A, B and C. Each bone
			// then adds a piece such as "Tops A Spine".
			string name = slot + " " + (char)('A' + i);
			return new partData {
				objects = bones.Select(b => Piece(parent, name + " " + b.name, mat, b)).ToArray(),
				objectsPart = on,
				brokenObjects = bones.Select(b => torn ? Piece(parent, name + " " + b.name + " Torn", mat, b) : null).ToArray(),
				objectTexture = new Texture[] { Tex(name + " Design 1"), Tex(name + " Design 2") },
				targetMaterials = new[] { mat }, targetMaterialsInstance = new Material[0] };
		}).ToArray();
	}

	// "None": the bare skin, whose colours are not edited.
	static partData Bare(Transform parent, string slot, Material skin, Transform[] bones, DamageParts[] on)
	{
		return new partData {
			objects = bones.Select(b => Piece(parent, slot + " None " + b.name, skin, b)).ToArray(), objectsPart = on, brokenObjects = new SkinnedMeshRenderer[0],
			objectTexture = new Texture[0], targetMaterials = new[] { skin }, targetMaterialsInstance = new Material[0], isSkinMat = true };
	}

	static partData Face(Transform parent, string name, Material mat, Transform head, Facial_Motion faceMotion)
	{
		SkinnedMeshRenderer r = Piece(parent, name, mat, head);
		Face_Data data = r.gameObject.AddComponent<Face_Data>();
		data.faceMotioner = faceMotion;
		data.targetMaterial = mat;
		data.BaseTargetMaterial = mat;
		data.headTransform = head;
		// The two eye positions differ only in x, at ±0.03.
		data.leftEyePosition = new Vector3(-0.03f, 0.05f, 0.08f);
		data.rightEyePosition = new Vector3(0.03f, 0.05f, 0.08f);
		data.inLimit = 0.02f; data.outLimit = 0.03f; data.upLimit = -0.02f; data.downLimit = 0.02f;
		data.aliveLeftEye = Tex(name + " Eye L"); data.aliveRightEye = Tex(name + " Eye R");
		data.deadLeftEye = Tex(name + " Dead Eye L"); data.deadRightEye = Tex(name + " Dead Eye R");
		// Four eyelid frames and three brow frames, plus a 2×3 grid of mouth textures named by row
		// and width index, such as "Face A Mouth 1,2".
		data.openToClose = Enumerable.Range(0, 4).Select(i => (Texture)Tex(name + " Eyelid " + i)).ToArray();
		data.StrongClose = Tex(name + " Eyelid Strong");
		data.BrowUpToDown = Enumerable.Range(0, 3).Select(i => (Texture)Tex(name + " Brow " + i)).ToArray();
		data.Mouth = Enumerable.Range(0, 2).Select(y => new MouthData { width = Enumerable.Range(0, 3).Select(x => Tex(name + " Mouth " + y + "," + x)).ToArray() }).ToArray();
		return new partData {
			objects = new[] { r }, objectsPart = new[] { DamageParts.Head }, brokenObjects = new SkinnedMeshRenderer[] { null },
			objectTexture = new Texture[0], targetMaterials = new[] { mat }, targetMaterialsInstance = new Material[0] };
	}
}
