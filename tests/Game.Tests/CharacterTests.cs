/*
 * Tests of the character editor, the player model, its face and the orbit camera, run frame by
 * frame through Driver. The constructor registers the Field scene, so each Driver.Load(Field) runs
 * BuildField, which fills the static model, health and orbit fields. Editor tests fill model
 * through OpenEditor or FindObjectOfType instead, so each test must refill these statics before it
 * reads them. Dispose clears the input, cursor and mission state that tests leave in static
 * places, then calls the base Dispose, which deletes the test's data folder.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// E1-E5: the character editor from the title, the player model and its face in a field, the editor's extras and the third-person camera.
public class CharacterTests : GameTest, IDisposable
{
	const string Field = "CharacterField";
	/// <summary>
	/// Static because the static BuildField callback sets it. It holds whichever avatar the last
	/// loaded scene made, so a test reads it only after it has loaded a scene.
	/// </summary>
	static CharactorCustomize model;
	static AliceHealthManager health;
	static MouseOrbit orbit;

	/// <summary>
	/// Registered again for each test instance; the name maps to BuildField only when
	/// Driver.Load(Field) runs.
	/// </summary>
	public CharacterTests() { Driver.Register(Field, BuildField); }

	/// <summary>
	/// The class lists IDisposable again, so calls made through the interface reach this method and
	/// not the non-virtual GameTest.Dispose. That is why it must end with base.Dispose().
	/// </summary>
	public new void Dispose()
	{
		// The right-button drag in E4 and the MouseX axis would otherwise stay set for the next
		// test. The cursor lock comes from E5 and the mission from E2's dungeon load.
		Driver.Release(KeyCode.Mouse1);
		Driver.SetAxis("MouseX", 0);
		Screen.lockCursor = false;
		GameManager.currentSingleMission = null;
		base.Dispose();
	}

	// The player as the field holds it: the avatar model with its health (turned off, driven by hand) and the camera orbiting it.
	static void BuildField()
	{
		// The input component gets the default key bindings before anything that reads input is
		// built.
		new GameObject("Input").AddComponent<VellatiaInput>().defaultkeyDatas = Scenes.DefaultKeyBinds();
		GameObject cam = new GameObject("Main Camera", typeof(Camera));
		// The tag lets main-camera lookups find this camera.
		cam.tag = "MainCamera";
		model = Scenes.BuildAvatar("Player", cam.transform);
		model.finalize = true;
		health = model.gameObject.AddComponent<AliceHealthManager>();
		// Turned off so its own update leaves stamina and blood alone. The face tests write
		// bloodAmount and isDead by hand and expect the values to stay; only the blush test turns
		// it on, just before YouAreKilled.
		health.enabled = false;
		model.healthManager = health;
		// The model and its Facial_Motion share one health manager, so a value written on health
		// is what the face reads.
		model.GetComponent<Facial_Motion>().healthManager = health;
		death_ragdoll ragdoll = model.gameObject.AddComponent<death_ragdoll>();
		// Off, because CameraFollowsFreeLookMountingAndDeath sets ragdolling by hand.
		ragdoll.enabled = false;
		orbit = cam.AddComponent<MouseOrbit>();
		orbit.target = model.transform;
		// The head is the free-look pivot. The wall test puts its wall halfway between this point
		// and the camera.
		orbit.targetWhenFreeLook = model.transform.Find("Hips/Spine/Head");
		orbit._thirdPersonController = model.gameObject.AddComponent<ThirdPersonController>();
		orbit._deathRagdoll = ragdoll;
		orbit.meleeManager = model.gameObject.AddComponent<MeleeManager>();
		cam.transform.parent = model.transform;
	}

	/// <summary>
	/// Makes the profile at the title, selects it and presses Edit. Five frames let the editor
	/// scene start before its own CharactorCustomize is picked up, since the editor builds a
	/// separate model.
	/// </summary>
	static void OpenEditor()
	{
		TitleWithProfile("Lily");
		Click("Profile:Lily");
		Click("Edit");
		Driver.Frames(5);
		model = UnityEngine.Object.FindObjectOfType<CharactorCustomize>();
	}

	void LoadField()
	{
		// The profile is made through the title only when its folder is missing from this test's
		// data folder. Two frames then run before the test reads the scene.
		if (!System.IO.Directory.Exists(System.IO.Path.Combine(dataPath, "Lily"))) TitleWithProfile("Lily");
		Driver.Load(Field);
		Driver.Frames(2);
	}

	// What the player sees: the vertices of the combined renderer drawn with this material.
	static int Verts(string material)
	{
		// Renderers that are turned off are skipped, so a part that has been swapped out no longer
		// counts.
		SkinnedMeshRenderer r = model.combinedRenderer.FirstOrDefault(c => c.enabled && c.sharedMaterials[0].name == material);
		// Unity's object truthiness turns a missing renderer into 0. For example, Verts("Skin") is
		// 0 before the leg breaks and 3 after.
		return r ? r.sharedMesh.vertices.Length : 0;
	}

	/// <summary>
	/// Any log line with "Exception" fails the test. So does "has no receiver", which Unity logs
	/// when a sent message finds no handler.
	/// </summary>
	static void NoErrors() { Assert.DoesNotContain(Driver.Log, l => l.Contains("Exception") || l.Contains("has no receiver")); }

	// ---- E1 ----

	[Fact]
	public void EditorOkSavesTheAvatarIntoTheProfileFile()
	{
		OpenEditor();
		// ">" moves the face from 0 to 1, which is asserted below as saved.face.
		Click(">");
		// changepart with true steps the top type from 0 to 1. The broadcast then has the model
		// rebuild the changed part.
		model.playerAvater.top.type = model.changepart(model.tops, model.playerAvater.top.type, true);
		model.BroadcastMessage("CharactorCustomizedPart");
		Click("Face");
		// The skin slider's field is found by its current text, 0.9; the saved skinColor becomes
		// 0.3.
		Type("0.9", "0.3");
		// Only the left eye is typed, yet the assertion below expects rightEyeColor.r to be 0.1 as
		// well.
		Type("LeftEyeRed", "0.1");
		Type("LeftBrowGreen", "0.7");
		Click("Front Hair");
		Type("HairGreen", "0.6");
		Click("Tops");
		Type("TopMainRed", "0.2");
		model.playerAvater.top.design = model.changeDesign(model.tops[1], model.playerAvater.top.design, true);
		Click("OK");
		Driver.Frames(5);
		Assert.NotNull(Control("Profile:Lily"));
		// Read back from the profile file rather than from memory, so this checks what OK actually
		// wrote.
		selectedData saved = GameManager.LoadCurrentProfile().avater;
		Assert.Equal(new[] { 1, 1, 1 }, new[] { saved.face, saved.top.type, saved.top.design });
		Assert.Equal(new[] { 0.3f, 0.1f, 0.1f, 0.7f, 0.6f, 0.2f }, new[] { saved.skinColor, saved.leftEyeColor.r, saved.rightEyeColor.r, saved.eyeBrowColor.g, saved.hairColor.g, saved.top.mainColor.r });
		Click("Profile:Lily");
		Click("Edit");
		Driver.Frames(5);
		Click("Face");
		// Reopening the editor shows the saved 0.3 in the first slider of the Face page.
		Assert.Equal("0.3", Driver.Controls.First(c => c.Kind == "Slider").Value);
		NoErrors();
	}

	[Fact]
	public void EditorCancelReturnsWithoutSaving()
	{
		OpenEditor();
		Click(">");
		Click("Face");
		Type("0.9", "0.3");
		Click("Cancel");
		Driver.Frames(5);
		Assert.NotNull(Control("Profile:Lily"));
		// After Cancel, the face in memory is still 0 and the file still holds the skin value 0.9.
		Assert.Equal(0, GameManager.profileData.avater.face);
		Assert.Equal(0.9f, GameManager.LoadCurrentProfile().avater.skinColor);
	}

	[Fact]
	public void PartChoiceAlwaysLandsOnAnEnabledPartInItsList()
	{
		TitleWithProfile("Lily");
		selectedData avatar = GameManager.profileData.avater;
		// Out-of-range choices are written into the profile in memory before the editor opens. The
		// assertion below expects every one of them reset to 0.
		avatar.rearHair = 7; avatar.socks.type = 5; avatar.pants.type = -1; avatar.top.design = 4;
		Click("Profile:Lily");
		Click("Edit");
		Driver.Frames(5);
		model = UnityEngine.Object.FindObjectOfType<CharactorCustomize>();
		Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { model.playerAvater.rearHair, model.playerAvater.socks.type, model.playerAvater.pants.type, model.playerAvater.top.design });
		// With face 1 turned off, ">" from face 0 is expected to leave the face at 0.
		model.Face[1].isEnable = false;
		Click(">");
		Assert.Equal(0, model.playerAvater.face);
		NoErrors();
	}

	// ---- E2 (and B8: the damage textures on the model) ----

	[Fact]
	public void PlayerModelIsBuiltFromTheSavedAvatarAndShowsStumpsWhenALegBreaks()
	{
		OpenEditor();
		// The same top change as in E1, so the saved top type becomes 1.
		model.playerAvater.top.type = model.changepart(model.tops, model.playerAvater.top.type, true);
		model.BroadcastMessage("CharactorCustomizedPart");
		Click("Tops");
		Type("TopMainRed", "0.2");
		Click("OK");
		Driver.Frames(5);
		// After saving, the dungeon load builds the player from the saved avatar, so model and
		// health are looked up again.
		WorldTests.Dungeon(0);
		model = UnityEngine.Object.FindObjectOfType<CharactorCustomize>();
		health = model.healthManager;
		GameManager.currentSingleMission.difficulty = Difficultys.Real;
		Assert.Equal(1, model.playerAvater.top.type);
		// The saved top tint reaches the Tops material's _rColor, checked to three decimals.
		Assert.Equal(0.2f, model.combinedRenderer.First(r => r.sharedMaterials[0].name == "Tops").sharedMaterials[0].GetColor("_rColor").r, 3);
		// Intact body: the Skin count is 0, so no skin renderer is enabled.
		Assert.Equal(new[] { 9, 6, 6, 0 }, new[] { Verts("Tops"), Verts("Shoes"), Verts("Socks"), Verts("Skin") });
		Transform leg = health.transform.Find("LegLeft");
		health.entireHealthData.LegLeft.joint = leg.gameObject.AddComponent<Joint>();
		// 250 on the left leg leaves it Broken, as asserted after two frames.
		health.ApplyPartDamage(new PartDamage(DamageParts.LeftLeg, 250, 1, health.transform.position + Vector3.forward * 5, DamageType.Bullet, false));
		Driver.Frames(2);
		Assert.Equal(PartBodyStat.Broken, health.entireHealthData.LegLeft.state);
		health.RecoverConsciousness(); // back from the ragdoll into the clips
		Driver.Frames(150);
		Quaternion lost = leg.localRotation;
		leg.localRotation = Quaternion.Euler(40, 0, 0); // as a clip poses it
		Driver.Frames(1);
		Assert.Equal(0f, Quaternion.Angle(lost, leg.localRotation), 1); // the lost leg takes no motion
		// After the break, Pants shows 9 vertices and Shoes and Socks drop from 6 to 3. Skin rises
		// from 0 to 3: the stump's skin is now drawn.
		Assert.Equal(new[] { 9, 9, 3, 3, 3 }, new[] { Verts("Tops"), Verts("Pants"), Verts("Shoes"), Verts("Socks"), Verts("Skin") });
		// Single() requires exactly one Pants material instance. Its left-leg progress is 0.01 and
		// its right-leg progress 1.
		Assert.Equal(new[] { 0.01f, 1f }, model.matsInstance.Where(m => m.name == "Pants").Select(m => new[] { m.GetFloat("_LeftLegProg"), m.GetFloat("_RightLegProg") }).Single());
		health.LoadSaveData(health.GetSaveData()); // a loaded lost leg is Destroyed: the same stump
		// After loading, the broadcast has the parts rebuild from the Destroyed state.
		model.BroadcastMessage("BreakSomePart");
		Driver.Frames(2);
		Assert.Equal(PartBodyStat.Destroyed, health.entireHealthData.LegLeft.state);
		Assert.Equal(new[] { 9, 9, 3, 3, 3 }, new[] { Verts("Tops"), Verts("Pants"), Verts("Shoes"), Verts("Socks"), Verts("Skin") });
		Material shoes = new Material(Shader.Find("Diffuse")) { name = "Shoes" };
		model.UpdateMaterials(shoes); // a material changed on the packed model reaches its combined renderer
		Assert.Same(shoes, model.combinedRenderer.First(r => r.enabled && r.sharedMaterials[0].name == "Shoes").sharedMaterials[0]);
		NoErrors();
	}

	// ---- E3 ----

	[Fact]
	public void FaceBlinksLooksMovesBrowsAndMouthAndShowsDeadEyes()
	{
		LoadField();
		Facial_Motion face = model.GetComponent<Facial_Motion>();
		Face_Data data = face.faceData;
		// The face's data must come from the first object of the face chosen in the avatar.
		Assert.Same(model.Face[model.playerAvater.face].objects[0].GetComponent<Face_Data>(), data); // the chosen face drives them
		Material mat = data.targetMaterial;
		face.SetTarget(new GameObject("Friend").transform);
		// The sight target sits one unit right and one unit forward of the head.
		face.sightTarget.position = data.headTransform.position + new Vector3(1, 0, 1);
		// With every face input at 1, 120 frames should settle on openToClose[3], BrowUpToDown[2]
		// and Mouth[1].width[2].
		face.eyeOpen = 1; face.eyeBrow = 1; face.MouthX = 1; face.MouthY = 1;
		Driver.Frames(120);
		Assert.Same(data.openToClose[3], mat.GetTexture("_eyebaseTex"));
		Assert.Same(data.BrowUpToDown[2], mat.GetTexture("_ebTex"));
		Assert.Same(data.Mouth[1].width[2], mat.GetTexture("_mouthTex"));
		Assert.Same(data.aliveLeftEye, mat.GetTexture("_leTex"));
		// Looking aside moves the left iris offset into [0.012, inLimit] and the right one into
		// [0.012, outLimit].
		Assert.InRange(mat.GetTextureOffset("_leTex").x, 0.012f, data.inLimit);
		Assert.InRange(mat.GetTextureOffset("_reTex").x, 0.012f, data.outLimit);
		// Hard-closed eyes fall back to openToClose[0]. isDead swaps in the dead eye textures and
		// pushes the right eye's y offset into [upLimit, -0.015].
		face.eyeOpen = 0; face.eyeStrongClose = true;
		health.isDead = true;
		Driver.Frames(120);
		Assert.Same(data.openToClose[0], mat.GetTexture("_eyebaseTex"));
		Assert.Same(data.deadLeftEye, mat.GetTexture("_leTex"));
		Assert.Same(data.deadRightEye, mat.GetTexture("_reTex"));
		Assert.InRange(mat.GetTextureOffset("_reTex").y, data.upLimit, -0.015f);
	}

	[Fact]
	public void FaceBlushesWhenHealthyAndPalesWithBloodLoss()
	{
		LoadField();
		Material mat = model.GetComponent<Facial_Motion>().faceData.BaseTargetMaterial;
		Driver.Frames(600);
		// At full blood after ten seconds of frames, the cheek alpha is about 0.63 and the
		// complexion alpha 0.
		Assert.Equal(new[] { 0.63f, 0f }, new[] { mat.GetColor("_cheekColor").a, mat.GetColor("_complexionColor").a }, new Near());
		health.bloodAmount = 0.3f;
		Driver.Frames(600);
		// At 0.3 blood the cheek alpha falls to about 0.23 and the complexion alpha rises to about
		// 0.42.
		Assert.Equal(new[] { 0.23f, 0.42f }, new[] { mat.GetColor("_cheekColor").a, mat.GetColor("_complexionColor").a }, new Near());
		health.bloodAmount = 1;
		// The face link and enabling are set first, so YouAreKilled runs on a live health manager
		// tied to this face.
		health._face = model.GetComponent<Facial_Motion>();
		health.enabled = true;
		health.YouAreKilled(); // the dead do not blush
		Driver.Frames(600);
		Assert.InRange(mat.GetColor("_cheekColor").a, 0f, 0.1f);
	}

	/// <summary>
	/// Compares floats within 0.01. GetHashCode is the same for every value, so any hashing stays
	/// consistent with that tolerance and equality is always settled by Equals.
	/// </summary>
	class Near : System.Collections.Generic.IEqualityComparer<float>
	{
		public bool Equals(float a, float b) { return Math.Abs(a - b) < 0.01f; }
		public int GetHashCode(float a) { return 0; }
	}

	// ---- E4 ----

	[Fact]
	public void EditorModelIdlesTurnsOnRightDragAndTakesTheSkinColour()
	{
		TitleWithProfile("Lily");
		Driver.Frames(7300);
		// The seed is fixed right before the editor opens, so its idle choice and timing repeat.
		UnityEngine.Random.seed = 7;
		Click("Profile:Lily");
		Click("Edit");
		Driver.Frames(5);
		model = UnityEngine.Object.FindObjectOfType<CharactorCustomize>();
		Animation anim = model.animation;
		Assert.True(anim.IsPlaying("Stand"));
		Assert.Equal(AnimationBlendMode.Additive, anim["Breath"].blendMode);
		// With this seed no idle clip plays in the first 600 frames. Idle_Stretch plays by frame
		// 960, and by frame 1260 it has ended and Stand plays again.
		Driver.Frames(600);
		Assert.False(anim.IsPlaying("Idle_Stretch") || anim.IsPlaying("Idle_CheckClothes"));
		Driver.Frames(360);
		Assert.True(anim.IsPlaying("Idle_Stretch"));
		Driver.Frames(300);
		Assert.False(anim.IsPlaying("Idle_Stretch"));
		Assert.True(anim.IsPlaying("Stand"));

		GameObject lashes = new GameObject("Lashes", typeof(MeshRenderer));
		Material lashMat = lashes.renderer.sharedMaterial = new Material(Shader.Find("Diffuse"));
		lashMat.SetColor("_Color", Color.white);
		// The capturer sits under the model, so a change to the skin slider colours it with the
		// gradient value at 0.3, the same colour as the skin material.
		lashes.AddComponent<SkinColorCapturer>();
		lashes.transform.parent = model.transform;
		Click("Face");
		Type("0.9", "0.3");
		Assert.Equal(model.skinColorGrad.Evaluate(0.3f), lashes.renderer.sharedMaterial.GetColor("_Color"));
		Assert.Equal(model.skinColorGrad.Evaluate(0.3f), model.SkinMatInstance[0].GetColor("_Color"));
		GameObject other = new GameObject("OtherLashes", typeof(MeshRenderer), typeof(SkinColorCapturer)); // another character's, same material
		other.renderer.sharedMaterial = lashMat;
		other.SendMessage("SkinColorIs", Color.black);
		// The model's lashes keep their colour and the shared lashMat stays white. So each
		// capturer colours its own copy and never the shared material.
		Assert.Equal(model.skinColorGrad.Evaluate(0.3f), lashes.renderer.sharedMaterial.GetColor("_Color"));
		Assert.Equal(Color.white, lashMat.GetColor("_Color"));

		Driver.Hold(KeyCode.Mouse1);
		Driver.SetAxis("MouseX", 1);
		Driver.Frames(30);
		// Holding the right button with MouseX at 1 for 30 frames turns the model to a yaw of 235.
		Assert.Equal(235f, model.transform.eulerAngles.y, 2);

		GameObject poster = Driver.Prefab("Poster", typeof(MeshRenderer), typeof(RandomTexture));
		poster.renderer.sharedMaterial = new Material(Shader.Find("Diffuse"));
		RandomTexture random = poster.GetComponent<RandomTexture>();
		random.texs = new[] { new Texture2D(8, 8), new Texture2D(8, 8), new Texture2D(8, 8) };
		random.newPackTex = new Texture2D(1, 1);
		// The RandomTexture settings are made on the prefab before Instantiate. The copy's
		// material is expected to show newPackTex at a scale of 0.5 by 0.5.
		Material shown = ((GameObject)UnityEngine.Object.Instantiate(poster)).renderer.material;
		Assert.Same(random.newPackTex, shown.GetTexture("_MainTex"));
		Assert.Equal(new Vector2(0.5f, 0.5f), shown.GetTextureScale("_MainTex"));
		NoErrors();
	}

	// ---- E5 ----

	[Fact]
	public void CameraOrbitsWithTheViewKeysWithinItsLimitsAndPullsInAtWalls()
	{
		LoadField();
		Transform cam = orbit.transform;
		Vector3 pivot = model.transform.position + Vector3.up;
		// The camera starts four units behind the pivot, which is one unit above the model.
		Assert.Equal(new Vector3(0, 1, -4), cam.position);
		Hold(KeyCode.Keypad6, 30);
		// 30 frames of Keypad6 turn the yaw to 125 and keep the distance at 4.
		Assert.Equal(125f, cam.eulerAngles.y, 2);
		Assert.Equal(4f, Vector3.Distance(cam.position, pivot), 3);
		Hold(KeyCode.Keypad8, 120);
		// 120 frames on each key are taken to reach the pitch limits: 340, which is 20 degrees up,
		// and 80 degrees down.
		Assert.Equal(340f, cam.eulerAngles.x, 2);
		Hold(KeyCode.Keypad2, 120);
		Assert.Equal(80f, cam.eulerAngles.x, 2);
		// With the cursor locked, MouseX turns the orbit as well: 30 frames add 125 degrees,
		// taking the yaw from 125 to 250.
		Screen.lockCursor = true;
		Driver.SetAxis("MouseX", 1);
		Driver.Frames(30);
		Assert.Equal(250f, cam.eulerAngles.y, 2);
		GameObject wall = new GameObject("Wall", typeof(BoxCollider));
		wall.transform.position = Vector3.Lerp(orbit.targetWhenFreeLook.position, cam.position, 0.5f);
		wall.transform.rotation = cam.rotation;
		wall.transform.localScale = new Vector3(5, 5, 0.2f);
		// A mask of -1 takes every layer into the line-of-sight check. Two frames later the camera
		// must be between 1 unit and the wall's distance from the head.
		orbit.lineOfSightMask = -1;
		Driver.Frames(2);
		Assert.InRange(Vector3.Distance(cam.position, orbit.targetWhenFreeLook.position), 1f, Vector3.Distance(wall.transform.position, orbit.targetWhenFreeLook.position));
		NoErrors();
	}

	/// <summary>
	/// The extra frame after Release lets the release register before the next step.
	/// </summary>
	static void Hold(KeyCode key, int frames)
	{
		Driver.Hold(key);
		Driver.Frames(frames);
		Driver.Release(key);
		Driver.Frames(1);
	}

	[Fact]
	public void CameraFollowsFreeLookMountingAndDeath()
	{
		LoadField();
		Transform cam = orbit.transform, head = orbit.targetWhenFreeLook, hips = model.transform.Find("Hips");
		orbit.useFreeLook = true;
		orbit.freeLookPos = new Vector3(0.3f, 0, -1);
		Driver.Hold(KeyCode.LeftAlt);
		Driver.Frames(60);
		// While LeftAlt is held, the camera is expected to sit at head plus freeLookPos, within
		// 0.01.
		Assert.Equal(0f, Vector3.Distance(cam.position, head.position + orbit.freeLookPos), 2);
		Hold(KeyCode.Keypad6, 30);
		// In free look, 30 frames of Keypad6 give a yaw of 75.
		Assert.Equal(75f, cam.eulerAngles.y, 2);
		Driver.Release(KeyCode.LeftAlt);
		Driver.Hold(KeyCode.LeftControl);
		Driver.Frames(60);
		// Crouching puts the camera crouchDistance from a point crouchHeightOffset above the
		// model.
		Assert.Equal(orbit.crouchDistance, Vector3.Distance(cam.position, model.transform.position + Vector3.up * orbit.crouchHeightOffset), 2);
		Driver.Release(KeyCode.LeftControl);

		MeleeManager enemy = new GameObject("Enemy", typeof(FPSRoleManager), typeof(MeleeManager)).GetComponent<MeleeManager>();
		enemy.fpsRoleManager = enemy.GetComponent<FPSRoleManager>();
		enemy.transform.position = new Vector3(0, 1.5f, 1);
		// Both melee managers point at each other and the player's is marked Mounted, so the
		// mounted camera has a pair to face.
		enemy.pairOfMount = orbit.meleeManager;
		orbit.meleeManager.pairOfMount = enemy;
		orbit.meleeManager.mountState = MountState.Mounted;
		orbit.useMounted = true;
		orbit.MountedPos = new Vector3(0, 0.3f, -0.6f);
		model.transform.rotation = Quaternion.Euler(0, 90, 0);
		Driver.Frames(60);
		// The cosine of at least 0.9 means the camera faces the enemy to within about 26 degrees.
		Assert.InRange(Vector3.Dot(cam.forward, (enemy.transform.position - cam.position).normalized), 0.9f, 1f);

		orbit.targetWhenDead = hips;
		orbit._deathRagdoll.ragdolling = true;
		hips.position = new Vector3(2, 0.2f, 0);
		Driver.Frames(60);
		// While ragdolling, the camera follows targetWhenDead: it is crouchDistance from a point
		// deadHeightOffset above the moved hips.
		Assert.Equal(orbit.crouchDistance, Vector3.Distance(cam.position, hips.position + Vector3.up * orbit.deadHeightOffset), 2);
		NoErrors();
	}

	[Fact]
	public void PainClipsFitTheBodyAndMotionsAreFoundByName()
	{
		LoadField();
		PainMotion limp = new PainMotion { leftLegState = AnimBodyState.Broken }, clutch = new PainMotion { rightArmState = AnimBodyState.Ache }, stand = new PainMotion();
		// On a healthy body only the clip with no conditions fits. Adding ache to the right arm
		// and breaking the left leg, with its children, makes all three fit.
		Assert.Equal(new[] { false, false, true }, new[] { limp.CanUseClip(health), clutch.CanUseClip(health), stand.CanUseClip(health) });
		health.entireHealthData.ArmRight.longAche = 0.8f;
		health.entireHealthData.BreakChildren(health.entireHealthData.LegLeft);
		Assert.Equal(new[] { true, true, true }, new[] { limp.CanUseClip(health), clutch.CanUseClip(health), stand.CanUseClip(health) });

		AnimationClip down = new AnimationClip { name = "Down" };
		motiondata motions = new motiondata { DowningFromStrand = down };
		// Initialize runs before any lookup. The lookup name must match the field name exactly,
		// DowningFromStrand as written, and a miss returns null and logs.
		motions.Initialize();
		Assert.Same(down, motions.GetMotion("DowningFromStrand"));
		Assert.Null(motions.GetMotion("DowningFromStand"));
		Assert.Contains(Driver.Log, l => l.Contains("Not such as Animation DowningFromStand"));
	}
}
