/*
 * Drives soldier AI through scripted scenes and checks movement, body animation, perception,
 * squads and voices. The constructor resets the shared static state and registers the AIField
 * scene, whose setup lays the floor, sector master and listener and then runs the action Load
 * stored in extra. Each test calls Load once and reads values assigned inside that action after
 * Load returns, so the tests rely on Driver.Load running the setup. Spawn clones the prefab Load
 * built, Ear components on the clones append the messages they receive to heard, and tests advance
 * time with Driver.Frames or Until before asserting, usually ending with NoErrors scanning
 * Driver.Log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// D1-D5 AI: soldiers spawned from their prefab (root: role, health, melee, AI, agent, mover; child "Body": animation, animator, footsteps;
// child "Voice"), moved on the floor, acting, perceiving, in squads and talking, as the missing AI brain would drive them.
public class AITests : GameTest
{
	const string Field = "AIField";
	/// <summary>
	/// Read by the registered setup each time the scene loads, so Load must assign it before
	/// calling Driver.Load; a null here throws inside the setup.
	/// </summary>
	static Action extra;
	/// <summary>
	/// Static so every Ear on every clone writes to one list, with entries like "A:Reached" from a
	/// root and "A/Body:AutoReload" from a child. The constructor clears it, and some tests clear
	/// it mid-test so an earlier entry cannot satisfy a later check.
	/// </summary>
	static readonly List<string> heard = new List<string>();
	/// <summary>
	/// Rebuilt by each Load and cloned by Spawn, so Load has to run first.
	/// </summary>
	static GameObject prefab;
	/// <summary>
	/// The prefab body's Animation; Clip adds every clip to it, so SoldierPrefab sets it before
	/// building any clip.
	/// </summary>
	static Animation anim;
	/// <summary>
	/// Last Soldier id handed out; reset to 0 per test, so the first spawn gets id 1.
	/// </summary>
	static int ids;

	// Receivers of the messages the soldier sends: on the root (mover, squad, melee) and the body (weapon events); the SectorMaster's subtitles.
	class Ear : MonoBehaviour
	{
		/// <summary>
		/// Prefixes the root's name and, only when this Ear has a parent, its own name: on soldier
		/// A the root Ear logs "A:Reached" and the Body Ear logs "A/Body:Bolt".
		/// </summary>
		void Note(string m) { heard.Add(transform.root.name + (transform.parent ? "/" + name : "") + ":" + m); }
		void ReachedDestination() { Note("Reached"); }
		void CantReachedDestination() { Note("CantReach"); }
		void YouAreNewLeader() { Note("Leader"); }
		void MeleeFireNow() { Note("MeleeFire"); }
		void WeaponAutoReload(Magazine m) { Note("AutoReload"); }
		void ChargeBoltByHand() { Note("Bolt"); }
	}

	/// <summary>
	/// xUnit makes a new instance per test, but these fields are static, so the counter and the
	/// heard list are reset here. The seed of 3 keeps Unity's random draws the same on every run.
	/// </summary>
	public AITests()
	{
		ids = 0;
		heard.Clear();
		// The lambda reads extra when it runs, not when it is registered, so the action Load
		// stores later is the one used.
		Driver.Register(Field, () => { Floor(); extra(); });
		UnityEngine.Random.seed = 3;
	}

	/// <summary>
	/// Order matters: the prefab must exist before the scene action spawns clones of it, and extra
	/// must be set before the scene loads. The two frames after loading let the spawned objects run
	/// before the test acts.
	/// </summary>
	static void Load(Action scene)
	{
		prefab = SoldierPrefab();
		extra = scene;
		Driver.Load(Field);
		Driver.Frames(2);
	}

	/// <summary>
	/// The floor is 1 m thick, centred at y -0.5, so its top is y 0 where soldiers spawn; it is 100
	/// m wide around the origin, so its edges lie at plus and minus 50, which the direct-move test
	/// runs into and the z 80 order lies beyond.
	/// </summary>
	static void Floor()
	{
		((BoxCollider)At("Floor", new Vector3(0, -0.5f, 0), typeof(BoxCollider)).collider).size = new Vector3(100, 1, 100);
		At("SectorMaster", Vector3.zero, typeof(VellatiaMessage)).tag = "SectorMaster";
		At("Listener", new Vector3(0, 2, -5), typeof(AudioListener));
	}

	/// <summary>
	/// Parenting makes the child part of the prefab, so Instantiate copies it along; the position
	/// is local to the parent.
	/// </summary>
	static GameObject Child(GameObject parent, string name, Vector3 at, params Type[] types)
	{
		GameObject c = Driver.Prefab(name, types);
		c.transform.parent = parent.transform; c.transform.localPosition = at;
		return c;
	}

	/// <summary>
	/// Each clip lasts one second and is registered under its own name, so tests can check it by
	/// name, as in IsPlaying("rifle_reload"); at length 1 a clip time of 0.5 is its midpoint.
	/// </summary>
	static AnimationClip Clip(string n)
	{
		AnimationClip c = new AnimationClip { name = n, length = 1 };
		anim.AddClip(c, n);
		return c;
	}
	static moveAnim Move(string n, Vector3 dir) { return new moveAnim { anim = Clip(n), bestAngle = dir }; }
	/// <summary>
	/// Names are the prefix plus a fixed suffix: Motion("rifle_ease_") gives "rifle_ease_stand",
	/// the clip the rifle test expects right after the grab.
	/// </summary>
	static AnimationSet Motion(string p)
	{
		return new AnimationSet { stand = Clip(p + "stand"), crouch = Clip(p + "crouch"), crouchMoveAnimations = new[] { Move(p + "crawl", Vector3.forward) },
			moveAnimations = new[] { Move(p + "walkF", Vector3.forward), Move(p + "walkB", Vector3.back), Move(p + "walkL", Vector3.left), Move(p + "walkR", Vector3.right) } };
	}
	// Every clip of a weapon's set, named after its field.
	static AIWeaponAnimationSet Set(string p)
	{
		// The two AnimationSet fields are set here. The loop then fills each public AnimationClip
		// field with a clip named prefix plus field name and each AnimationClip[] field with a
		// one-element array, skipping other types. With prefix "rifle_" this yields names such as
		// "rifle_Melee" and "rifle_aimUpDown" that the tests look up.
		AIWeaponAnimationSet s = new AIWeaponAnimationSet { EaseMotion = Motion(p + "ease_"), FiringMotion = Motion(p + "fire_") };
		foreach (FieldInfo f in typeof(AIWeaponAnimationSet).GetFields())
			if (f.FieldType == typeof(AnimationClip)) f.SetValue(s, Clip(p + f.Name));
			else if (f.FieldType == typeof(AnimationClip[])) f.SetValue(s, new[] { Clip(p + f.Name) });
		return s;
	}

	static GameObject SoldierPrefab()
	{
		GameObject root = Driver.Prefab("Soldier", typeof(CapsuleCollider), typeof(FPSRoleManager), typeof(AdvancedHealthManager), typeof(MeleeManager),
			typeof(CompanionAI), typeof(NavMeshAgent), typeof(NaviMeshMover), typeof(Ear));
		CapsuleCollider cc = (CapsuleCollider)root.collider;
		// A 1.8 m capsule centred at 0.9 m, so its base sits at the root's origin on the floor
		// top.
		cc.height = 1.8f; cc.center = new Vector3(0, 0.9f, 0); cc.radius = 0.3f;
		FPSRoleManager roler = root.GetComponent<FPSRoleManager>();
		roler.centerTransform = Child(root, "Center", Vector3.up).transform;
		// Perception is measured from this eye 1.6 m up to a target's Center 1 m up.
		roler.eyeTransform = Child(root, "Eye", Vector3.up * 1.6f).transform;
		root.GetComponent<AdvancedHealthManager>().simMode = HealthSimMode.OnlyHP;
		MeleeManager mm = root.GetComponent<MeleeManager>();
		mm.fpsRoleManager = roler;
		NaviMeshMover mover = root.GetComponent<NaviMeshMover>();
		mover.headingSpeed = 10; mover.speedAccel = 4; mover.speedBreak = 8;

		GameObject body = Child(root, "Body", Vector3.zero, typeof(Animation), typeof(MeshMoveAnimator), typeof(AudioSource), typeof(FootStepSound), typeof(Ear));
		// Set before the Set and Clip calls below, which add their clips to this Animation.
		anim = body.animation;
		MeshMoveAnimator mma = body.GetComponent<MeshMoveAnimator>();
		mma.headingTransform = body.transform; mma.mover = mover; mma.headingSmooth = 180;
		mma.noArmAnimSet = Set("noarm_"); mma.rifleAnimSet = Set("rifle_"); mma.pistolAnimSet = Set("pistol_");
		mma.footStepAnimation = Clip("footstep");
		mma.captureAnimation = Clip("capture"); mma.capturedAnimation = Clip("captured");
		mma.meleeManager = mm; mma.mixingTransform = body.transform;
		mma.weaponHanging = Child(body, "Hand", Vector3.zero).transform;
		mma.weaponHangingInvisible = Child(root, "Back", Vector3.zero).transform;
		mma.proneCollider = Child(body, "Prone", Vector3.zero, typeof(ProneCollider)).GetComponent<ProneCollider>();
		mma.deactiveWhenInvisible = Child(body, "Mesh", Vector3.zero);
		mma.activeWhenInvisible = Child(body, "Proxy", Vector3.zero);
		mma.neckTransforms = new Transform[0];
		// The mover and the role manager get the same animator; Body() casts moveScript back to
		// MeshMoveAnimator, so this assignment is what makes that cast work.
		mover._animator = mma; roler.moveScript = mma;
		MeleeCollider mc = Child(body, "Fist", Vector3.zero, typeof(SphereCollider), typeof(MeleeCollider)).GetComponent<MeleeCollider>();
		mc.meleeManage = mm; mc.typeTag = "NormalMelee";
		mm.meleeCollider = new[] { mc };

		FootStepSound feet = body.GetComponent<FootStepSound>();
		// The walking speed of 2 seen in the speed test lies between these bounds; the voice test
		// expects the "step" clip while walking and "run" once speed passes 3.9.
		feet.sounder = body.audio; feet.fpsRoler = roler; feet.slowMinSpeed = 0.5f; feet.slowMaxSpeed = 3;
		feet.slowFootSteps = new[] { Sound("step", 0.3f, 1, 15, null) };
		feet.fastFootSteps = new[] { Sound("run", 0.3f, 4, 30, null) };
		AIVoices voice = Child(root, "Voice", Vector3.up * 1.6f, typeof(AudioSource), typeof(AIVoices)).GetComponent<AIVoices>();
		voice.sounder = voice.audio; voice.fpsRoler = roler;
		// Both lines last 2 s, with minimum distance 5 and maximum 40; the voice test checks the
		// subtitle duration against this length of 2.
		voice.Voices = new AISpeach { FoundEnemy = new[] { Sound("line", 2, 5, 40, "Contact front!") }, Reloading = new[] { Sound("line", 2, 5, 40, "Reloading!") } };
		return root;
	}

	static audioData Sound(string clip, float length, float min, float max, string subtitle)
	{
		return new audioData { clip = new AudioClip { name = clip, length = length }, minDistance = min, maxDistance = max, subtitle = subtitle };
	}
	static Transform At(string name, Vector3 pos, params Type[] types) { GameObject g = new GameObject(name, types); g.transform.position = pos; return g.transform; }

	// Spawns the prefab and gives it its soldier record, as the field does.
	static FPSRoleManager Spawn(string name, Vector3 at, float yaw = 0, SoldierRanks rank = SoldierRanks.Private, AITeam side = AITeam.Blufor)
	{
		// The clone keeps the prefab's children and their Ears; its name becomes the prefix of
		// every heard entry.
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, at, Quaternion.Euler(0, yaw, 0));
		go.name = name;
		FPSRoleManager r = go.GetComponent<FPSRoleManager>();
		r.unitName = name;
		// Ids come from ++ids, so a test's spawns are numbered 1, 2, 3 in order; aiScript is the
		// clone's own CompanionAI, which the perception and squad tests call.
		r.soldier = new Soldier { id = ++ids, ingameName = name, rank = rank, side = side, gameObject = go, aiScript = go.GetComponent<CompanionAI>() };
		return r;
	}

	/// <summary>
	/// Relies on SoldierPrefab having set moveScript to the MeshMoveAnimator; anything else there
	/// makes the cast throw.
	/// </summary>
	static MeshMoveAnimator Body(FPSRoleManager r) { return (MeshMoveAnimator)r.moveScript; }
	static NaviMeshMover Mover(FPSRoleManager r) { return r.GetComponent<NaviMeshMover>(); }
	static bool Heard(string what) { return heard.Contains(what); }
	/// <summary>
	/// Checks before each frame and stops once the condition holds, up to max frames; the final
	/// Assert evaluates done once more, so a condition met on the last frame still passes.
	/// </summary>
	static void Until(Func<bool> done, int max = 1200) { for (int i = 0; i < max && !done(); i++) Driver.Frames(1); Assert.True(done(), "timed out"); }
	/// <summary>
	/// Fails on any log line naming an exception, a message with no receiver or a failed call,
	/// errors raised during frames that no assertion would catch.
	/// </summary>
	static void NoErrors() { Assert.DoesNotContain(Driver.Log, l => l.Contains("Exception") || l.Contains("no receiver") || l.Contains("Failed to call")); }

	// D1
	[Fact]
	public void SoldierWalksThroughADoorToItsOrderAndReportsAnUnreachableOne()
	{
		FPSRoleManager a = null;
		DoorManager door = null;
		Load(() =>
		{
			a = Spawn("A", Vector3.zero);
			// The link runs from z 5 to z 7 across the path to z 12; the DoorManager ties it to
			// the leaf, occluder and sounder.
			GameObject d = At("Door", new Vector3(0, 0, 6), typeof(OffMeshLink), typeof(AudioSource), typeof(DoorSounder), typeof(OcclusionPortal)).gameObject;
			OffMeshLink link = d.GetComponent<OffMeshLink>();
			link.startTransform = At("Before", new Vector3(0, 0, 5));
			link.endTransform = At("After", new Vector3(0, 0, 7));
			d.GetComponent<DoorSounder>().audioSource = d.audio;
			d.GetComponent<DoorSounder>().OpenSound = new AudioClip();
			door = d.AddComponent<DoorManager>();
			door.meshdata = new GameObject("Leaf");
			door.offMeshLink = link;
			door.occuluder = d.GetComponent<OcclusionPortal>();
			door.occuluder.open = false;
			((BoxCollider)At("Platform", new Vector3(6, 0.5f, 12), typeof(BoxCollider)).collider).size = new Vector3(2, 1, 2);
		});
		// Target z 12 with completion radius 0.5, so arrival counts from z 11.5; the later range
		// allows 11.4 as slack.
		Mover(a).MoveOrder(new MoveOrderData(new Vector3(0, 0, 12), 0.5f));
		Driver.Frames(30);
		Assert.Equal(AIAnimState.Moving, Mover(a).nowAnimStat);
		Assert.Equal(CharacterState.Trotting, Body(a).characterState);
		Until(() => door.DoorIsOpening());
		Assert.True(door.audio.isPlaying && door.occuluder.open);
		// The door should open while the soldier is still near the link's start at z 5.
		Assert.InRange(a.transform.position.z, 3.9f, 5.1f);
		Until(() => Heard("A:Reached"));
		Assert.True(door.DoorIsOpen());
		Assert.InRange(a.transform.position.z, 11.4f, 12);
		Driver.Frames(60);
		Assert.False(Mover(a).moving);
		Assert.Equal(AIAnimState.Idle, Mover(a).nowAnimStat);
		Assert.Equal(CharacterState.Idle, Body(a).characterState);

		Mover(a).MoveOrder(new Vector3(0, 0, 80), 0.5f);
		// Checked with no frame advanced, so the report has to arrive during MoveOrder itself.
		Assert.True(Heard("A:CantReach"));
		Driver.Frames(30);
		Assert.False(Mover(a).moving);
		Assert.InRange(a.transform.position.z, 11.4f, 12);
		Mover(a).MoveOrder(new Vector3(6, 1, 12), 0.5f); // a platform higher than a step, with no link up
		// One CantReach entry per unreachable order.
		Assert.Equal(2, heard.Count(h => h == "A:CantReach"));
		NoErrors();
	}

	// D2 rule: a move past the agent (a tackle's) goes the world's way it is given whatever the body faces, and stops where the floor ends.
	[Fact]
	public void ADirectMoveGoesItsWayAndStopsAtTheFloorsEdge()
	{
		FPSRoleManager a = null;
		// Spawned 2 m from the floor's edge at z -50 and facing +x, so a move along world back
		// runs at right angles to the facing.
		Load(() => a = Spawn("A", new Vector3(0, 0, -48), 90));
		// Both calls are repeated every frame for 120 frames, far more than 2 m needs, so the
		// checks below test that the soldier stops at the edge.
		for (int i = 0; i < 120; i++) { Mover(a).IgnoreObstaclesThisFlame(); Mover(a).InputRawDirection(Vector3.back); Driver.Frames(1); }
		// Precision 2 rounds x to hundredths, so any drift toward the facing fails.
		Assert.Equal(0, a.transform.position.x, 2);
		Assert.InRange(a.transform.position.z, -50.01f, -49.7f);
	}

	// D1 rule: the speed limit follows the stance: running only with the weapon down, crouching slowest.
	[Fact]
	public void RunningIsFastOnlyWithTheWeaponDownAndCrouchingIsSlow()
	{
		FPSRoleManager a = null;
		Load(() => a = Spawn("A", Vector3.zero));
		MeshMoveAnimator body = Body(a);
		Mover(a).MoveOrder(new Vector3(0, 0, 40), 0.5f);
		Driver.Frames(120);
		// Walking with the weapon down, speed settles at 2 after 120 frames.
		Assert.Equal(2, Mover(a).currentMoveSpeed, 2);
		body.running = true;
		Driver.Frames(60);
		Assert.Equal(4, Mover(a).currentMoveSpeed, 2);
		// No weapon is held, so the noarm_ set plays; SprintMotion is one of its clip fields.
		Assert.True(body.IsRunning() && body.characterState == CharacterState.Running && body.animation.IsPlaying("noarm_SprintMotion"));
		body.running = false; body.crouching = true;
		Driver.Frames(60);
		Assert.Equal(1, Mover(a).currentMoveSpeed, 2);
		Assert.Equal(CharacterState.Crawling, body.characterState);
		NoErrors();
	}

	[Fact]
	public void SoldierDropsDownALedgeOnItsWay()
	{
		FPSRoleManager a = null;
		Load(() =>
		{
			((BoxCollider)At("Ledge", new Vector3(0, 1.5f, 0), typeof(BoxCollider)).collider).size = new Vector3(10, 3, 10);
			// The ledge spans y 0 to 3 and z -5 to 5, so the soldier starts on its top 5 m from
			// the edge.
			a = Spawn("A", new Vector3(0, 3, 0));
		});
		Mover(a).MoveOrder(new Vector3(0, 0, 12), 0.5f);
		Until(() => Mover(a).nowAnimStat == AIAnimState.Fall);
		// The fall should start at the ledge edge at z 5, with half a metre of slack before it.
		Assert.InRange(a.transform.position.z, 4.5f, 5.1f);
		Until(() => Heard("A:Reached"));
		Assert.InRange(a.transform.position.y, -0.01f, 0.01f);
		NoErrors();
	}

	// D1 rule: a link with no door is walked across; a ragdoll on a link leaves the soldier taking orders again.
	[Fact]
	public void SoldierCrossesADoorlessLinkAndTakesOrdersAfterARagdollOnIt()
	{
		FPSRoleManager a = null;
		Load(() =>
		{
			a = Spawn("A", Vector3.zero);
			OffMeshLink link = At("Gap", new Vector3(0, 0, 6), typeof(OffMeshLink)).GetComponent<OffMeshLink>();
			link.startTransform = At("Before", new Vector3(0, 0, 5));
			link.endTransform = At("After", new Vector3(0, 0, 7));
		});
		Mover(a).MoveOrder(new Vector3(0, 0, 12), 0.5f);
		Until(() => Heard("A:Reached"));
		Mover(a).MoveOrder(new Vector3(0, 0, 0), 0.5f);
		// Waits until z drops below 6.5, which on the way back is within the link's span between 7
		// and 5.
		Until(() => a.transform.position.z < 6.5f);
		a.BroadcastMessage("OnStartingRagdoll");
		a.BroadcastMessage("OnStoppingRagdoll");
		a.BroadcastMessage("OnStoppedRagdoll", true);
		// Cleared so the earlier "A:Reached" cannot satisfy the final wait.
		heard.Clear();
		Until(() => !Body(a).tumbling, 400);
		Mover(a).MoveOrder(new Vector3(3, 0, 3), 0.5f);
		Until(() => Heard("A:Reached"));
	}

	// D1: the test agent drops down a ledge no farther than the link's end and crosses a link of another kind by itself.
	[Fact]
	public void TestAgentDropsDownWithoutOvershootingAndCrossesADoorLink()
	{
		NavMeshAgent agent = null;
		Load(() =>
		{
			((BoxCollider)At("Ledge", new Vector3(0, 1.5f, 0), typeof(BoxCollider)).collider).size = new Vector3(10, 3, 10);
			OffMeshLink link = At("Door", new Vector3(0, 0, 9), typeof(OffMeshLink)).GetComponent<OffMeshLink>();
			link.startTransform = At("Before", new Vector3(0, 0, 8));
			link.endTransform = At("After", new Vector3(0, 0, 10));
			// Starts on the ledge top at y 3; its target at z 14 lies past the drop off the edge
			// at z 5 and the door link from 8 to 10.
			agent = At("Agent", new Vector3(0, 3, 0), typeof(NavMeshAgent), typeof(NavAgentTest)).GetComponent<NavMeshAgent>();
			agent.speed = 10;
			agent.GetComponent<NavAgentTest>().target = At("Target", new Vector3(0, 0, 14));
		});
		float over = 0;
		for (int i = 0; i < 300 && agent.transform.position.z < 13.9f; i++)
		{
			Driver.Frames(1);
			// Only links ending before z 6 count, that is the drop off the ledge, not the door
			// link ending at 10; over keeps the farthest the agent got past that end while still
			// on the link.
			if (agent.isOnOffMeshLink && agent.currentOffMeshLinkData.endPos.z < 6) over = Mathf.Max(over, agent.transform.position.z - agent.currentOffMeshLinkData.endPos.z);
		}
		Assert.InRange(over, 0, 0.01f);
		// Precision 1 rounds both values to one decimal, so the agent has to end within about 0.05
		// of 14.
		Assert.Equal(14, agent.transform.position.z, 1);
	}

	// D2
	[Fact]
	public void BodyHoldsARifleAimsReloadsDejamsStrikesAndDropsItWhenKilled()
	{
		FPSRoleManager a = null;
		Load(() => a = Spawn("A", Vector3.zero));
		MeshMoveAnimator body = Body(a);
		Animation an = body.animation;
		GameObject rifle = new GameObject("Rifle", typeof(BoxCollider), typeof(Rigidbody), typeof(Weapon));
		Weapon w = rifle.GetComponent<Weapon>();
		w.gripType = GripMode.Rifle; w.Offset = new Vector3(0.1f, 0, 0.2f);
		a.BroadcastMessage("GrabWeapon", w);
		Driver.Frames(2);
		// Two frames after GrabWeapon the rifle hangs from the Hand child at its Offset and is the
		// role manager's hand item.
		Assert.True(rifle.transform.parent == body.weaponHanging && rifle.transform.localPosition == w.Offset && a.handItem == w.objectData);
		Assert.True(rifle.rigidbody.isKinematic && !rifle.collider.enabled && an.IsPlaying("rifle_ease_stand"));

		// The heading turns only the body child; the root's yaw stays 0.
		body.SetHeading(90f);
		Driver.Frames(60);
		Assert.Equal(90, body.transform.eulerAngles.y, 1);
		Assert.Equal(0, a.transform.eulerAngles.y, 1);
		body.DeleteHeading();
		body.SetWatchPos(new Vector3(-10, 1, -10)); // behind-left: the body turns until the head (90 degrees) can see it
		Driver.Frames(90);
		// From the origin the watch point lies at bearing 225 degrees; a body yaw of 315 leaves it
		// exactly 90 degrees off the heading.
		Assert.Equal(315, body.transform.eulerAngles.y, 1);

		Assert.False(body.ReadyToFire());
		// SetWeapon is a coroutine, so it runs only once started on the body.
		body.StartCoroutine(body.SetWeapon(true));
		body.SetElevation(30);
		Driver.Frames(40);
		Assert.True(body.weaponRised && body.ReadyToFire() && an.IsPlaying("rifle_fire_stand"));
		Driver.Frames(20);
		Assert.Equal(30, body.nowElevation, 2);
		// With the clip one second long, elevation 30 is expected to put aimUpDown at its midpoint
		// 0.5.
		Assert.Equal(0.5f, an["rifle_aimUpDown"].time, 2);

		body.StartReload();
		Driver.Frames(10);
		Assert.True(body.IsReloading() && an.IsPlaying("rifle_reload") && !body.ReadyToFire());
		// WeaponAutoReload reaches the Body's Ear, so the entry carries "A/Body".
		Until(() => Heard("A/Body:AutoReload"));
		Assert.True(body.reloaded && !body.IsReloading());
		body.StartDejam();
		Until(() => Heard("A/Body:Bolt"));
		Assert.True(body.dejamed && body.ReadyToFire());

		Assert.True(body.CanMelee());
		body.StartMelee();
		Driver.Frames(5);
		Assert.True(body.meleeing && an.IsPlaying("rifle_Melee") && body.characterState == CharacterState.Melee);
		// The wait also needs the melee to end before the stomp starts.
		Until(() => Heard("A:MeleeFire") && !body.meleeing);
		body.StartStompMelee();
		Driver.Frames(5);
		Assert.True(an.IsPlaying("rifle_BelowMelee"));
		Until(() => !body.meleeing);

		a.BroadcastMessage("YouAreKilled");
		// The kill drops the rifle at once, with no frame between: unparented, collider on,
		// physics back.
		Assert.True(rifle.transform.parent == null && rifle.collider.enabled && !rifle.rigidbody.isKinematic);
		Assert.True(w.objectData.exist == existType.isInField && a.handItem == null && !body.enabled);
		NoErrors();
	}

	// D2 rule: a soldier ragdolled while raising its rifle raises it once up again.
	[Fact]
	public void RagdollWhileRaisingTheRifleDoesNotStopItRisingAgain()
	{
		FPSRoleManager a = null;
		Load(() => a = Spawn("A", Vector3.zero));
		MeshMoveAnimator body = Body(a);
		// Five frames into raising, the ragdoll starts and stops; a second raise must still finish
		// within 300 frames.
		body.StartCoroutine(body.SetWeapon(true));
		Driver.Frames(5);
		a.BroadcastMessage("OnStartingRagdoll");
		a.BroadcastMessage("OnStoppedRagdoll", true);
		body.StartCoroutine(body.SetWeapon(true));
		Until(() => body.weaponRised, 300);
	}

	// D2 rule: a hit from the front knocks it over backwards (tumble), from behind face down; either way it halts and gets up.
	[Fact]
	public void HitFromTheFrontTumblesFromBehindGoesDownAndBothGetUp()
	{
		FPSRoleManager a = null;
		Load(() => a = Spawn("A", Vector3.zero));
		MeshMoveAnimator body = Body(a);
		Mover(a).MoveOrder(new Vector3(0, 0, 30), 0.5f);
		Driver.Frames(60);
		// The hit comes from z 10, ahead of the soldier walking toward +z, so it counts as from
		// the front.
		body.ImHit(new Vector3(0, 1, 10));
		Driver.Frames(3);
		Assert.True(body.tumbling && !body.Downing && body.animation.IsPlaying("noarm_TumbleStartAnim"));
		Driver.Frames(30);
		Assert.Equal(0, Mover(a).currentMoveSpeed, 2);
		Until(() => !body.tumbling, 400);
		Assert.Equal(animPhase.None, body.nowAnimPhase);
		// 5 m behind the soldier's current position along z.
		body.ImHit(a.transform.position - Vector3.forward * 5);
		Driver.Frames(3);
		Assert.True(body.Downing && !body.tumbling);
		Until(() => body.nowAnimPhase == animPhase.Doing, 60);
		Driver.Frames(1);
		Assert.Equal(CharacterState.Downed, body.characterState);
		Assert.Equal(0.5f, body.GetCurrentStealth());
		Until(() => !body.Downing, 400);
		Driver.Frames(60);
		// Once up, the soldier resumes the earlier order to z 30.
		Assert.True(Mover(a).currentMoveSpeed > 1);
		NoErrors();
	}

	// D2 rule: capture works only within reach (2 m); the captive goes down, plays captured, and is neutralized.
	[Fact]
	public void CaptureNeedsReachThenTheCaptiveGoesDownAndIsNeutralized()
	{
		FPSRoleManager a = null, b = null, far = null;
		// B stands 1 m from A, inside the 2 m reach; C stands 5 m away.
		Load(() => { a = Spawn("A", Vector3.zero); b = Spawn("B", new Vector3(0, 0, 1), 0, SoldierRanks.Private, AITeam.Opfor); far = Spawn("C", new Vector3(5, 0, 0)); });
		Body(a).StartCoroutine(Body(a).StartCapture(far));
		Driver.Frames(5);
		Assert.False(Body(a).beingCapturing || Body(far).Downing);
		bool wentDown = false;
		Body(a).StartCoroutine(Body(a).StartCapture(b));
		// Downing may pass before the capture completes, so it is sampled every frame, not only at
		// the end.
		for (int i = 0; i < 300 && !b.isCaptured; i++) { Driver.Frames(1); wentDown |= Body(b).Downing; }
		Assert.True(wentDown && b.isCaptured && b.GetComponent<HealthManager>().isNeutralize && Body(b).animation.IsPlaying("captured"));
		Assert.False(b.soldier.aiScript.CanChangeAIStat() || Body(a).beingCapturing);
		NoErrors();
	}

	// D3
	[Fact]
	public void SoldierSeesWhatIsInFrontAndUnblockedAndHearsItsNoise()
	{
		FPSRoleManager a = null, walled = null, away = null, enemy = null;
		Load(() =>
		{
			a = Spawn("A", Vector3.zero);
			walled = Spawn("W", new Vector3(6, 0, 0));
			away = Spawn("F", new Vector3(-6, 0, 0), 180);
			enemy = Spawn("E", new Vector3(0, 0, 20), 180, SoldierRanks.Private, AITeam.Opfor);
			((BoxCollider)At("Wall", new Vector3(3.5f, 1, 10), typeof(BoxCollider)).collider).size = new Vector3(2, 4, 0.5f);
		});
		// The wall spans x 2.5 to 4.5 around z 10; W's line to E at (0,0,20) crosses z 10 at x 3,
		// inside it, while A's line runs along x 0, clear of it.
		EnemyList seen = new EnemyList(enemy, Time.time);
		CompanionAI ai = a.soldier.aiScript;
		float standing = ai.CanSeeTarget(seen);
		// Visibility falls with distance: from A's eye at (0,1.6,0) to E's centre at (0,1,20),
		// about 20 m, it is 1 minus 20 over viewDistance.
		Assert.Equal(1 - Vector3.Distance(a.GetWorldEyePosition(), enemy.centerTransform.position) / ai.viewDistance, standing, 3);
		// W is walled off, F faces away from E and A cannot see a point behind it, so the three
		// sum to 0.
		Assert.Equal(0, walled.soldier.aiScript.CanSeeTarget(seen) + away.soldier.aiScript.CanSeeTarget(seen) + ai.CanSeePosition(new Vector3(0, 1, -10)));
		Assert.True(away.soldier.aiScript.CanSeePosition(new Vector3(-6, 1, -10)) > 0);
		Body(enemy).crouching = true;
		Driver.Frames(2);
		// A crouching target is expected at half the standing value.
		Assert.Equal(standing * 0.5f, ai.CanSeeTarget(seen), 3);

		Assert.Equal(0, ai.CanListenTarget(seen));
		enemy.GetComponentInChildren<AIVoices>().SayFind();
		Assert.InRange(ai.CanListenTarget(seen), 0.1f, 0.9f);
		// The wall that blocks W's sight does not stop it hearing.
		Assert.True(walled.soldier.aiScript.CanListenTarget(seen) > 0);
		Driver.Frames(150);
		Assert.Equal(0, ai.CanListenTarget(seen));
		ai.AimTarget = seen;
		// A new squad of A alone reports the target once A's AimTarget is set.
		Assert.True(new AISquad(a.soldier).IsSomeoneTargeting(seen));
		NoErrors();
	}

	// D4
	[Fact]
	public void SquadSharesWhatItSeesPicksLeaderAndObserverAndWalksItsWaypoints()
	{
		FPSRoleManager s1 = null, s2 = null, s3 = null, enemy = null;
		Load(() =>
		{
			s1 = Spawn("S1", Vector3.zero);
			s2 = Spawn("S2", new Vector3(3, 0, 0), 0, SoldierRanks.Sergeant);
			s3 = Spawn("S3", new Vector3(-3, 0, 0), 180, SoldierRanks.Corporal);
			enemy = Spawn("E", new Vector3(1, 0, 20), 180, SoldierRanks.Private, AITeam.Opfor);
		});
		AISquad squad = new AISquad(s1.soldier);
		squad.Member = new[] { s1.soldier, s2.soldier, s3.soldier };
		squad.InitiateEnemyList(4);
		// S2, the sergeant, outranks the corporal and the private, and gets YouAreNewLeader on its
		// root.
		squad.SetNextLeader();
		Assert.True(squad.IsLeader(s2.soldier) && Heard("S2:Leader"));
		Assert.Same(s1.soldier, squad.GetLowestRank());

		EnemyList seen = new EnemyList(enemy, Time.time);
		foreach (Soldier s in squad.Member)
			if (s.aiScript.CanSeeTarget(seen) > 0) { seen.IncreaseKnown(1); squad.AddEnemyList(seen); }
		Assert.True(squad.TargetEnemy[0] == seen && squad.TargetEnemy[1] == null && squad.TargetEnemyCount == 1 && squad.GetEnemy(enemy.soldier) == seen);
		AIScoreRank best = squad.MaxVisibleToTarget(seen);
		Assert.True((best.owner == s1.soldier || best.owner == s2.soldier) && best.score > 0.75f);
		// The point 10 m in front of S3, which faces -z, is best seen by S3.
		Assert.Same(s3.soldier, squad.MaxVisibleToTarget(new Vector3(-3, 1, -10)).owner);

		squad.WayPoints = new[] { new AISquadWayPoint(new Vector3(0, 0, -10), AICombatMode.HoldFire, AIBehaviorMode.Stealth), new AISquadWayPoint(new Vector3(10, 0, -10), AICombatMode.OpenFire, AIBehaviorMode.StayFrosty) };
		squad.WayPoints[0].nextWPIndex = 1;
		squad.CurrentWayPoint = squad.WayPoints[0];
		MoveOrderData order = squad.GetCurrentMoveTarget();
		Assert.True(order.position == new Vector3(0, 0, -10) && order.completeRadius == 2 && squad.NumberOfCanMovingUnit() == 3);
		foreach (Soldier s in squad.Member) Mover(s.GetRoler()).MoveOrder(order);
		Driver.Frames(30);
		Assert.True(squad.NumberOfMovingUnit() == 3 && squad.HalfOfTeamMoving());
		Until(() => squad.NumberOfMovingUnit() == 0);
		// Exactly three root-level Reached entries; child Ears' entries contain "/" and are
		// excluded.
		Assert.Equal(3, heard.Count(h => h.EndsWith(":Reached") && !h.Contains("/")));
		squad.CurrentWayPoint = squad.GetNextWayPoint();
		Assert.Equal(new Vector3(10, 0, -10), squad.GetCurrentMoveTarget().position);

		// Checking a target replaces the current waypoint's mission and moves the target to the
		// enemy's position.
		squad.CheckTarget(seen);
		Assert.Equal(AIMission.CheckTarget, squad.CurrentWayPoint.Mission);
		Assert.Equal(enemy.transform.position, squad.GetCurrentMoveTarget().position);
		squad.CurrentWayPoint = new AISquadWayPoint(Vector3.zero, AIMission.Destroy, enemy.soldier);
		enemy.transform.position = new Vector3(5, 0, 25);
		// A Destroy waypoint follows its target soldier, so moving E moves the target with it.
		Assert.Equal(new Vector3(5, 0, 25), squad.GetCurrentMoveTarget().position);

		GuardPoint gp = new GuardPoint { GuardDirection = 90, id = 7 };
		GPGroup group = new GPGroup(new int[0]);
		group.AddGP(gp.id);
		Assert.True(group.HasGP(7));
		// GuardDirection 90 points the heading toward +x from S1, so the body yaw ends at 90.
		Body(s1).SetHeading(Body(s1).transform.position + gp.GetGuardDirVector3());
		Driver.Frames(60);
		Assert.Equal(90, Body(s1).transform.eulerAngles.y, 1);
		NoErrors();
	}

	// D4 rule: an enemy counts as detected once awareness reaches 1; below that the squad keeps it as the one to look for;
	// a lost enemy is estimated where its last speed carries it.
	[Fact]
	public void SquadCountsOnlyDetectedEnemiesAndEstimatesLostOnes()
	{
		FPSRoleManager a = null, e1 = null, e2 = null;
		Load(() => { a = Spawn("A", Vector3.zero); e1 = Spawn("E1", new Vector3(0, 0, 20)); e2 = Spawn("E2", new Vector3(5, 0, 20)); });
		AISquad squad = new AISquad(a.soldier);
		squad.InitiateEnemyList(2);
		EnemyList first = new EnemyList(e1, Time.time), second = new EnemyList(e2.gameObject, Time.time);
		// A fresh entry is not yet detected, so adding it returns false and it becomes the unknown
		// target.
		Assert.False(squad.AddEnemyList(first));
		Assert.True(squad.TargetEnemyCount == 0 && squad.GetUnknownTarget() == first);
		Assert.True(first.IncreaseKnown(0.5f)); // exactly 1: detected
		// CountEnemy recounts after the rise, moving the entry from unknown to counted.
		squad.CountEnemy();
		Assert.True(squad.TargetEnemyCount == 1 && squad.GetUnknownTarget() == null);
		// Once past detection the call returns false; adding 5 to 1 leaves known at 4, so the test
		// expects a cap there.
		Assert.False(first.IncreaseKnown(5));
		Assert.Equal(4, first.known);
		squad.AddEnemyList(second);
		second.IncreaseKnown(0.1f);
		Assert.True(squad.TargetEnemyCount == 1 && squad.GetUnknownTarget() == second);
		Assert.True(squad.DeleteEnemyList(first));
		// Deleting the first entry shifts the second into slot 0 and frees slot 1.
		Assert.True(squad.TargetEnemy[0] == second && squad.TargetEnemy[1] == null);

		AISquad full = new AISquad(a.soldier); // a full list takes no new enemy and reports none
		full.InitiateEnemyList(1);
		EnemyList seen = new EnemyList(e1, Time.time), other = new EnemyList(e2, Time.time);
		seen.IncreaseKnown(1); other.IncreaseKnown(1);
		Assert.True(full.AddEnemyList(seen));
		Assert.False(full.AddEnemyList(other));

		Mover(e2).MoveOrder(new Vector3(5, 0, 40), 0.5f);
		Driver.Frames(120);
		second.RefleshClearData(Time.time);
		Vector3 at = e2.centerTransform.position;
		// The estimate carries the last recorded speed forward: at the walking speed 2 for 3 s, 6
		// m further along z.
		Assert.Equal((at + Vector3.forward * 2 * 3).z, second.GetEstimatePosition(Time.time + 3).z, 1);
		NoErrors();
	}

	// D4 rule: a copy of a squad bound to a new soldier set leaves the original's members, enemies and waypoints alone.
	[Fact]
	public void ASquadCopyLeavesTheOriginalAsItWas()
	{
		FPSRoleManager a = null, e = null;
		Load(() => { a = Spawn("A", Vector3.zero); e = Spawn("E", new Vector3(0, 0, 20)); });
		AISquad squad = new AISquad(a.soldier);
		squad.InitiateEnemyList(2);
		EnemyList seen = new EnemyList(e, Time.time);
		squad.TargetEnemy[0] = seen;
		squad.WayPoints = new[] { new AISquadWayPoint(Vector3.zero, AIMission.Destroy, e.soldier) };
		Soldier a2 = new Soldier { id = a.soldier.id }, e2 = new Soldier { id = e.soldier.id };
		// Soldiers are matched by id: a2 takes A's place and e2 E's in the copy.
		AISquad copy = squad.GetCopy(new[] { a2, e2 });
		Assert.True(copy.Member[0] == a2 && copy.TargetEnemy[0].soldier == e2 && copy.WayPoints[0].MissionTarget == e2);
		// The original keeps its own soldiers, and its entry still points to E, so the copy holds
		// a separate entry.
		Assert.True(squad.Member[0] == a.soldier && squad.TargetEnemy[0] == seen && seen.soldier == e.soldier && squad.WayPoints[0].MissionTarget == e.soldier);
	}

	// D4 rule: an entry of an object with no role manager is made and updated with an error logged; awareness rises to its target.
	[Fact]
	public void EnemyEntriesStandWithoutARoleManagerAndAwarenessReachesItsTarget()
	{
		FPSRoleManager a = null, e = null;
		Load(() => { a = Spawn("A", Vector3.zero); e = Spawn("E", new Vector3(0, 0, 20)); });
		GameObject crate = new GameObject("Crate");
		// none is built for a crate with no FPSRoleManager using four arguments; the next line
		// builds another crate entry with three.
		EnemyList entry = new EnemyList(a, Time.time), none = new EnemyList(crate, Time.time, Vector3.forward, Vector3.forward);
		new EnemyList(crate, Time.time, Vector3.forward);
		entry.EnemyListUpdate(new EnemyList(e, Time.time));
		Assert.Same(e.GetComponent<MeleeManager>(), entry.meleeManager);
		entry.EnemyListUpdate(none);
		// Three errors: one per crate entry built, and one from updating entry with none.
		Assert.Equal(3, Driver.Log.Count(l => l.Contains("has no FPSRoleManager")));
		Assert.True(entry.IncreaseKnownToTarget(0.6f, 1, 1) && entry.known == 1);
		Assert.True(none.IncreaseKnownToTarget(0.6f, 1) && none.known == 1);
	}

	// D5
	[Fact]
	public void SoldiersSpeakWithSubtitlesAndTheirStepsAndVoicesAreHeardBySpeed()
	{
		FPSRoleManager a = null, b = null, player = null;
		Load(() =>
		{
			a = Spawn("A", Vector3.zero);
			b = Spawn("B", new Vector3(3, 0, 22), 180, SoldierRanks.Private, AITeam.Opfor);
			player = Driver.Prefab("Player", typeof(FPSRoleManager), typeof(MeleeManager)).GetComponent<FPSRoleManager>();
			Child(player.gameObject, "Mouth", Vector3.zero, typeof(AudioSource), typeof(PlayerVoice));
			// The clone, with its Mouth child and PlayerVoice, stands at (-2,0,22), 5 m from B.
			player = ((GameObject)UnityEngine.Object.Instantiate(player.gameObject, new Vector3(-2, 0, 22), Quaternion.identity)).GetComponent<FPSRoleManager>();
		});
		VellatiaMessage board = GameObject.FindWithTag("SectorMaster").GetComponent<VellatiaMessage>();
		AIVoices voice = a.GetComponentInChildren<AIVoices>();
		voice.SayFind();
		// Subtitle text is the speaker's name, " :" and the line.
		Assert.Equal("A :Contact front!", board.subtitles.Single().Text);
		// 2 is the line's clip length set in SoldierPrefab.
		Assert.Equal(Time.time + 2 + 5, board.subtitles[0].Duration, 3);
		voice.SayReloading(); // still talking: not over itself
		Assert.Single(board.subtitles);
		Driver.Frames(2);
		// Two frames later the subtitle is among the drawn controls.
		Assert.Contains(Driver.Controls, c => c.Text == "A :Contact front!");
		Assert.True(b.soldier.aiScript.CanListenTarget(new EnemyList(a, Time.time)) > 0);

		PlayerVoice pv = player.GetComponentInChildren<PlayerVoice>();
		EnemyList thePlayer = new EnemyList(player, Time.time);
		Assert.Equal(0, b.soldier.aiScript.CanListenTarget(thePlayer));
		pv.StartEffect(Sound("shout", 1, 2, 20, null));
		// The shout has minimum distance 2 and maximum 20; B, 5 m away, hears it above 0.5.
		Assert.True(b.soldier.aiScript.CanListenTarget(thePlayer) > 0.5f);

		// Steps (the footstep clip's event, sent here by hand: the stand-in's SyncLayer does not run the zero-weight footstep clip).
		EnemyList walker = new EnemyList(a, Time.time);
		FootStepSound feet = a.GetComponentInChildren<FootStepSound>();
		// A step while standing plays no sound.
		feet.CreateFootStep();
		Assert.False(feet.sounder.isPlaying);
		Mover(a).MoveOrder(new Vector3(0, 0, 40), 0.5f);
		Until(() => a.transform.position.z > 15);
		feet.CreateFootStep();
		// Walking past z 15, the step uses the slow clip and B hears it.
		Assert.True(feet.sounder.clip.name == "step" && b.soldier.aiScript.CanListenTarget(walker) > 0);
		float walking = feet.GetCurrentNoise(12);
		Body(a).running = true;
		// Waits for running speed and for the last step sound to stop before making the next step.
		Until(() => Mover(a).currentMoveSpeed > 3.9f && !feet.sounder.isPlaying);
		feet.CreateFootStep();
		Assert.Equal("run", feet.sounder.clip.name);
		float running = feet.GetCurrentNoise(12);
		Assert.True(running > walking && walking > 0);
		// By now the line's subtitle is gone from the drawn controls.
		Assert.DoesNotContain(Driver.Controls, c => c.Text == "A :Contact front!");
		NoErrors();
	}
}
