/*
 * The constructor appends a test mission to the static mission list and registers BuildField as
 * its level's builder; Dispose puts the list back and clears the static option and save-list
 * flags, which would otherwise outlive the test. BuildField assembles a minimal level in code and
 * counts its own calls in builds, which the reload test reads. StartMission and PressAnyKey walk
 * the title's mission menus and the loading screen, which waits for a key.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// A3 profiles, A4/A5 single missions and their saves, A9 update check, A11 save point, A12 screenshots, A13 debug helpers.
public class ProfileMissionSaveTests : GameTest, IDisposable
{
	const string Field = "Field";
	/// <summary>
	/// Kept so Dispose can restore the list that the constructor replaces.
	/// </summary>
	static readonly FieldData[] shipped = Scenes.Missions;
	/// <summary>
	/// Static because BuildField is static; a test resets it before counting a reload.
	/// </summary>
	static int builds;

	public ProfileMissionSaveTests()
	{
		// Adds a mission on the Field level with one soldier, so its name and soldier can be
		// checked after loading.
		Scenes.Missions = shipped.Concat(new[] { new FieldData(Field, "Night Raid", "Take the bridge.") { Soldiers = new[] { new Soldier { ingameName = "Bravo" } } } }).ToArray();
		Driver.Register(Field, BuildField);
	}

	public new void Dispose()
	{
		Scenes.Missions = shipped;
		// Both flags are static and would carry an open options screen or save list into the next
		// test.
		OptionManager.showOption = SavePoint.showList = false;
		base.Dispose();
	}

	static void BuildField()
	{
		builds++;
		// The level has its own input object with the default bindings.
		new GameObject("Options").AddComponent<VellatiaInput>().defaultkeyDatas = Scenes.DefaultKeyBinds();
		GameObject master = new GameObject("FieldMaster", typeof(ObjectManager), typeof(DynamicFieldManager));
		master.tag = "SectorMaster";
		// One object record and one field object, so a save of this level holds exactly one entry
		// in Objects.
		master.GetComponent<ObjectManager>().objDatas = new[] { new ObjData { prefab = Driver.Prefab("Item") } };
		master.GetComponent<DynamicFieldManager>().AddObject(new InfieldObject());
		FieldManager field = master.AddComponent<FieldManager>();
		field.Soldiers = new[] { new Soldier { ingameName = "Bravo" } };
		// A trigger box at the origin, where the player is created, so the save point is in reach
		// from the start.
		GameObject point = new GameObject("SavePoint", typeof(BoxCollider));
		point.collider.isTrigger = true;
		point.AddComponent<SavePoint>().fieldManager = field;
		GameObject player = new GameObject("Player", typeof(BoxCollider), typeof(Rigidbody), typeof(ThirdPersonController));
		player.tag = "Player";
		// There is no floor, so gravity is off to keep the player in place.
		player.rigidbody.useGravity = false;
		new GameObject("Menu", typeof(EscMenu), typeof(TakeScreenShots), typeof(SystemMessage));
	}

	static void StartMission(string title, string item)
	{
		Click("Single Mission");
		Click(title);
		Click(item);
	}

	static void PressAnyKey()
	{
		// Five frames for the load, after which the loading screen must be waiting for a key.
		Driver.Frames(5);
		Assert.NotNull(Control("Press any key"));
		Driver.Press(KeyCode.Space);
		Driver.Frames(2);
	}

	[Fact]
	public void SwitchedProfileIsLoadedAtTheNextStart()
	{
		TitleWithProfile("Rin");
		Click("Profile:Rin");
		Click("New Profile");
		// A name that differs from the existing profile only in letter case is refused, and the
		// list keeps one entry.
		Type("Alicia", "rIN");
		Click("OK");
		Assert.Equal(new[] { "Rin" }, GameManager.availableProfiles);
		Type("rIN", "");
		// An empty name disables OK.
		Assert.False(Control("OK").Enabled);
		Type("", "Mio");
		Click("OK");
		Assert.Equal("Mio", GameManager.currentProfile);
		// Switching back to the older profile and restarting checks that the switch is what gets
		// saved, not the newest profile.
		Click("Rin");
		Click("Back");
		Driver.Load(Scenes.Title);
		Driver.Frames(2);
		Assert.Equal("Rin", PlayerPrefs.GetString("Profile"));
		Assert.True(Control("Profile:Rin").Enabled);
	}

	[Fact]
	public void SingleMissionLoadsItsLevelWithTheChosenDifficulty()
	{
		TitleWithProfile("Rin");
		StartMission("Trial Mode", "Start");
		// Trial Mode cannot be started from this menu.
		Assert.False(Control("Start").Enabled);
		Click("Back");
		StartMission("Night Raid", "Start");
		// Each '>' steps the difficulty up, and two steps reach Real.
		Click(">");
		Click(">");
		Assert.NotNull(Control("Real"));
		Click("Start");
		// The loading screen shows one of the localized load hints and a percentage box while the
		// title is still the loaded level.
		Assert.Contains(Driver.Controls, c => Trang.LocalizeEnumList("LoadHint").Contains(c.Text));
		Assert.Contains(Driver.Controls, c => c.Kind == "Box" && c.Text.EndsWith("%"));
		Assert.Equal(Scenes.Title, Application.loadedLevelName);
		PressAnyKey();
		Assert.Equal(Field, Application.loadedLevelName);
		Assert.Equal(Difficultys.Real, GameManager.currentSingleMission.difficulty);
		Assert.Equal("Bravo", GameManager.currentSingleMission.Soldiers[0].ingameName);
	}

	[Fact]
	public void SaveIsListedAndContinuesWithItsDifficultyAndSeed()
	{
		TitleWithProfile("Rin");
		FieldSaveData save = new FieldSaveData(Field, "Night Raid", "") { difficulty = Difficultys.Hell, mapSeed = 42, playTime = TimeSpan.FromSeconds(3725), Soldiers = new[] { new Soldier { ingameName = "Delta" } } };
		// File _1 stays whole; _0 is cut to its first 100 bytes just below.
		GameManager.SaveMissionData(save, "Night Raid_1.powSav");
		GameManager.SaveMissionData(save, "Night Raid_0.powSav");
		string cut = Path.Combine(dataPath, "Rin", "Night Raid_0.powSav");
		File.WriteAllBytes(cut, File.ReadAllBytes(cut).Take(100).ToArray());
		StartMission("Night Raid", "Load");
		// Only the intact save is listed. Its label is mission:difficulty, then 3725 s as unpadded
		// hours:minutes:seconds, 1:2:5.
		Assert.Single(Driver.Controls, c => c.Text == "Night Raid:Hell\n1:2:5");
		Click("Night Raid:Hell\n1:2:5");
		PressAnyKey();
		Assert.Equal(Field, Application.loadedLevelName);
		Assert.Equal(Difficultys.Hell, GameManager.currentSingleMission.difficulty);
		Assert.Equal(42, GameManager.MapSeed);
		Assert.Equal("Delta", GameManager.currentSingleMission.Soldiers[0].ingameName);

		// played from typed commands: "\n" in a clicked text is the label's line break
		save = new FieldSaveData(Scenes.Dungeon, "Dungeon Patrol", "") { difficulty = Difficultys.Hard, mapSeed = 3 };
		GameManager.SaveMissionData(save, "Dungeon Patrol_0.powSav");
		string screen = Play("click Single Mission\nclick Dungeon Patrol\nclick Load\nclick " + save.GetDataLabel().Replace("\n", "\\n") + "\nframes 5\nkey Space\nquit\n");
		// The level reports the seed it was loaded with.
		Assert.Contains("Map Seed is 3", screen);
	}

	[Fact]
	public void UpdateCheckOffersANewerVersionOnly()
	{
		// The shipped version text is read first and written back in finally.
		string file = Path.Combine(AppContext.BaseDirectory, "Resources", "LatestVersion.txt"), shippedVersion = File.ReadAllText(file);
		try
		{
			foreach (string button in new[] { "Cancel", "OK", null })
			{
				// Three cases: two other version strings, each answered with the named button, and
				// the game's own version, which must show no dialog.
				File.WriteAllText(file, button == "Cancel" ? "Alpha 0.13" : button == "OK" ? "Alpha 0.14" : UpdateChecker.version);
				Driver.Load(Scenes.Title);
				Driver.Frames(2);
				Assert.Equal(button != null, Control("Update") != null);
				if (button != null) Click(button);
				Assert.Null(Control("Update"));
				// Either answer closes the dialog and leaves the checker idle.
				Assert.Equal(UpdaterState.None, UpdateChecker.updaterState);
			}
		}
		finally { File.WriteAllText(file, shippedVersion); }
		// Only the OK answer opens the download page, and the driver logs it once.
		Assert.Single(Driver.Log, "OpenURL: http://localhost:8000/download/");
	}

	[Fact]
	public void SavePointWritesNewAndOverwrittenSaves()
	{
		TitleWithProfile("Rin");
		// The mission starts with 5 minutes already played.
		GameManager.currentSingleMission = new FieldSaveData(Field, "Night Raid", "") { difficulty = Difficultys.Hard, playTime = TimeSpan.FromMinutes(5) };
		Driver.Load(Field);
		Driver.Frames(60);
		Driver.Press(KeyCode.E);
		Driver.Frames(2);
		Assert.True(EscMenu.gamePause);
		Click("New Data");
		FieldSaveData saved = GameManager.LoadMissionData("Night Raid_0.powSav");
		Assert.Equal(Difficultys.Hard, saved.difficulty);
		Assert.Equal("Bravo", saved.Soldiers[0].ingameName);
		Assert.Single(saved.Objects);
		// The 300 s carried in plus about a second for the 60 frames played.
		Assert.InRange(saved.playTime.TotalSeconds, 301, 302);
		// Renaming the live soldier and then clicking the existing save's label overwrites that
		// file rather than adding another.
		UnityEngine.Object.FindObjectOfType<FieldManager>().Soldiers[0].ingameName = "Charlie";
		Click(saved.GetDataLabel());
		Assert.Equal("Charlie", GameManager.LoadMissionData("Night Raid_0.powSav").Soldiers[0].ingameName);
		Assert.Single(Directory.GetFiles(Path.Combine(dataPath, "Rin"), "*.powSav"));
		Click("Back");
		Assert.False(EscMenu.gamePause);
	}

	[Fact]
	public void PlayTimeCountsTheLevelOnceHoweverOftenItIsSaved()
	{
		GameManager.PlayTime = 0;
		Driver.Register("Clock", () => new GameObject("Clock", typeof(PlayTimeCounter)));
		Driver.Load("Clock");
		Driver.Frames(60);
		PlayTimeCounter counter = UnityEngine.Object.FindObjectOfType<PlayTimeCounter>();
		// Saving twice to slot 1 must not add the level's time twice: the slot holds about 1 s,
		// the 60 frames played.
		counter.SaveAll(1);
		counter.SaveAll(1);
		Assert.InRange(PlayerPrefs.GetFloat("Slot1_PlayTime"), 0.95f, 1.05f);
		// Loading again reads the slot's time back into GameManager.PlayTime.
		Driver.Load("Clock");
		Assert.InRange(GameManager.PlayTime, 0.95f, 1.05f);
	}

	[Fact]
	public void ScreenShotKeyWritesNumberedPictures()
	{
		TitleWithProfile("Rin");
		Driver.Load(Field);
		for (int i = 0; i < 2; i++) { Driver.Press(KeyCode.F12); Driver.Frames(2); }
		// Names carry today's date and a counter that starts at 0.
		string name = Path.Combine(dataPath, "ScreenShots", "ScreenShot_" + DateTime.Now.ToString("yyyyMMdd") + "_");
		Assert.True(File.Exists(name + "0.png") && File.Exists(name + "1.png"));
	}

	[Fact]
	public void FpsCounterShowsWhenTheOptionIsOn()
	{
		TitleWithProfile("Rin");
		Driver.Frames(40);
		Assert.DoesNotContain(Driver.Controls, c => c.Text.StartsWith("fps"));
		Click("Options");
		Click("Video");
		Click("Show FPS");
		Driver.Frames(40);
		// With the option on, the counter label reads exactly 60.00 under the driver.
		Assert.Contains(Driver.Controls, c => c.Text == "fps : 60.00");
	}

	[Fact]
	public void DebugHelpersShowTheLogKeepOptionsAndReload()
	{
		TitleWithProfile("Rin");
		// Replaces the constructor's registration with the usual build plus the two debug
		// components.
		Driver.Register(Field, () => { BuildField(); new GameObject("Debug", typeof(ForceOption), typeof(Reloadlevel)); });
		Driver.Load(Field);
		Driver.Frames(1);
		SystemMessage.AddSystemMessage("Squad lost");
		Driver.Frames(1);
		// Messages are shown with a trailing line break.
		Assert.Equal("Squad lost\n", Control("Squad lost\n").Text);
		Click("hide");
		Assert.Null(Control("Squad lost\n"));
		Driver.Press(KeyCode.Escape);
		Driver.Frames(2);
		// With ForceOption present, Escape opens the options screen instead of pausing.
		Assert.True(OptionManager.showOption);
		Assert.False(EscMenu.gamePause);
		// Reset after the load, so the count covers only the reload set off by holding 2.
		builds = 0;
		Driver.Hold(KeyCode.Alpha2);
		Driver.Frames(3);
		Driver.Release(KeyCode.Alpha2);
		Driver.Frames(3);
		Assert.Equal(1, builds);
	}
}
