/*
 * Tests of health, damage and bullets on a player and AI soldiers, each spawned from its prefab in
 * a small field scene. The constructor registers Field with a callback that runs BuildField and
 * then the extra action, which each test sets through Load just before Driver.Load. It also sets a
 * Hard mission, turns decals off and fixes the random seed. Spawn lets setup edit the prefab's
 * health manager before Instantiate, so the spawned copy starts with those values. The static
 * player, ai and field connect the scene callback to the test body. Hit applies a PartDamage
 * directly; Fire sends a real Bullet and runs 40 frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

// B1-B8 health, damage and bullets: a player and an AI soldier built as their prefabs, hit by bullets, blasts, falls and time.
public class HealthTests : GameTest, IDisposable
{
	const string Field = "HealthField";
	/// <summary>
	/// Read by the registered callback when the scene loads, so Load must set it before calling
	/// Driver.Load.
	/// </summary>
	static Action extra;

	// The player's part owners of area E.
	class Body : MonoBehaviour { public int textures, breaks, kills; void UpdateAllDamageTexture() { textures++; } void BreakSomePart() { breaks++; } void YouAreKilled() { kills++; } }

	public HealthTests()
	{
		// The lambda reads extra at load time, not at registration, so each Load call's scene
		// action is the one that runs.
		Driver.Register(Field, () => { BuildField(); extra(); });
		// Every test starts on Hard; Difficulty() replaces it, and Dispose clears it.
		GameManager.currentSingleMission = new FieldSaveData(Field, "", "") { difficulty = Difficultys.Hard };
		OptionManager.DecalStay = DecalMode.Off;
		// The seed is fixed so results drawn from UnityEngine.Random repeat from run to run.
		UnityEngine.Random.seed = 7;
	}

	/// <summary>
	/// Re-implements IDisposable as in CharacterTests, so it must call base.Dispose to delete the
	/// data folder.
	/// </summary>
	public new void Dispose()
	{
		GameManager.currentSingleMission = null;
		OptionManager.DecalStay = DecalMode.Off;
		base.Dispose();
	}

	internal static FieldManager field;
	internal static void BuildField()
	{
		new GameObject("Options").AddComponent<VellatiaInput>().defaultkeyDatas = Scenes.DefaultKeyBinds();
		field = new GameObject("FieldMaster").AddComponent<FieldManager>();
		// The infos property finds the message list through this tag.
		new GameObject("SectorMaster", typeof(VellatiaMessage)).tag = "SectorMaster";
		new GameObject("Camera", typeof(Camera)).tag = "MainCamera";
		Scenes.BuildEffects();
	}

	internal static GameObject PlayerPrefab()
	{
		GameObject root = Scenes.PlayerPrefab();
		root.AddComponent<Body>();
		return root;
	}

	internal static GameObject AIPrefab(HealthSimMode mode)
	{
		// An Opfor soldier with AI health data and AdvancedBulletDamage; the simulation mode is
		// set on the prefab, so the spawned copy inherits it.
		GameObject root = Scenes.Character<AdvancedHealthManager>(AITeam.Opfor, new AIEntireHealthData(), typeof(AdvancedBulletDamage));
		root.GetComponent<AdvancedHealthManager>().simMode = mode;
		return root;
	}

	static T Spawn<T>(GameObject prefab, Vector3 at, Action<T> setup = null) where T : HealthManager
	{
		// The setup edits the prefab, not the copy; the returned component belongs to the new
		// instance.
		if (setup != null) setup(prefab.GetComponent<T>());
		return ((GameObject)UnityEngine.Object.Instantiate(prefab, at, Quaternion.identity)).GetComponent<T>();
	}

	static AliceHealthManager player;
	static AdvancedHealthManager ai;

	static void Load(Action scene)
	{
		extra = scene;
		Driver.Load(Field);
		Driver.Frames(2);
	}

	static void Fire(FPSRoleManager shooter, Vector3 from, Vector3 dir, Action<Bullet> setup = null)
	{
		Bullet b = new GameObject("Bullet").AddComponent<Bullet>();
		// A mask of -1 makes walls and suppression test every layer. The single hit effect has no
		// ricochet chance, so the bullet stops where it hits.
		b.wallCollider = -1;
		b.SuppressCollider = -1;
		b.HitEffects = new[] { new HitEffectClass { ricochetRarelty = 0, EffectName = "Default" } };
		b.bulletShooter = shooter;
		b.SetFieldManager(field);
		// Setup runs after the defaults, so it can override them, as SetIsPlayer does in B6. One
		// frame passes before the start, then 40 frames of flight.
		if (setup != null) setup(b);
		Driver.Frames(1);
		b.BulletStart(new Ray(from, dir));
		Driver.Frames(40);
	}

	static void Hit(DamageParts part, float damage, DamageType type = DamageType.Bullet, HealthManager who = null)
	{
		// The damage comes from five units in front of the target, and the player is the default
		// target.
		who = who ?? player;
		who.ApplyPartDamage(new PartDamage(part, damage, 1, who.transform.position + Vector3.forward * 5, type, false));
	}

	// The information lines the level's messages hold.
	static string[] infos { get { return GameObject.FindWithTag("SectorMaster").GetComponent<VellatiaMessage>().infos.Select(m => m.Text).ToArray(); } }
	static Body body { get { return player.GetComponent<Body>(); } }
	static void Difficulty(Difficultys d) { GameManager.currentSingleMission.difficulty = d; }
	static void LoadPlayer(Action<AliceHealthManager> setup = null) { Load(() => player = Spawn(PlayerPrefab(), Vector3.zero, setup)); }

	// B1
	[Fact]
	public void BulletOnALimbHurtsAchesBleedsAndIsReported()
	{
		LoadPlayer();
		Hit(DamageParts.LeftArm, 40);
		PartHelthData arm = player.entireHealthData.ArmLeft;
		// On Hard, 40 damage is taken in full: 100 becomes 60.
		Assert.Equal(60, arm.health);
		Assert.Equal(0.12f, arm.nowBleeding, 3);
		Assert.True(arm.longAcheTarget > 0 && arm.rapidAche > 0);
		Assert.Equal(100, player.entireHealthData.ArmRight.health);
		Assert.Equal(new[] { "Left Arm was shot." }, infos);
		Driver.Frames(1);
		// One frame later the reported line is drawn as a GUI control.
		Assert.Contains(Driver.Controls, c => c.Text == "Left Arm was shot.");
		Assert.Equal(1, body.textures);
		Hit(DamageParts.LeftArm, 40);
		// A second 40 leaves 20 health and makes the arm Unfunctional, which disables the left
		// hand.
		Assert.Equal(PartBodyStat.Unfunctional, arm.state);
		Assert.False(player.LeftHandAlive());
		// With one arm out, the healthy parameter becomes 0.4 times the stamina ratio.
		Assert.Equal(0.4f * player.Stamina / player.StaminaMax, player.GetHealthyParam(), 3);
		// A limb that stops working aches more, at random.
		PartHelth[] limbs = Enumerable.Range(0, 10).Select(i => new PartHelth()).ToArray();
		foreach (PartHelth p in limbs) p.BecomeUnfunctional();
		Assert.Contains(limbs, p => p.longAcheTarget == 1);
		Assert.Contains(limbs, p => p.longAcheTarget == 0);
		// Ten seconds plus two frames later the message list is empty again.
		Driver.Frames(10 * 60 + 2);
		Assert.Empty(infos);
	}

	// B1: shock and death from blood loss
	[Fact]
	public void BrokenLimbBleedsIntoShockAndDeath()
	{
		Difficulty(Difficultys.Real);
		// The normal arm bleed source is cleared, and stamina regeneration is off. Death comes
		// five seconds without oxygen.
		LoadPlayer(h => { h.noO2BrainDamage = 100; h.o2IdleUsage = 1; h.StaminaGenerater = 0; h.deadWithoutO2Time = 5; h.entireHealthData.ArmLeft.bleed.from = null; });
		Hit(DamageParts.LeftArm, 250);
		Assert.Equal(PartBodyStat.Broken, player.entireHealthData.ArmLeft.state);
		Transform stump = player.entireHealthData.ArmLeft.bleedWhenBroke.from;
		// The gore object points along the stump's up axis, to within one degree.
		Assert.Equal(0, Vector3.Angle(stump.Find("Gore(Clone)").forward, stump.up), 1);
		Assert.Equal(1, body.breaks);
		// A break sends BreakSomePart but adds no info line.
		Assert.Empty(infos);
		// Polls for up to 30 seconds, in one-second steps, until shock starts; the next loop waits
		// up to 60 more seconds for death.
		for (int i = 0; i < 30 && !player.hemorrhagicShock; i++) Driver.Frames(60);
		Assert.True(player.hemorrhagicShock);
		Assert.True(player.bloodAmount < 1 && player.bloodLossStrength == 1);
		Assert.False(player.isDead);
		for (int i = 0; i < 60 && !player.isDead; i++) Driver.Frames(60);
		Assert.True(player.isDead);
		Assert.Equal(1, body.kills);
		// A dead player reads 0 here; the AI test shows 1 while alive.
		Assert.Equal(0, player.HowLooksDead());
	}

	// B1 rule: on Easy and Normal (and Real) a hit does half damage, a fall does not.
	[Theory]
	[InlineData(Difficultys.Normal, 80, 70)]
	[InlineData(Difficultys.Hard, 60, 70)]
	public void EasierDifficultiesHalveHitsButNotFalls(Difficultys d, float armAfterShot, float legAfterFall)
	{
		// Normal halves the 40 hit (100 becomes 80) while Hard takes it all (60). The 30 fall
		// costs 30 on both and causes no bleeding.
		Difficulty(d);
		LoadPlayer();
		Hit(DamageParts.LeftArm, 40);
		Hit(DamageParts.LeftLeg, 30, DamageType.Fall);
		Assert.Equal(armAfterShot, player.entireHealthData.ArmLeft.health);
		Assert.Equal(legAfterFall, player.entireHealthData.LegLeft.health);
		Assert.Equal(0, player.entireHealthData.LegLeft.nowBleeding);
	}

	// B1 rule: a shot through the chest reaches the organs the part holds and names them.
	[Fact]
	public void ThroughShotHitsOrgansAndNamesThem()
	{
		// Both rarities at 1 make every upper-body hit reach the heart and the chest.
		LoadPlayer(h => h.entireHealthData.BodyUp.HeartHitRarity = h.entireHealthData.BodyUp.ChestHitRarity = 1);
		Hit(DamageParts.UpBody, 20);
		Assert.Equal(InnerHits.Chest | InnerHits.Heart, player.entireHealthData.innerHits);
		Assert.True(player.entireHealthData.Heart.health < 100 && player.entireHealthData.Brain.health == 100);
		// The chest flag is reported as Lungs in the message.
		Assert.Equal(new[] { "Chest was shot. Organs hit: Lungs, Heart." }, infos);
	}

	// B1 rule: losing the lower body takes both legs with it, and she falls.
	[Fact]
	public void LostLowerBodyTakesTheLegsAndTheStance()
	{
		Difficulty(Difficultys.Real);
		LoadPlayer();
		Assert.True(player.CanStand());
		// On Real, 250 on the lower body also breaks both legs but leaves the arms.
		Hit(DamageParts.DownBody, 250);
		EntireHealthData e = player.entireHealthData;
		Assert.True(e.BodyDown.IsBroken() && e.LegLeft.IsBroken() && e.LegRight.IsBroken());
		Assert.False(e.ArmLeft.IsBroken());
		Assert.False(player.HasUnderBody() || player.CanStand());
		// The broken left leg is left out of the inherited part list.
		Assert.DoesNotContain(e.LegLeft, e.GetBodyPartsInherit());
		Assert.True(player._thirdPersonController.Downing);
		Assert.NotNull(GameObject.Find("Gore(Clone)"));
	}

	// B2
	[Fact]
	public void VitalsFollowStaminaAndAConcussionPasses()
	{
		LoadPlayer();
		// A fresh player starts tired with a breath target of 3. After ten seconds, stamina is
		// above 50 and the player is no longer tired.
		Assert.True(player.isTired);
		Assert.Equal(3, player.breathSpeedTarget);
		Driver.Frames(60 * 10);
		Assert.True(player.Stamina > 50 && !player.isTired);
		Assert.True(player.breathSpeed > 1 && player.bloodO2Rate == 1 && player.heartBeat > 0);
		Assert.Equal(player.Stamina / player.StaminaMax, player.GetHealthyParam(), 3);
		Assert.Equal(1, player.GetFaceCheekStrength());
		// Shift with KeypadMinus in debug mode knocks the player out. The finally block restores
		// debug mode for later tests.
		GameManager.debugMode = true;
		try
		{
			Driver.Hold(KeyCode.LeftShift);
			Driver.Press(KeyCode.KeypadMinus);
			Driver.Frames(1);
			Driver.Release(KeyCode.LeftShift);
			Assert.True(player.concussion && player.ragdoller.ragdolling && !player._thirdPersonController.enabled);
			Assert.False(player.hasConsciouns());
			Assert.Equal(3.5f, player.HowLooksAlive());
			Assert.Equal(1, player.bloodLossStrength);
			// 90 frames later consciousness is back. After 120 more frames, the controller is
			// running again in the Downed state.
			Driver.Frames(90);
			Assert.False(player.concussion || player.ragdoller.ragdolling);
			Assert.True(player.hasConsciouns());
			Driver.Frames(120);
			Assert.True(player._thirdPersonController.enabled && player._thirdPersonController.characterState == CharacterState.Downed);
		}
		finally { GameManager.debugMode = false; }
	}

	// B3: hit points mode drains one pool by part
	[Fact]
	public void AiInHitPointModeDiesFromOnePool()
	{
		Load(() => ai = Spawn<AdvancedHealthManager>(AIPrefab(HealthSimMode.OnlyHP), Vector3.zero));
		Hit(DamageParts.Head, 30, DamageType.Bullet, ai);
		Hit(DamageParts.LeftArm, 20, DamageType.Bullet, ai);
		// In OnlyHP mode both hits come off the Brain pool, which ends at 30, while the hit Head
		// stays at 100. The next 30 on a leg kills.
		Assert.Equal(30, ai.entireHealthData.Brain.health);
		Assert.Equal(100, ai.entireHealthData.Head.health);
		Assert.Equal(1, ai.HowLooksDead());
		Hit(DamageParts.RightLeg, 30, DamageType.Bullet, ai);
		Assert.True(ai.isDead && ai.ragdoller.ragdolling);
		Assert.Equal(0, ai.HowLooksDead());
		Assert.Equal(1, ai.HowLooksAlive());
	}

	// B3: per-part mode (forced on Real): pain knocks out, bleeding drains blood, a heroic soldier comes to
	[Fact]
	public void AiOnRealIsHurtPerPartKnockedOutAndComesTo()
	{
		Difficulty(Difficultys.Real);
		// Zero blood-loss times on every part make bleeding start at once.
		Load(() => ai = Spawn<AdvancedHealthManager>(AIPrefab(HealthSimMode.HeroicHP), Vector3.zero, h => { foreach (PartHelth p in h.entireHealthData.GetAllParts()) p.timeBloodLossMax = p.timeBloodLossMin = 0; }));
		// A Real mission turns HeroicHP into RealHeroic.
		Assert.Equal(HealthSimMode.RealHeroic, ai.simMode);
		Hit(DamageParts.LeftLeg, 60, DamageType.Bullet, ai);
		Assert.False(ai.concussion);
		Hit(DamageParts.RightLeg, 50, DamageType.Bullet, ai);
		// The second leg hit costs its part 50 and leaves the Brain untouched, yet the pain knocks
		// the soldier out.
		Assert.Equal(50, ai.entireHealthData.LegRight.health);
		Assert.Equal(100, ai.entireHealthData.Brain.health);
		Assert.True(ai.concussion && ai.ragdoller.ragdolling);
		Driver.Frames(1);
		Assert.True(ai.isNeutralize && ai.DeadlyPain());
		Assert.Equal(1, ai.HowLooksDead());
		// Waits up to 150 seconds for the soldier to come to; afterwards the soldier is neither
		// neutralized nor dead.
		for (int i = 0; i < 150 && ai.concussion; i++) Driver.Frames(60);
		Assert.False(ai.concussion || ai.ragdoller.ragdolling || ai.isDead);
		Assert.False(ai.isNeutralize);
	}

	/// <summary>
	/// The Soldier's side decides friend or foe in B5.
	/// </summary>
	static FPSRoleManager Shooter(AITeam side)
	{
		FPSRoleManager r = new GameObject("Shooter").AddComponent<FPSRoleManager>();
		r.soldier = new Soldier { side = side };
		return r;
	}

	// B4
	[Fact]
	public void HudShowsPartStatesBleedingHeartAndBlur()
	{
		HealthManagerGUI gui = null;
		// Heart rarity 1 makes the 120 upper-body hit stop the heart, shown as the line before the
		// Head label.
		LoadPlayer(h => h.entireHealthData.BodyUp.HeartHitRarity = 1);
		gui = player.gameObject.AddComponent<HealthManagerGUI>();
		gui.healthManager = player;
		gui._thirdPersonController = player._thirdPersonController;
		gui.tiredVisibleSim = GameObject.Find("Camera").AddComponent<MotionBlur>();
		gui.healthColor = new Gradient();
		gui.healthColor.SetKeys(new[] { new GradientColorKey(Color.red, 0), new GradientColorKey(Color.green, 1) }, new[] { new GradientAlphaKey(1, 0) });
		Driver.Frames(2);
		Assert.True(gui.tiredVisibleSim.enabled);
		// The blur amount copies the player's currentBlurAmount, which is above 0.4 while the
		// fresh player is tired.
		Assert.Equal(player.currentBlurAmount, gui.tiredVisibleSim.blurAmount);
		Assert.True(gui.tiredVisibleSim.blurAmount > 0.4f);
		Hit(DamageParts.LeftArm, 80);
		Hit(DamageParts.UpBody, 120);
		Driver.Frames(2);
		string[] labels = Driver.Controls.Where(c => c.Kind == "Label").Select(c => c.Text).ToArray();
		Assert.Equal("Head", labels[Array.IndexOf(labels, " <color=red>Cardiac arrest</color>") + 1]);
		int arm = Array.IndexOf(labels, "Left Arm");
		Assert.Equal(new[] { " <color=yellow>Disabled</color>", " Light bleeding" }, labels.Skip(arm + 1).Take(2));
		Assert.Equal(" <color=green>No injuries</color>", labels[Array.IndexOf(labels, "Right Leg") + 1]);
		// The arm at 20 health sits 0.2 along the red-to-green gradient, giving (0.8, 0.2, 0). The
		// full right leg gives green. Alpha is 0.5 in both, whatever the gradient's alpha key
		// says.
		Assert.Equal(new Color(0.8f, 0.2f, 0, 0.5f), gui.GetHealthColor(player.entireHealthData.ArmLeft));
		Assert.Equal(new Color(0, 1, 0, 0.5f), gui.GetHealthColor(player.entireHealthData.LegRight));
	}

	// B5
	[Fact]
	public void BulletReachesThePartItHitsButNotAFriend()
	{
		LoadPlayer();
		// A Blufor shooter counts as a friend, so the head-height shot leaves every part at 100.
		Fire(Shooter(AITeam.Blufor), new Vector3(0, 1.7f, -10), Vector3.forward);
		Assert.All(player.entireHealthData.GetAllParts(), p => Assert.Equal(100, p.health));
		FPSRoleManager enemy = Shooter(AITeam.Opfor);
		Fire(enemy, new Vector3(0, 1.7f, -10), Vector3.forward);
		// The Opfor shot along the same line hits only the head and becomes lastAttacker.
		Assert.True(player.entireHealthData.Head.health < 91);
		Assert.Equal(100, player.entireHealthData.BodyUp.health);
		Assert.Equal(new[] { "Head was shot." }, infos);
		Assert.Same(enemy, player.lastAttacker);
	}

	// B5 rule: a ragdoll's limb thrown on the floor is hurt by the impact, so is a part a heavy object falls on.
	[Fact]
	public void ImpactsOnLimbsHurt()
	{
		Load(() =>
		{
			new GameObject("Floor", typeof(BoxCollider)).transform.localScale = new Vector3(20, 1, 20);
			GameObject.Find("Floor").transform.position = new Vector3(0, -0.5f, 0);
			ai = Spawn<AdvancedHealthManager>(AIPrefab(HealthSimMode.Real), Vector3.zero);
			player = Spawn<AliceHealthManager>(PlayerPrefab(), new Vector3(5, 0, 0));
		});
		ai.BroadcastMessage("YouAreKilled");
		// The soldier is killed first so it ragdolls. The left arm is thrown down at 15 units per
		// second onto the floor, and the untouched left leg stays at 100.
		ai.transform.Find("ArmLeft").rigidbody.velocity = Vector3.down * 15;
		Driver.Frames(10);
		Assert.True(ai.entireHealthData.ArmLeft.health < 90);
		Assert.Equal(100, ai.entireHealthData.LegLeft.health);
		// A 10 kg crate with FreeFallDamager drops at 5 units per second onto the player standing
		// at x 5, and the head falls to 50.
		GameObject crate = new GameObject("Crate", typeof(BoxCollider), typeof(Rigidbody), typeof(FreeFallDamager));
		crate.transform.position = new Vector3(5, 3, 0);
		crate.rigidbody.mass = 10;
		crate.rigidbody.useGravity = false;
		crate.rigidbody.velocity = Vector3.down * 5;
		Driver.Frames(30);
		Assert.Equal(50, player.entireHealthData.Head.health, 1);
	}

	// B6
	[Fact]
	public void BulletDropsMarksWallsAndSuppressesOnTheWay()
	{
		OptionManager.DecalStay = DecalMode.Low;
		Load(() =>
		{
			player = Spawn<AliceHealthManager>(PlayerPrefab(), new Vector3(0, 0, 20));
			GameObject wall = new GameObject("Wall", typeof(BoxCollider), typeof(MeshFilter), typeof(MeshRenderer), typeof(DecalDynamicObjectJS));
			wall.transform.position = new Vector3(0, 0, 150);
			((BoxCollider)wall.collider).size = new Vector3(20, 20, 1);
			wall.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(-10, -10, -0.5f), new Vector3(-10, 10, -0.5f), new Vector3(10, 10, -0.5f), new Vector3(10, -10, -0.5f) }, triangles = new[] { 0, 1, 2, 0, 2, 3 } };
			DecalDynamicObjectJS decals = wall.GetComponent<DecalDynamicObjectJS>();
			decals.decalsPrefab = Driver.Prefab("decals", typeof(Edelweiss.DecalSystem.DS_Decals));
			decals.BulletDecalDatas.decalIndexs = new[] { 0 };
			GameObject.Find("Camera").transform.position = new Vector3(0, 1.5f, 145);
		});
		Edelweiss.DecalSystem.DS_Decals holes = GameObject.Find("Wall").GetComponentInChildren<Edelweiss.DecalSystem.DS_Decals>();
		// The shot at x 0.6 passes the player at z 20 without hurting the head. It hits the wall's
		// front face at z 149.5, after dropping from 1.7 to between 0.2 and 0.7.
		Fire(Shooter(AITeam.Opfor), new Vector3(0.6f, 1.7f, 0), Vector3.forward);
		// Unity names the object from a clip played at a point "One shot audio".
		Assert.NotNull(GameObject.Find("One shot audio"));
		Assert.Equal(100, player.entireHealthData.Head.health);
		ParticleSystem front = GameObject.Find("Effects").GetComponentsInChildren<ParticleSystem>().Single(p => p.name == "Front" && p.isPlaying);
		Assert.Equal(149.5f, front.transform.position.z, 2);
		Assert.InRange(front.transform.position.y, 0.2f, 0.7f);
		// The AI shot leaves no hole; the shot marked with SetIsPlayer adds exactly one projector
		// with mesh data.
		Assert.Equal(0, holes.ProjectorCount);
		Fire(player.GetComponent<FPSRoleManager>(), new Vector3(2, 1.7f, 0), Vector3.forward, b => b.SetIsPlayer());
		Assert.Equal(1, holes.ProjectorCount);
		Assert.NotEmpty(holes.DecalsMeshes[0].vertices);
	}

	// B7
	[Fact]
	public void HealthStateIsSavedAndLoadedEqual()
	{
		LoadPlayer();
		Hit(DamageParts.LeftArm, 80);
		Hit(DamageParts.LeftLeg, 30);
		Driver.Frames(60);
		AliceHealthManager hurt = player;
		// The save data is round-tripped through serialization before it is loaded into a fresh
		// player.
		AliceHealthSaveData saved = (AliceHealthSaveData)RoundTrip(hurt.GetSaveData());
		LoadPlayer();
		player.LoadSaveData(saved);
		// Reflection compares the boxed field values, so each value must match exactly.
		foreach (string f in new[] { "Stamina", "bloodAmount", "breathSpeed", "bloodO2Rate", "heartBeat" })
			Assert.Equal(typeof(AliceHealthManager).GetField(f).GetValue(hurt), typeof(AliceHealthManager).GetField(f).GetValue(player));
		Assert.Equal(hurt.entireHealthData.ArmLeft.health, player.entireHealthData.ArmLeft.health);
		Assert.Equal(hurt.entireHealthData.ArmLeft.nowBleeding, player.entireHealthData.ArmLeft.nowBleeding);
		Assert.Equal(PartBodyStat.Unfunctional, player.entireHealthData.ArmLeft.state);
		Assert.Equal(hurt.entireHealthData.LegLeft.longAcheTarget, player.entireHealthData.LegLeft.longAcheTarget);
		// Loading the hurt state into the fresh player sends it one BreakSomePart.
		Assert.Equal(1, body.breaks);
		// Negative health in the init string makes the right arm Unrecoverable.
		player.SetInitialize("leftArmHP=20,rightArmHP=-60");
		Assert.Equal(-60, player.entireHealthData.ArmRight.health);
		Assert.Equal(PartBodyStat.Unrecoverable, player.entireHealthData.ArmRight.state);
		ai = Spawn<AdvancedHealthManager>(AIPrefab(HealthSimMode.Real), Vector3.zero);
		Hit(DamageParts.Head, 40, DamageType.Bullet, ai);
		AdvancedHealthSaveData aiSaved = (AdvancedHealthSaveData)RoundTrip(ai.GetSaveData());
		AdvancedHealthManager other = Spawn<AdvancedHealthManager>(AIPrefab(HealthSimMode.Real), Vector3.zero);
		other.LoadSaveData(aiSaved);
		// The 40 head hit on the first soldier loads as 60 into a second soldier.
		Assert.Equal(60, other.entireHealthData.Head.health);
	}

	static object RoundTrip(object o)
	{
		MemoryStream m = new MemoryStream();
#pragma warning disable SYSLIB0011
		new BinaryFormatter().Serialize(m, o);
		m.Position = 0;
		return new BinaryFormatter().Deserialize(m);
#pragma warning restore SYSLIB0011
	}

	// B8 (the damage textures on the model: CharacterTests, E2)
	[Fact]
	public void BloodLossEffectPulsesAndFadesAway()
	{
		GameObject prefab = Driver.Prefab("BloodLoss", typeof(GUITexture), typeof(BloodLossEffect));
		Load(() => { });
		GameObject effect = (GameObject)UnityEngine.Object.Instantiate(prefab);
		effect.guiTexture.color = new Color(1, 0, 0, 0);
		// Started at 0.8, the effect is still visible after two seconds. After EndEffect and ten
		// more seconds, Unity's bool check on the destroyed object gives false.
		effect.GetComponent<BloodLossEffect>().SetInitial(0.8f);
		Driver.Frames(120);
		Assert.True(effect.guiTexture.color.a > 0.01f);
		effect.GetComponent<BloodLossEffect>().EndEffect();
		Driver.Frames(60 * 10);
		Assert.False(effect);
	}
}
