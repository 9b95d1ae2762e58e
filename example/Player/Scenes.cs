// The host's scenes: each builds what the game's scene holds, with the inspector values a scene would hold and blank placeholder art.
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public static class Scenes
{
	public const string Title = "title", CharacterEdit = "CharacterEdit", Dungeon = "Dungeon", Story = "Story";

	public static void Register()
	{
		Driver.Register(Title, BuildTitle);
		Driver.Register(CharacterEdit, BuildCharacterEdit);
		Driver.Register(Dungeon, BuildDungeon);
		Driver.Register(Story, () => { });
	}

	// The single missions offered on the title, as the mission files the inspector would hand it.
	public static FieldData[] Missions = { new FieldData(Dungeon, "Dungeon Patrol", "Search the underground halls and reach the goal.") };

	public static TextAsset MissionFile(FieldData mission)
	{
		MemoryStream stream = new MemoryStream();
		new BinaryFormatter().Serialize(stream, mission);
		return Driver.MakeTextAsset(mission.missionTitle, stream.ToArray());
	}

	public static keydata[] DefaultKeyBinds()
	{
		return ((TextAsset)Resources.Load("DefaultKeyBinds")).text.Split('\n')
			.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#"))
			.Select(l => l.Split(' ')).Select(f => new keydata {
				name = f[0], pos = Key(f[1]), altpos = Key(f[2]), neg = Key(f[3]), altneg = Key(f[4]),
				axs = (Joys)Enum.Parse(typeof(Joys), f[5]), axsInv = bool.Parse(f[6]),
				axsSens = float.Parse(f[7], System.Globalization.CultureInfo.InvariantCulture),
				axsdead = float.Parse(f[8], System.Globalization.CultureInfo.InvariantCulture) }).ToArray();
	}
	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name); }

	// The random dungeon (the title's ChallengeLevel): Map_Generator builds it from GameManager.MapSeed with blank tiles and places the player;
	// the field master spawns the items that the tiles' FieldObjects register.
	static void BuildDungeon()
	{
		GameObject camera = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener));
		camera.tag = "MainCamera";

		GameObject player = new GameObject("Player", typeof(FPSRoleManager), typeof(MoveScript), typeof(CapsuleCollider), typeof(Rigidbody));
		player.tag = "Player";
		player.rigidbody.useGravity = false;

		GameObject master = new GameObject("FieldMaster");
		master.tag = "SectorMaster";
		FieldManager field = master.AddComponent<FieldManager>();
		GameObject magazine = Driver.Prefab("Magazine", typeof(BoxCollider), typeof(Rigidbody), typeof(Magazine), typeof(ItemRotate));
		magazine.GetComponent<ItemRotate>().speed = 90;
		master.AddComponent<ObjectManager>().objDatas = new[] { new ObjData { prefab = magazine, GUIIcon = "Magazine.png" } };
		master.AddComponent<DynamicFieldManager>().player = player;

		Map_Generator map = new GameObject("Map").AddComponent<Map_Generator>();
		map.stop = Driver.Prefab("stop");
		map.straight = Driver.Prefab("straight");
		map.curve = Driver.Prefab("curve");
		map.threeWay = Driver.Prefab("threeWay");
		map.fourWay = Driver.Prefab("fourWay");
		map.StiarUp = Driver.Prefab("StiarUp");
		map.StiarDown = Driver.Prefab("StiarDown");
		map.smallRoom = Driver.Prefab("smallRoom");
		map.start = Driver.Prefab("start", typeof(FieldObjects));
		map.start.GetComponent<FieldObjects>().thisField = new[] {
			new InfieldObject { type = 0, position = new Vector3S(new Vector3(2, 0.5f, 3)), Ammo = 12 },
			new InfieldObject { type = 0, position = new Vector3S(new Vector3(-2, 0.5f, 3)), rotation = new Vector3S(new Vector3(0, 45, 0)) } };
		map.savePoint = Driver.Prefab("savePoint", typeof(BoxCollider), typeof(SavePoint));
		map.savePoint.collider.isTrigger = true;
		map.savePoint.GetComponent<SavePoint>().fieldManager = field;
		map.savePoint.GetComponent<SavePoint>().customSkin = new GUISkin();
		map.goal = Driver.Prefab("goal");
		map.BigRoom = Driver.Prefab("BigRoom");
		map.BigRoomWall = Driver.Prefab("BigRoomWall");
		map.BigRoomDoor = Driver.Prefab("BigRoomDoor");
		map.HugeRoomFloor = Driver.Prefab("HugeRoomFloor");
		map.HugeRoomRoof = Driver.Prefab("HugeRoomRoof");
		map.HugeRoomBridge = Driver.Prefab("HugeRoomBridge");
		map.HugeRoomCatWalk = Driver.Prefab("HugeRoomCatWalk");
		map.HugeRoomWall = Driver.Prefab("HugeRoomWall");
		map.HugeRoomDoor = Driver.Prefab("HugeRoomDoor");
		map.FloorContainer = Driver.Prefab("Floor");
		map.player = player;
	}

	static void BuildTitle()
	{
		GameObject camera = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener), typeof(BloomAndLensFlares), typeof(AntialiasingAsPostEffect));
		camera.tag = "MainCamera";

		AddGameManager();

		GameObject options = new GameObject("Options");
		options.AddComponent<VellatiaInput>().defaultkeyDatas = DefaultKeyBinds();
		options.AddComponent<FPS>().customSkin = new GUISkin();
		OptionManager optionManager = options.AddComponent<OptionManager>();
		optionManager.customSkin = new GUISkin();
		optionManager.enabled = false;

		GameObject loader = SetUpLevelLoader(Driver.Prefab("LevelLoader", typeof(LevelLoader)));

		TitleMenu title = new GameObject("TitleMenu").AddComponent<TitleMenu>();
		title.customSkin = new GUISkin();
		title.StoryLevel = Story;
		title.ChallengeLevel = Dungeon;
		title.CharaEditLevel = CharacterEdit;
		title.titleOfGame = "Alicia";
		title.levelLoadObject = loader;
		title.singleMissions = Missions.Select(MissionFile).ToArray();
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
		camera.transform.position = new Vector3(0f, 1.3f, 2.5f);
		camera.transform.rotation = Quaternion.LookRotation(new Vector3(0f, -0.1f, -1f));

		CharactorCustomize model = BuildAvatar("Alicia", camera.transform);
		model.gameObject.AddComponent<CustomizingMover>();
		model.gameObject.AddComponent<AliceController>();
		Animation animation = model.gameObject.AddComponent<Animation>();
		EditorCharaAnim idle = model.gameObject.AddComponent<EditorCharaAnim>();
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

	static AnimationClip Clip(Animation animation, string name, float length)
	{
		AnimationClip clip = new AnimationClip { name = name, length = length };
		animation.AddClip(clip, name);
		return clip;
	}

	// The player's model as its prefab holds it: bones, a few blank parts in each slot (hidden until CharactorCustomize shows the chosen ones),
	// the stumps shown when a limb breaks, the materials CharactorCustomize instances per character, and the face (Face_Data on each face,
	// Facial_Motion on the model looking at sightTarget). The editor and the in-game player add their own components to it.
	public static CharactorCustomize BuildAvatar(string name, Transform sightTarget)
	{
		GameObject root = new GameObject(name);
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
		custom.tops = new[] { Bare(root.transform, "Tops", skin, new[] { spine, armL, armR }, new[] { DamageParts.UpBody, DamageParts.LeftArm, DamageParts.RightArm }) }.Concat(custom.tops).ToArray();
		custom.topsInner = Parts(root.transform, "TopsInner", 2, cloth[1], new[] { spine }, new[] { DamageParts.UpBody }, true);
		custom.pants = Parts(root.transform, "Pants", 2, cloth[2], new[] { hips, legL, legR }, new[] { DamageParts.DownBody, DamageParts.LeftLeg, DamageParts.RightLeg }, true);
		custom.pantsInner = Parts(root.transform, "PantsInner", 2, cloth[3], new[] { hips }, new[] { DamageParts.DownBody }, true);
		custom.shoes = Parts(root.transform, "Shoes", 2, cloth[4], new[] { legL, legR }, new[] { DamageParts.LeftLeg, DamageParts.RightLeg }, false);
		custom.socks = Parts(root.transform, "Socks", 2, cloth[5], new[] { legL, legR }, new[] { DamageParts.LeftLeg, DamageParts.RightLeg }, false);
		custom.defaultBrokenPart = new ModelData {
			head = new[] { Piece(root.transform, "Stump Head", skin, spine) }, upbody = new SkinnedMeshRenderer[0],
			downBody = new[] { Piece(root.transform, "Stump DownBody", skin, hips) },
			rightArm = new[] { Piece(root.transform, "Stump ArmR", skin, spine) }, leftArm = new[] { Piece(root.transform, "Stump ArmL", skin, spine) },
			rightLeg = new[] { Piece(root.transform, "Stump LegR", skin, hips) }, leftLeg = new[] { Piece(root.transform, "Stump LegL", skin, hips) } };
		custom.HairMat = new[] { hair };
		custom.FaceMat = new[] { face };
		custom.SkinMat = new[] { skin };
		custom.allMat = new[] { skin, hair, face }.Concat(cloth).ToArray();
		custom.skinColorGrad = new Gradient();
		custom.skinColorGrad.SetKeys(new[] { new GradientColorKey(new Color(0.45f, 0.3f, 0.2f), 0f), new GradientColorKey(new Color(0.85f, 0.65f, 0.5f), 0.5f), new GradientColorKey(new Color(1f, 0.9f, 0.82f), 1f) },
			new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
		return custom;
	}

	static Transform Bone(string name, Transform parent, Vector3 localPosition)
	{
		Transform bone = new GameObject(name).transform;
		bone.parent = parent;
		bone.localPosition = localPosition;
		return bone;
	}

	static Material Mat(string name, string colorName, Color color)
	{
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
		data.leftEyePosition = new Vector3(-0.03f, 0.05f, 0.08f);
		data.rightEyePosition = new Vector3(0.03f, 0.05f, 0.08f);
		data.inLimit = 0.02f; data.outLimit = 0.03f; data.upLimit = -0.02f; data.downLimit = 0.02f;
		data.aliveLeftEye = Tex(name + " Eye L"); data.aliveRightEye = Tex(name + " Eye R");
		data.deadLeftEye = Tex(name + " Dead Eye L"); data.deadRightEye = Tex(name + " Dead Eye R");
		data.openToClose = Enumerable.Range(0, 4).Select(i => (Texture)Tex(name + " Eyelid " + i)).ToArray();
		data.StrongClose = Tex(name + " Eyelid Strong");
		data.BrowUpToDown = Enumerable.Range(0, 3).Select(i => (Texture)Tex(name + " Brow " + i)).ToArray();
		data.Mouth = Enumerable.Range(0, 2).Select(y => new MouthData { width = Enumerable.Range(0, 3).Select(x => Tex(name + " Mouth " + y + "," + x)).ToArray() }).ToArray();
		return new partData {
			objects = new[] { r }, objectsPart = new[] { DamageParts.Head }, brokenObjects = new SkinnedMeshRenderer[] { null },
			objectTexture = new Texture[0], targetMaterials = new[] { mat }, targetMaterialsInstance = new Material[0] };
	}
}
