/*
 * Xunit tests that drive the game's dungeon and world scenes through the Driver harness and assert
 * on what each scene does over a number of frames. Each test gets its scene in one of two ways.
 * Dungeon loads the real dungeon scene for a given seed. Load stores a build delegate and loads
 * the registered "World" scene, whose contents that delegate creates. Small helpers find objects,
 * level and compare vectors within a tolerance, and step frames until a condition holds. Dispose
 * resets the static game settings that the tests change, so each test starts from the same values.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using JsArray = UnityScript.Lang.Array;

// F1-F6 the world: the random dungeon and its items, doors, hit effects, world sounds and scene helpers.
public class WorldTests : GameTest, IDisposable
{
	/// <summary>
	/// Scene name registered with the Driver in the constructor; loading it runs whatever delegate
	/// is stored in build.
	/// </summary>
	const string World = "World";
	/// <summary>
	/// Static so that the registered lambda and each test's Load share it; it must be set before
	/// Driver.Load(World), or invoking it throws.
	/// </summary>
	static Action build;

	/// <summary>
	/// The lambda reads build only when the scene loads, so each load runs the scene most recently
	/// passed to Load.
	/// </summary>
	public WorldTests() { Driver.Register(World, () => build()); }

	/// <summary>
	/// Because the class lists IDisposable itself, this hiding method is what a Dispose call
	/// through the interface runs. It resets the mission, the seed (set by Dungeon), quality level
	/// 3 (changed by the light test) and SE volume 1 (changed by the blast test) before the base
	/// cleanup.
	/// </summary>
	public new void Dispose()
	{
		GameManager.currentSingleMission = null;
		GameManager.MapSeed = 0;
		QualitySettings.SetQualityLevel(3);
		OptionManager.SEVolume = 1;
		base.Dispose();
	}

	/// <summary>
	/// The order matters: build has to be stored before the load calls it. Two frames are then
	/// stepped before the test goes on.
	/// </summary>
	static void Load(Action scene) { build = scene; Driver.Load(World); Driver.Frames(2); }
	static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
	/// <summary>
	/// A null parent converts to false, so the object stays at the scene root.
	/// </summary>
	static GameObject Obj(string name, GameObject parent, params Type[] types)
	{
		GameObject o = new GameObject(name, types);
		if (parent) o.transform.parent = parent.transform;
		return o;
	}
	/// <summary>
	/// The tests compare clip names to tell which sound is playing; the length is set per use.
	/// </summary>
	static AudioClip Clip(string name, float length) { return new AudioClip { name = name, length = length }; }
	/// <summary>
	/// Names are matched exactly, so instantiated prefabs are looked up with their "(Clone)"
	/// suffix.
	/// </summary>
	static Transform[] Named(string name) { return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == name).ToArray(); }
	/// <summary>
	/// Duplicates are kept, so two matching tiles on Floor3 give "Floor3" twice; comparing with
	/// FloorNames therefore checks for exactly one tile per floor.
	/// </summary>
	static string[] Floors(string name) { return Named(name).Select(t => t.parent.name).OrderBy(n => n).ToArray(); }
	/// <summary>
	/// For example, FloorNames(1, 9) gives Floor1 through Floor9.
	/// </summary>
	static string[] FloorNames(int from, int count) { return Enumerable.Range(from, count).Select(i => "Floor" + i).ToArray(); }
	static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.001f, expected + " != " + actual); }
	/// <summary>
	/// The condition is checked before each frame, and at most frames frames are stepped; the
	/// closing assert fails the test if the condition never held.
	/// </summary>
	static void Until(Func<bool> done, int frames = 600) { for (int i = 0; i < frames && !done(); i++) Driver.Frames(1); Assert.True(done()); }

	/// <summary>
	/// Sets the seed both in the current mission and in the static MapSeed, loads the dungeon, then
	/// returns the scene's generator after two frames.
	/// </summary>
	internal static Map_Generator Dungeon(int seed)
	{
		GameManager.currentSingleMission = new FieldSaveData(Scenes.Dungeon, "Dungeon Patrol", "") { mapSeed = seed };
		GameManager.MapSeed = seed;
		Driver.Load(Scenes.Dungeon);
		Driver.Frames(2);
		return Find<Map_Generator>();
	}
	/// <summary>
	/// Fingerprint of the dungeon: the name, position and rounded yaw of every transform under
	/// "Map", including Map itself, in hierarchy order. Equal arrays mean the same layout.
	/// </summary>
	static string[] Tiles() { return GameObject.Find("Map").GetComponentsInChildren<Transform>().Select(t => t.name + t.position + Mathf.Round(t.eulerAngles.y)).ToArray(); }
	/// <summary>
	/// mapdata holds nested script arrays indexed [x][y][z]; the tests use y as the floor (0 to 9)
	/// and x and z from 0 to 4.
	/// </summary>
	static celldata Cell(Map_Generator map, int x, int y, int z) { return (celldata)((JsArray)((JsArray)((JsArray)map.mapdata)[x])[y])[z]; }

	// F1
	[Fact]
	public void DungeonIsBuiltFromTheSeed()
	{
		Dungeon(7);
		string[] seven = Tiles();
		Transform[] floors = GameObject.Find("Map").transform.Cast<Transform>().ToArray();
		// Ten floors, Floor0 to Floor9, sit directly under Map, in that order.
		Assert.Equal(FloorNames(0, 10), floors.Select(f => f.name));
		// 25 tiles per floor, matching the 5 by 5 grid read by Cell.
		Assert.All(floors, f => Assert.Equal(25, f.childCount));
		Transform start = Named("start(Clone)").Single();
		Assert.Equal("Floor0", start.parent.name);
		Transform player = GameObject.FindWithTag("Player").transform;
		// The player's height is first set to start.y + 0.5, the same as the expected point, so
		// only x and z are compared; his own height is checked after he settles.
		Near(start.position + Vector3.up * 0.5f, player.position + Vector3.up * (start.position.y + 0.5f - player.position.y));
		Driver.Frames(60);
		Near(start.position, player.position);
		Assert.Equal(90, player.eulerAngles.y, 3);
		Assert.Equal(new[] { "Floor9" }, Floors("goal(Clone)"));
		// One StiarUp tile on each of Floor0 to Floor8; Floor9 holds the goal instead.
		Assert.Equal(FloorNames(0, 9), Floors("StiarUp(Clone)"));
		// Every StiarUp has a StiarDown exactly 10 units above it, which is the height between
		// floors.
		Assert.All(Named("StiarUp(Clone)"), up => Assert.Contains(Named("StiarDown(Clone)"), down => down.position == up.position + Vector3.up * 10));
		Assert.Equal(FloorNames(1, 9), Floors("near Start"));
		Assert.Equal(9, UnityEngine.Object.FindObjectsOfType<SavePoint>().Length);
		Dungeon(8);
		Assert.NotEqual(seven, Tiles());
		Dungeon(7);
		// Seed 8 gives a different layout, and reloading seed 7 reproduces the first fingerprint
		// exactly.
		Assert.Equal(seven, Tiles());
	}

	// F1 rule: each floor is one maze (passages open from both sides, 24 joining its 25 cells, each cell one step farther than a
	// neighbour it opens to), each tile is of the kind its openings make, and dead-end tiles face their way.
	[Fact]
	public void EachFloorIsOneMazeOfFittingTiles()
	{
		Map_Generator map = Dungeon(3);
		// True when (x, z) lies inside the grid and that cell is one step nearer the entry than d.
		// The bounds test comes first, so Cell is never called off the grid.
		Func<int, int, int, int, bool> from = (x, y, z, d) => x >= 0 && x < 5 && z >= 0 && z < 5 && Cell(map, x, y, z).distanceFromStart == d - 1;
		for (int y = 0; y < 10; y++)
		{
			// passages counts each open east or north edge once, so no edge is counted twice;
			// entries counts cells at distance 0.
			int passages = 0, entries = 0;
			for (int x = 0; x < 5; x++)
				for (int z = 0; z < 5; z++)
				{
					celldata c = Cell(map, x, y, z);
					// ways counts the horizontal openings, from 0 to 4.
					int d = c.distanceFromStart, ways = new[] { c.WayNorth, c.WayEast, c.WaySouth, c.WayWest }.Count(w => w);
					// An opening must be matched by the neighbour's opposite opening, so every
					// passage is open from both sides.
					if (x < 4) { Assert.Equal(c.WayEast, Cell(map, x + 1, y, z).WayWest); passages += c.WayEast ? 1 : 0; }
					if (z < 4) { Assert.Equal(c.WayNorth, Cell(map, x, y, z + 1).WaySouth); passages += c.WayNorth ? 1 : 0; }
					// WayUp holds exactly when the cell above has WayDown; on the top floor (y =
					// 9) WayUp must be false.
					Assert.Equal(c.WayUp, y < 9 && Cell(map, x, y + 1, z).WayDown);
					entries += d == 0 ? 1 : 0;
					// Every cell other than the entry must open to a neighbour one step nearer.
					// Distances thus lead back to the entry from every cell.
					Assert.True(d == 0 || (c.WayNorth && from(x, y, z + 1, d)) || (c.WaySouth && from(x, y, z - 1, d)) || (c.WayEast && from(x + 1, y, z, d)) || (c.WayWest && from(x - 1, y, z, d)));
					// Room cells are exempt from the tile-kind and facing checks.
					if (c.IsRoom || c.IsHugeRoom) continue;
					// Special roles win in this order. Otherwise the kind comes from ways: 1 is
					// stop, 3 is threeWay, 4 is fourWay, and 2 is straight when north equals
					// south, else curve. For example, north and east open gives ways 2 with north
					// != south, so curve.
					string kind = c.IsStart ? "start" : c.IsSavePoint ? "savePoint" : c.IsGoal ? "goal" : c.WayUp ? "StiarUp" : c.WayDown ? "StiarDown"
						: new[] { "", "stop", c.WayNorth == c.WaySouth ? "straight" : "curve", "threeWay", "fourWay" }[ways];
					Assert.Equal(kind, c.prefab.name);
					if (new[] { "start", "savePoint", "goal", "StiarUp", "StiarDown", "stop" }.Contains(kind))
					{
						Assert.Equal(1, ways);
						// A single opening sets the yaw: north 0, east 90, south 180, west 270.
						Assert.Equal(c.WayNorth ? 0 : c.WayEast ? 90 : c.WaySouth ? 180 : 270, Mathf.Round(c.GeneratedGameObject.transform.eulerAngles.y));
					}
				}
			// 25 cells joined by 24 passages, each reachable from the one entry, form a single
			// tree: one connected maze with no loops.
			Assert.Equal(new[] { 24, 1 }, new[] { passages, entries });
		}
	}

	// F1: from the title, a new mission (its file carries no seed) builds the dungeon of seed 0, a save the dungeon of its seed.
	[Fact]
	public void MissionAndSaveFromTheTitleBuildTheirSeedsDungeon()
	{
		TitleWithProfile("Rin");
		Dungeon(7);
		string[] seven = Tiles();
		// The save is made while the seed-7 dungeon is loaded; later, loading that save must
		// rebuild the seed-7 layout.
		Find<SavePoint>().Save(GameManager.newSaveDataName);
		Dungeon(0);
		string[] zero = Tiles();
		foreach (string start in new[] { "Start", "Load" })
		{
			GameManager.MapSeed = 5;
			Driver.Load(Scenes.Title);
			Driver.Frames(2);
			Click("Single Mission");
			Click("Dungeon Patrol");
			Click(start);
			// The second click is "Start" again for a new mission, or the label of the one save
			// for Load.
			Click(start == "Start" ? "Start" : GameManager.saveDatas.Single().GetDataLabel());
			Driver.Frames(5);
			Driver.Press(KeyCode.Space);
			Driver.Frames(2);
			Assert.Equal(Scenes.Dungeon, Application.loadedLevelName);
			// A new mission gives the seed-0 layout, and the save gives seed 7.
			Assert.Equal(start == "Start" ? zero : seven, Tiles());
		}
	}

	// F2 (and A11: a save holds the items as they are now: ammo, place, position)
	[Fact]
	public void FieldItemsSpawnOnTheirTileWithTheirAmmoAndAreSavedAsTheyAre()
	{
		Dungeon(7);
		Transform start = Named("start(Clone)").Single();
		// The two spawned magazines, sorted by shell count so that index 0 holds 12 shells and
		// index 1 holds 30.
		Magazine[] mags = UnityEngine.Object.FindObjectsOfType<Magazine>().Where(m => m.name == "Magazine(Clone)").OrderBy(m => m.shellCount).ToArray();
		Assert.Equal(new[] { 12, 30 }, mags.Select(m => m.shellCount));
		// Their yaws differ by 45 degrees, checked to two decimals.
		Assert.Equal(45, Mathf.DeltaAngle(mags[0].transform.eulerAngles.y, mags[1].transform.eulerAngles.y), 2);
		Vector3[] at = { new Vector3(2, 0.5f, 3), new Vector3(-2, 0.5f, 3) };
		// Expected spots are offsets in the start tile's frame, rotated by its rotation. The
		// actual height is set to start.y + 0.5, so the placement is checked level.
		for (int i = 0; i < 2; i++) Near(start.position + start.rotation * at[i], mags[i].transform.position + Vector3.up * (start.position.y + 0.5f - mags[i].transform.position.y));
		// The first magazine goes into the pocket, and the second has its ammo changed, so the
		// save must show both changes.
		Find<FPSRoleManager>().PickItem(mags[0].objectData);
		mags[1].shellCount = 5;
		Driver.Frames(60);
		InfieldObject[] saved = Find<FieldManager>().SaveAll().Objects;
		// SaveAll lists the two magazines and then the rifle, in that order.
		Assert.Equal(mags.Select(m => m.gameObject).Concat(new[] { Find<Weapon>().gameObject }), saved.Select(o => o.gameObj));
		// 12 for the pocketed magazine, 5 for the edited one, 0 for the rifle.
		Assert.Equal(new[] { 12, 5, 0 }, saved.Select(o => o.Ammo));
		Assert.Equal(new[] { existType.isInCharacterPocket, existType.isInField, existType.isInField }, saved.Select(o => o.exist));
		Near(mags[1].transform.position, saved[1].Position);
		// After 60 frames the magazine left in the field rests 0.5 above the start tile, and the
		// save holds that same position.
		Assert.Equal(start.position.y + 0.5f, mags[1].transform.position.y, 2);
	}

	// The player's controls (ThirdPersonController) on the dungeon's floor: walking, running and crouching where the camera looks, at the
	// pace the stamina allows; moving is an effort, and the states are the camera's.
	[Fact]
	public void PlayerWalksRunsAndCrouchesWhereTheCameraLooks()
	{
		Dungeon(7);
		Driver.Frames(60);
		ThirdPersonController body = Find<ThirdPersonController>();
		Vector3 from = body.transform.position;
		Driver.Hold(KeyCode.W);
		Driver.Frames(60);
		// Holding W gives walking at torque 2 and speed rate 1.
		Assert.True(body.characterState == CharacterState.Walking && body.torque == 2 && body.speedRate == 1);
		// In 60 frames of walking the player goes 2 units along +z, and his yaw is 0.
		Near(from + Vector3.forward * 2, body.transform.position);
		Assert.Equal(0, body.transform.eulerAngles.y);
		Driver.Hold(KeyCode.LeftShift);
		Driver.Frames(30);
		Assert.True(body.characterState == CharacterState.Running && body.torque == 4);
		Driver.Release(KeyCode.LeftShift);
		Driver.Press(KeyCode.C);
		Driver.Frames(2);
		// Pressing C while moving turns walking into crawling at torque 1.
		Assert.True(body.characterState == CharacterState.Crawling && body.torque == 1 && body.Crouching());
		Driver.Release(KeyCode.W);
		Driver.Frames(2);
		// Releasing W leaves him crouching, with torque 0.
		Assert.True(body.characterState == CharacterState.Crouching && body.torque == 0);
		// The whole walk, run and crawl brings him between 4 and 4.05 units forward.
		Assert.InRange(body.transform.position.z - from.z, 4f, 4.05f);
	}

	// B5 falls through the player's body: a jump costs stamina and lands softly, a long fall lands hard and hurts; a downed player stands up
	// when he moves again.
	[Fact]
	public void JumpCostsStaminaAHardLandingHurtsAndTheDownedStandUp()
	{
		Dungeon(7);
		Driver.Frames(60);
		ThirdPersonController body = Find<ThirdPersonController>();
		AliceHealthManager health = Find<AliceHealthManager>();
		float stamina = health.Stamina;
		Driver.Press(KeyCode.Space);
		Driver.Frames(1);
		// One frame after Space he is jumping, and stamina has dropped by more than 99.
		Assert.True(body.characterState == CharacterState.Jumping && health.Stamina < stamina - 99);
		Until(() => body.characterState == CharacterState.Landing, 120);
		// A normal jump lands without any damage to BodyUp.
		Assert.Equal(health.entireHealthData.BodyUp.healthMax, health.entireHealthData.BodyUp.health);
		// Lifting him 9.5 units makes a long fall; it must end in a hard landing within 150 frames
		// that leaves BodyUp at 50 to 70 percent.
		body.transform.position += Vector3.up * 9.5f;
		Until(() => body.characterState == CharacterState.LandingHard, 150);
		Assert.InRange(health.entireHealthData.BodyUp.health / health.entireHealthData.BodyUp.healthMax, 0.5f, 0.7f);
		// Lays him down toward a point one unit ahead.
		body.Startlying(body.transform.position + body.transform.forward);
		Driver.Frames(2);
		Assert.True(body.Downing && body.characterState == CharacterState.Downed);
		Driver.Hold(KeyCode.W);
		Driver.Frames(2);
		// Holding W makes a downed player stand up; he is walking 60 frames later.
		Assert.True(!body.Downing && body.characterState == CharacterState.StandingUpFromDown);
		Driver.Frames(60);
		Assert.Equal(CharacterState.Walking, body.characterState);
		Driver.Release(KeyCode.W);
	}

	// C3 and C7 in the dungeon through the keys: the rifle beside the start, taken and put in the hand, kicks the camera up by its recoil when
	// fired, falls to the floor when dropped and is taken again.
	[Fact]
	public void RifleKicksTheCameraUpFallsToTheFloorWhenDroppedAndIsTakenAgain()
	{
		Dungeon(7);
		Driver.Frames(60);
		Weapon rifle = Find<Weapon>();
		// The player's height is used as the floor level for the dropped rifle.
		float floor = Find<FPSRoleManager>().transform.position.y;
		Quaternion rest = Camera.main.transform.rotation;
		// E takes the rifle, Alpha1 puts it in the hand and Mouse0 fires, with one frame after
		// each key.
		foreach (KeyCode key in new[] { KeyCode.E, KeyCode.Alpha1, KeyCode.Mouse0 }) { Driver.Press(key); Driver.Frames(1); }
		// The recoil turns the camera by 2.3 degrees, checked to one decimal.
		Assert.Equal(2.3f, Quaternion.Angle(rest, Camera.main.transform.rotation), 1);
		Driver.Press(KeyCode.G);
		Driver.Frames(1);
		// Dropping with G marks the rifle as in the field at once.
		Assert.Equal(existType.isInField, rifle.objectData.exist);
		Driver.Frames(60);
		// 60 frames later its center lies no more than 0.15 above the floor.
		Assert.InRange(rifle.centerTransform.position.y - floor, 0f, 0.15f);
		Driver.Press(KeyCode.E);
		Driver.Frames(1);
		Assert.Equal(existType.isInCharacterPocket, rifle.objectData.exist);
	}

	// F2 rule: an item kept in the player's hand is spawned and handed to him.
	[Fact]
	public void ItemInThePlayersHandIsHandedToHim()
	{
		// A minimal scene: a SectorMaster holding the only ObjData, a Gun prefab; a player with a
		// Hand transform; and one chunk whose single record is marked as in the player's hand.
		Load(() =>
		{
			GameObject master = Obj("FieldMaster", null, typeof(FieldManager), typeof(ObjectManager));
			master.tag = "SectorMaster";
			master.GetComponent<ObjectManager>().objDatas = new[] { new ObjData { prefab = Driver.Prefab("Gun", typeof(BoxCollider), typeof(Rigidbody), typeof(Weapon)) } };
			master.AddComponent<DynamicFieldManager>().player = Obj("Player", null, typeof(FPSRoleManager), typeof(ThirdPersonController));
			Find<ThirdPersonController>().weaponHanging = Obj("Hand", Find<ThirdPersonController>().gameObject).transform;
			Obj("Chunk", null).AddComponent<FieldObjects>().thisField = new[] { new InfieldObject { exist = existType.isInPlayerHand } };
		});
		// The handed item is reached through handItem, and its manager is a Weapon.
		Weapon gun = (Weapon)Find<FPSRoleManager>().handItem.fpsObjManager;
		Assert.Equal("Gun(Clone)", gun.name);
		Assert.Equal("Hand", gun.transform.parent.name);
		// The same object is the one record SaveAll returns.
		Assert.Same(gun.gameObject, Find<FieldManager>().SaveAll().Objects.Single().gameObj);
	}

	/// <summary>
	/// Static so that the LoadDoor lambda can set it and the tests can read it after the load.
	/// </summary>
	static DoorManager door;
	/// <summary>
	/// Name of the clip the sounder is playing, or null when it is silent.
	/// </summary>
	static string Sound() { AudioSource a = Find<DoorSounder>().audioSource; return a.isPlaying ? a.clip.name : null; }
	/// <summary>
	/// closedY is the leaf's closed yaw. The player stands 1.2 units in front of the door, and
	/// default key binds are added so that E works.
	/// </summary>
	static void LoadDoor(float closedY, bool locked = false)
	{
		Load(() =>
		{
			door = Obj("Door", null, typeof(OffMeshLink), typeof(OcclusionPortal)).AddComponent<DoorManager>();
			door.meshdata = Obj("Leaf", door.gameObject, typeof(BoxCollider), typeof(Rigidbody), typeof(Door));
			door.meshdata.rigidbody.isKinematic = true;
			Obj("Options", null).AddComponent<VellatiaInput>().defaultkeyDatas = Scenes.DefaultKeyBinds();
			Obj("Player", null, typeof(ThirdPersonController)).transform.position = new Vector3(0, 0, -1.2f);
			door.meshdata.transform.rotation = Quaternion.Euler(0, closedY, 0);
			door.isLocked = locked;
			door.offMeshLink = door.GetComponent<OffMeshLink>();
			door.occuluder = door.GetComponent<OcclusionPortal>();
			door.navObstacles = new[] { door.meshdata.AddComponent<NavMeshObstacle>() };
			GameObject s = Obj("Sounder", door.gameObject, typeof(AudioSource));
			// playOnAwake is off, so the sounder plays only when the door acts.
			s.audio.playOnAwake = false;
			DoorSounder ds = s.AddComponent<DoorSounder>();
			ds.audioSource = s.audio;
			ds.OpenSound = Clip("open", 0.5f);
			ds.ClosingSound = Clip("closing", 0.5f);
			ds.ClosedSound = Clip("closed", 0.3f);
			ds.LockedSound = Clip("locked", 0.3f);
		});
	}

	// F3 (closed at 300°, it opens across north to 30° and comes to rest): the player's action key reaches the door beside him
	[Fact]
	public void DoorOpensAndClosesOnActionWithItsSounds()
	{
		LoadDoor(300);
		Driver.Press(KeyCode.E);
		Driver.Frames(1);
		Assert.Equal("open", Sound());
		// One frame after E the door is opening, with its sound, and the occlusion portal is open.
		Assert.True(door.DoorIsOpening() && door.occuluder.open);
		Driver.Frames(2);
		// Two frames into the swing the nav obstacle is off.
		Assert.False(door.navObstacles[0].enabled);
		Until(door.DoorIsOpen);
		// The leaf swings from 300 across north to 30 degrees: 300 + 90 wraps to 30.
		Assert.Equal(30, door.meshdata.transform.eulerAngles.y, 2);
		// At rest the obstacle is back on, the link is open and the DoorManager has disabled
		// itself.
		Assert.True(door.navObstacles[0].enabled && door.offMeshLink.activated && !door.enabled);
		door.ActionNow();
		Assert.Equal("closing", Sound());
		Until(() => door.doorState == DoorState.Close);
		// Closing plays "closing", then "closed" once the state reaches Close; the portal shuts
		// and the yaw returns to 300.
		Assert.Equal("closed", Sound());
		Assert.False(door.occuluder.open);
		Assert.Equal(300, door.meshdata.transform.eulerAngles.y, 2);
	}

	// F3 rule: a locked door only rattles and keeps its link shut; an opening door that bumps into something stops, and the next action closes it.
	[Fact]
	public void LockedDoorRattlesAndABumpedDoorStops()
	{
		LoadDoor(0, true);
		door.ActionNow();
		// A locked door plays only "locked", stays in Close and keeps its link shut.
		Assert.Equal("locked", Sound());
		Assert.Equal(DoorState.Close, door.doorState);
		Assert.False(door.offMeshLink.activated);
		// A fresh unlocked door for the bump case.
		LoadDoor(0);
		door.ActionNow();
		GameObject crate = Obj("Crate", null, typeof(BoxCollider), typeof(Rigidbody));
		crate.rigidbody.useGravity = false;
		crate.transform.position = new Vector3(0, 0, 2);
		// A crate with no gravity, 2 units ahead, flies back at 3 units a second into the opening
		// leaf.
		crate.rigidbody.velocity = Vector3.back * 3;
		Driver.Frames(30);
		Assert.Equal(DoorState.OpeningStop, door.doorState);
		float stoppedAt = door.meshdata.transform.eulerAngles.y;
		Driver.Frames(30);
		// A stopped leaf stays at its angle for 30 more frames.
		Assert.Equal(stoppedAt, door.meshdata.transform.eulerAngles.y);
		door.ActionNow();
		// The next action after a stop closes the door.
		Assert.Equal(DoorState.Closing, door.doorState);
	}

	/// <summary>
	/// Static so that the LoadEffects lambda can set the pool and tests can use it afterwards.
	/// </summary>
	static EffectManager effects;
	/// <summary>
	/// A one-shot particle system of 0.2 s duration at 50 per second that never starts on its own;
	/// lifetime sets when that side finishes.
	/// </summary>
	static ParticleSystem Particles(GameObject parent, string name, float lifetime)
	{
		ParticleSystem p = Obj(name, parent, typeof(ParticleSystem)).particleSystem;
		p.loop = p.playOnAwake = false;
		p.duration = 0.2f;
		p.startLifetime = lifetime;
		p.emissionRate = 50;
		return p;
	}
	/// <summary>
	/// The front lifetime is 0.3; backLifetime lets a test make the back side outlast it.
	/// </summary>
	static void LoadEffects(float backLifetime = 0.3f)
	{
		// The hit prefab has a Concrete child, with its particles and a Sound child, and an empty
		// Wood child; EffectSwitcher maps these names to the children.
		GameObject hit = Driver.Prefab("HitEffect", typeof(EffectActvateManager), typeof(EffectSwitcher));
		GameObject concrete = Obj("Concrete", hit), sound = Obj("Sound", concrete, typeof(AudioSource), typeof(AudioVolumer));
		sound.audio.playOnAwake = false;
		concrete.AddComponent<HitEffectManager>().thisObject = new HitEffectData { frontSideParticle = Particles(concrete, "Front", 0.3f), backSideParticle = Particles(concrete, "Back", backLifetime), SoundObject = sound.audio, playClip = Clip("hit", 0.2f) };
		hit.GetComponent<EffectSwitcher>().Effects = new[] { new EffectData { name = "Concrete", @object = concrete }, new EffectData { name = "Wood", @object = Obj("Wood", hit) } };
		GameObject shell = Driver.Prefab("Shell", typeof(EffectActvateManager));
		// Shells end after EndTime 1.
		shell.GetComponent<EffectActvateManager>().EndTime = 1;
		Load(() =>
		{
			effects = Obj("Effects", null).AddComponent<EffectManager>();
			effects.ShellObject = shell;
			effects.HitEffectObject = hit;
			// Each pool holds at most two objects, so a third request must reuse one.
			effects.shellMaxCount = effects.HitEffectMaxCount = 2;
		});
	}

	// A bullet's hit through a wall, from 5 m to 6 m along +z, shown by Bullet.CreateEffects.
	static HitEffectData Hit()
	{
		Bullet bullet = Obj("Bullet", null).AddComponent<Bullet>();
		// One frame passes after the Bullet is added, before it is used.
		Driver.Frames(1);
		GameObject wall = Obj("Wall", null);
		// A ray from (0, 1, 0) along +z enters the wall at z 5 and is named Concrete, so the
		// Concrete child is shown.
		HitEffectCreator hit = new HitEffectCreator(wall, new Ray(new Vector3(0, 1, 0), Vector3.forward), new Vector3(0, 1, 5)) { EffectName = "Concrete" };
		// The exit point is z 6.
		hit.HitEffectSetBack(wall, new Vector3(0, 1, 6));
		bullet.CreateEffects(new[] { hit });
		// The data of the pooled instance found under the EffectManager.
		return effects.GetComponentInChildren<HitEffectManager>().thisObject;
	}

	// F4
	[Fact]
	public void HitEffectShowsFrontAndBackThenGoesBackToThePool()
	{
		LoadEffects();
		HitEffectData fx = Hit();
		// Sound's parent is Concrete, and Concrete's parent is the pooled hit instance.
		GameObject pooled = fx.SoundObject.transform.parent.parent.gameObject;
		// Wood stays inactive because the effect name chose Concrete.
		Assert.False(pooled.transform.Find("Wood").gameObject.activeSelf);
		Near(new Vector3(0, 1, 5), fx.frontSideParticle.transform.position);
		// The front side faces back toward the shooter, and the back side faces along the shot.
		Near(Vector3.back, fx.frontSideParticle.transform.forward);
		Near(new Vector3(0, 1, 6), fx.backSideParticle.transform.position);
		Near(Vector3.forward, fx.backSideParticle.transform.forward);
		// The sound sits halfway between the two points: (5 + 6) / 2 = 5.5.
		Near(new Vector3(0, 1, 5.5f), fx.SoundObject.transform.position);
		Assert.True(fx.frontSideParticle.isPlaying && fx.backSideParticle.isPlaying && fx.SoundObject.isPlaying);
		Until(() => !pooled.activeSelf, 60);
		// Going back to the pool resets the back particle's local position to zero.
		Assert.Equal(Vector3.zero, fx.backSideParticle.transform.localPosition);
	}

	// F4 rule: the effect goes back to the pool only when both of its sides have finished.
	[Fact]
	public void HitEffectWaitsForItsLongerSide()
	{
		// The back side lives 1 s against the front's 0.3.
		LoadEffects(1);
		HitEffectData fx = Hit();
		GameObject pooled = fx.SoundObject.transform.parent.parent.gameObject;
		Until(() => !fx.frontSideParticle.isPlaying, 60);
		// After the front has stopped, the instance is still active while the back plays.
		Assert.True(pooled.activeSelf && fx.backSideParticle.isPlaying);
		Until(() => !pooled.activeSelf, 60);
	}

	// F4 rule: a pool with none free hands out the one used longest ago; a shell goes back after its end time.
	[Fact]
	public void FullPoolReusesTheOldestShell()
	{
		LoadEffects();
		GameObject first = effects.CreateShell();
		Driver.Frames(1);
		GameObject second = effects.CreateShell();
		// The first shell is one frame older than the second.
		Driver.Frames(30);
		Assert.NotSame(first, second);
		// With both in use, the third request gets the oldest, first.
		Assert.Same(first, effects.CreateShell());
		Until(() => !second.activeSelf, 40);
		// The second shell ends first, since the first was reused later.
		Assert.True(first.activeSelf);
		Until(() => !first.activeSelf, 40);
	}

	// F5
	[Fact]
	public void NearBlastRingsTheEarsShakesTheCameraAndFadesBack()
	{
		OptionManager.SEVolume = 0.5f;
		Load(() =>
		{
			// One object serves as camera, ear and shake target; its health manager is disabled
			// but keeps its earSim reference.
			GameObject head = Obj("Camera", null, typeof(Camera), typeof(SphereCollider), typeof(AudioSource), typeof(AudioVolumer), typeof(EarSim), typeof(AliceHealthManager), typeof(CameraShake));
			head.tag = "MainCamera";
			head.GetComponent<AliceHealthManager>().enabled = false;
			head.GetComponent<AliceHealthManager>().earSim = head.GetComponent<EarSim>();
			head.audio.playOnAwake = false;
			head.audio.loop = true;
			head.audio.clip = Clip("ringing", 1);
			head.GetComponent<EarSim>().buzzingAudio = head.GetComponent<AudioVolumer>();
			head.GetComponent<EarSim>().buzzingAudioSource = head.audio;
			head.GetComponent<CameraShake>().shakeTime = 0.5f;
			head.GetComponent<CameraShake>().shakeAnim = AnimationCurve.Linear(0, 0, 1, 1);
		});
		EarSim ear = Find<EarSim>();
		Assert.False(ear.buzzingAudioSource.isPlaying);
		GameObject blast = Obj("Blast", null);
		// The blast is 0.5 units from the camera.
		blast.transform.position = new Vector3(0.5f, 0, 0);
		blast.AddComponent<Bomb>().hitLayer = 1;
		Driver.Frames(2);
		// Two frames later the hearing level is below 0.2 and the camera is rolled.
		Assert.True(ear.nowLevel < 0.2f);
		Assert.NotEqual(0, Mathf.DeltaAngle(0, Camera.main.transform.eulerAngles.z));
		Driver.Frames(60);
		Assert.True(ear.buzzingAudioSource.isPlaying && ear.buzzingAudio.finalRate > 0.5f);
		Assert.InRange(Mathf.Abs(ear.buzzingAudioSource.volume - ear.buzzingAudio.finalRate * 0.5f), 0, 0.01f);
		// After 60 frames the ringing plays at a rate above 0.5 and the shake has ended.
		Assert.False(Camera.main.GetComponent<CameraShake>().enabled);
		Driver.Frames(60 * 12);
		// 720 frames later everything is back: level 1, ringing rate 0 and available frequency
		// 22000.
		Assert.Equal(new float[] { 1, 0, 22000 }, new[] { ear.nowLevel, ear.buzzingAudio.finalRate, EarSim.nowAvalableFreq });
	}

	// F5 rule: impacts sound only above their speed on their layers, a ragdoll sounds once per span for all its limbs, the SE player plays known names only.
	[Fact]
	public void WorldSoundsPlayOnlyWhenTheyShould()
	{
		Load(() =>
		{
			Obj("Floor", null, typeof(BoxCollider)).transform.localScale = new Vector3(30, 1, 30);
			// Two crates fall 3 units onto the floor with thresholds of 0.5 and 50; only the low
			// threshold is passed, so only that crate sounds.
			foreach (float speed in new[] { 0.5f, 50 })
			{
				GameObject crate = Obj("Crate" + speed, null, typeof(BoxCollider), typeof(Rigidbody), typeof(AudioSource));
				crate.transform.position = new Vector3(speed, 3, 0);
				crate.audio.playOnAwake = false;
				crate.audio.clip = Clip("thud", 0.5f);
				CollisionSound s = crate.AddComponent<CollisionSound>();
				s.audioSource = crate.audio;
				s.targetLayer = 1;
				s.minimumVelocity = speed;
			}
			// Two limbs, 2 units apart, each have their own detector but share one "Bump" prefab;
			// a single Bump must appear.
			GameObject ragdoll = Obj("Ragdoll", null, typeof(RagdollCollisionManager));
			ragdoll.transform.position = new Vector3(-5, 3, 0);
			for (int i = 0; i < 2; i++)
			{
				GameObject limb = Obj("Limb", ragdoll, typeof(BoxCollider), typeof(Rigidbody));
				limb.transform.localPosition = new Vector3(i * 2, 0, 0);
				limb.AddComponent<RagdollCollisionDetector>().soundPrefab = Driver.Prefab("Bump");
			}
			Obj("SE", null).AddComponent<SoundEffector>().effectorData = new[] { new SEData { name = "click", Source = Clip("click", 0.2f) } };
		});
		Driver.Frames(45);
		Assert.True(GameObject.Find("Crate0.5").audio.isPlaying);
		Assert.False(GameObject.Find("Crate50").audio.isPlaying);
		Assert.Single(Named("Bump(Clone)"));
		SoundEffector.PlaySE("click");
		Assert.True(SoundEffector._player.isPlaying);
		SoundEffector.PlaySE("boom");
		// An unknown SE name plays nothing and logs this warning.
		Assert.Contains("Warning: No SE Data Data! boom", Driver.Log);
	}

	// F5 rule: a death slows time to a tenth for a tenth of a second of game time, then restores it.
	[Fact]
	public void DeathSlowsTimeBriefly()
	{
		Load(() => Obj("Body", null, typeof(BulletTimeWhenDie), typeof(SlowMo)));
		// The physics step before the slowdown, used for both checks.
		float step = Time.fixedDeltaTime;
		// The message reaches every component on Body.
		GameObject.Find("Body").BroadcastMessage("YouAreKilled");
		Driver.Frames(3);
		Assert.Equal(0.1f, Time.timeScale);
		// The physics step is scaled by the same tenth.
		Assert.Equal(step * 0.1f, Time.fixedDeltaTime, 6);
		Driver.Frames(62);
		// After 62 more frames both the time scale and the step are restored.
		Assert.Equal(new[] { 1, step }, new[] { Time.timeScale, Time.fixedDeltaTime });
	}

	// F6
	[Theory]
	[InlineData(DynamicLightMode.Disable, LightRenderMode.Auto, LightShadows.None, false)]
	[InlineData(DynamicLightMode.Cheap, LightRenderMode.ForceVertex, LightShadows.None, true)]
	[InlineData(DynamicLightMode.Auto, LightRenderMode.Auto, LightShadows.Hard, true)]
	[InlineData(DynamicLightMode.Force, LightRenderMode.ForcePixel, LightShadows.Hard, true)]
	public void LightsFollowTheOptionAndQuality(DynamicLightMode mode, LightRenderMode render, LightShadows shadows, bool active)
	{
		// The global option is saved and restored in finally, so other tests see its old value.
		DynamicLightMode was = OptionManager.DynamicsLights;
		OptionManager.DynamicsLights = mode;
		try
		{
			// Two separate probe objects show by identity which one the selector assigns.
			LightProbes single = new LightProbes(), dual = new LightProbes();
			Light lamp = null, sun = null;
			Load(() =>
			{
				lamp = Obj("Lamp", null, typeof(Light), typeof(DynamicLight)).light;
				sun = Obj("Sun", null, typeof(Light)).light;
				sun.shadows = LightShadows.Soft;
				// Both sun components use quality level 2 as their threshold.
				sun.gameObject.AddComponent<DisableShadowRenderer>().WhenQualityLevel = 2;
				LightMapSelector maps = sun.gameObject.AddComponent<LightMapSelector>();
				maps.isUseLightMap = true;
				maps.WhenQualityLevel = 2;
				maps.SingleProbe = single;
				maps.DualProbe = dual;
			});
			// The lamp's render mode, shadows and active state follow the option, as the four rows
			// list.
			Assert.Equal(new object[] { render, shadows, active }, new object[] { lamp.renderMode, lamp.shadows, lamp.gameObject.activeSelf });
			// At the quality in place when the scene loads, the sun keeps Soft shadows, with dual
			// lightmaps and probe.
			Assert.Equal(new object[] { LightShadows.Soft, LightmapsMode.Dual, dual }, new object[] { sun.shadows, LightmapSettings.lightmapsMode, LightmapSettings.lightProbes });
			QualitySettings.SetQualityLevel(2);
			Driver.Frames(1);
			// At quality 2 its shadows are off and the single maps and probe are used; Dispose
			// sets quality back to 3.
			Assert.Equal(new object[] { LightShadows.None, LightmapsMode.Single, single }, new object[] { sun.shadows, LightmapSettings.lightmapsMode, LightmapSettings.lightProbes });
		}
		finally { OptionManager.DynamicsLights = was; }
	}

	// F6 rule: the fade brightens 0.05 a second and loads the next level at 0.6; a shown item spins, a hidden one stops.
	[Fact]
	public void FadeLoadsTheNextLevelAndOnlyShownItemsSpin()
	{
		// "Next" is an empty scene for the fade to load.
		Driver.Register("Next", () => { });
		Load(() =>
		{
			GameObject fade = Obj("Fade", null, typeof(GUITexture));
			fade.guiTexture.color = new Color(0, 0, 0, 0.5f);
			fade.AddComponent<FadeEffect>().nextLevel = "Next";
			Obj("Item", null).AddComponent<ItemRotate>().speed = 90;
		});
		ItemRotate item = Find<ItemRotate>();
		float y = item.transform.eulerAngles.y;
		Driver.Frames(60);
		// The shown item turns 90 degrees in 60 frames.
		Assert.Equal(90, item.transform.eulerAngles.y - y, 1);
		// The alpha goes from 0.5 to 0.55 in those 60 frames.
		Assert.Equal(0.55f, GameObject.Find("Fade").guiTexture.color.a, 2);
		// Once hidden, the item's yaw stays fixed.
		item.OnFPSInvisible();
		y = item.transform.eulerAngles.y;
		Driver.Frames(30);
		Assert.Equal(y, item.transform.eulerAngles.y);
		// After 90 frames the alpha is about 0.575, still below 0.6, so the level has not changed.
		Assert.Equal(World, Application.loadedLevelName);
		Driver.Frames(40);
		// After 130 frames it is about 0.5 + 0.05 × 130 / 60 ≈ 0.608, so Next has loaded.
		Assert.Equal("Next", Application.loadedLevelName);
	}

	// F6 rule: helpers follow their target, copy a texture, fill the screen height keeping proportions; a car trigger creates its object once.
	[Fact]
	public void HelpersFollowCopyFillAndTriggerOnce()
	{
		Texture2D tex = new Texture2D(2, 2);
		Load(() =>
		{
			FollowWithOffset follow = Obj("Follower", null).AddComponent<FollowWithOffset>();
			follow.target = Obj("Target", null).transform;
			// Moving the target to (5, 0, 5) puts the follower at (5, 2, 2).
			follow.Offset = new Vector3(0, 2, -3);
			TextureFollow copy = Obj("Copy", null).AddComponent<TextureFollow>();
			copy.fromMaterial = new Material(Shader.Find("Diffuse"));
			copy.fromMaterial.SetTexture("_MainTex", tex);
			copy.fromProperty = "_MainTex";
			copy.toMaterial = new Material(Shader.Find("Diffuse"));
			copy.toProperty = "_DetailTex";
			// A 16 by 9 inset at (-8, -4), which FillScreen rescales.
			Obj("Background", null, typeof(GUITexture)).guiTexture.pixelInset = new Rect(-8, -4, 16, 9);
			GameObject.Find("Background").AddComponent<FillScreen>();
			GameObject gate = Obj("Gate", null, typeof(BoxCollider));
			gate.collider.isTrigger = true;
			gate.AddComponent<CreateWhenReachHere>().createThis = Driver.Prefab("Wave");
		});
		GameObject.Find("Target").transform.position = new Vector3(5, 0, 5);
		Driver.Frames(1);
		Near(new Vector3(5, 2, 2), GameObject.Find("Follower").transform.position);
		Assert.Same(tex, Find<TextureFollow>().toMaterial.GetTexture("_DetailTex"));
		// The scale makes the height fill the screen and keeps 16:9. For example, at a screen
		// height of 720 the rate is 80, giving (-640, -320, 1280, 720).
		float rate = Screen.height / 9f;
		Assert.Equal(new Rect(-8 * rate, -4 * rate, 16 * rate, Screen.height), GameObject.Find("Background").guiTexture.pixelInset);
		// A car with no gravity starts 3 units behind the gate trigger.
		GameObject car = Obj("Car", null, typeof(BoxCollider), typeof(Rigidbody));
		car.rigidbody.useGravity = false;
		car.transform.position = new Vector3(0, 0, -3);
		// It crosses the gate forward and then back, 90 frames each way.
		foreach (float v in new[] { 6f, -6f })
		{
			car.rigidbody.velocity = Vector3.forward * v;
			Driver.Frames(90);
		}
		// Two passes through the trigger still create only one Wave.
		Assert.Single(Named("Wave(Clone)"));
	}
}
