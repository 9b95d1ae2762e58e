/*
 * Drives the options screen through clicks, typed text and key presses, and checks both the live
 * effect of each choice and what is still there after a restart. OpenOptions goes from a profiled
 * title screen into one options page. Restart reloads the title scene, after which saved video,
 * input, audio and language settings are checked. Many tests scramble the live value just before
 * restarting, so a passing check shows the value came back from storage rather than from memory.
 * Input tests read bindings straight from the input layer, and the last test plays the pause menu
 * inside the dungeon level.
 */
using System.Linq;
using System.IO;
using UnityEngine;
using Xunit;

// The options screen (video, input, audio, game) from the title, the input layer in play, and the pause menu in a level.
public class OptionsTests : GameTest
{
	/// <summary>
	/// Leaves the screen on the chosen page; the page is the button label clicked after Options.
	/// </summary>
	static void OpenOptions(string page)
	{
		TitleWithProfile("Tester");
		Click("Options");
		Click(page);
	}

	/// <summary>
	/// The two frames let the title scene's start-up code run before anything is asserted.
	/// </summary>
	static void Restart()
	{
		Driver.Load(Scenes.Title);
		Driver.Frames(2);
	}

	/// <summary>
	/// Looked up on each use because a scene load replaces the main camera.
	/// </summary>
	static AntialiasingAsPostEffect CameraAA { get { return Camera.main.GetComponent<AntialiasingAsPostEffect>(); } }

	// ---------------------------------------------------------------- A6 video
	[Fact]
	public void VideoApplyKeepsTheChoicesAndTheNextStartAppliesThem()
	{
		// vSync is zeroed first so the later check for 2 can pass only if the 30Hz choice was
		// applied.
		QualitySettings.vSyncCount = 0;
		OpenOptions("Video");
		Click("Fast");
		Click("Apply");
		// Applying the Fast preset turns the camera's anti-aliasing off.
		Assert.False(CameraAA.enabled);
		Click("Video");
		Click("Advanced");
		// The advanced choices in order: FXAA2 anti-aliasing, 30Hz (vSync count 2), Cheap dynamic
		// lights, Heavy decals, Light blood, one resolution step down to 1600 wide, full screen
		// off, then Apply.
		foreach (string choice in new[] { "FXAA2", "30Hz", "Cheap", "Heavy", "Light", "<", "Full Screen", "Apply" }) Click(choice);
		Assert.True(CameraAA.enabled);
		Assert.Equal(AAMode.FXAA2, CameraAA.mode);
		Assert.Equal(1600, Screen.width);
		Assert.False(Screen.fullScreen);
		Assert.Equal(2, QualitySettings.vSyncCount);

		// Every live value is overwritten before the restart, so each check after it can pass only
		// by reading the applied choice back.
		QualitySettings.SetQualityLevel(5);
		QualitySettings.vSyncCount = 0;
		Screen.SetResolution(800, 600, true);
		OptionManager.DecalStay = DecalMode.Off;
		Restart();
		// Quality level 1 is the Fast preset kept from above, and a height of 900 goes with the
		// 1600-wide resolution.
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.Equal(2, QualitySettings.vSyncCount);
		Assert.Equal(900, Screen.height);
		Assert.False(Screen.fullScreen);
		Assert.Equal(DynamicLightMode.Cheap, OptionManager.DynamicsLights);
		Assert.Equal(DecalMode.Heavy, OptionManager.DecalStay);
		Assert.Equal(BloodMode.Light, OptionManager.BloodEffectStrength);
		Assert.Equal(AAMode.FXAA2, CameraAA.mode);
		// Bloom stays off from the Fast preset, although the advanced page never touched it.
		Assert.False(Camera.main.GetComponent<BloomAndLensFlares>().enabled);
	}

	[Fact]
	public void VideoBackRevertsThePresetAndTheResolution()
	{
		OpenOptions("Video");
		// A preset takes effect at once, before Apply: level 5 and heavy decals.
		Click("Fantastic");
		Assert.Equal(5, QualitySettings.GetQualityLevel());
		Assert.Equal(DecalMode.Heavy, OptionManager.DecalStay);
		Click("<");
		// Back without Apply restores level 2, low decals and the 1920 width that the '<' step
		// changed, and it writes no preset key.
		Click("Back");
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.Equal(DecalMode.Low, OptionManager.DecalStay);
		Assert.Equal(1920, Screen.width);
		Assert.False(PlayerPrefs.HasKey("VellatiaQuality_Preset"));
	}

	// ---------------------------------------------------------------- A7 input
	[Fact]
	public void ARebindShowsItsConflictAndLoadDefaultRestoresEvenAfterTwoEdits()
	{
		OpenOptions("Controls");
		Click("Button");
		var rows = Driver.Controls.ToList(); // the positive key of MenuX/ViewX is the right-hand one
		Assert.Equal("RightArrow", rows[rows.FindIndex(c => c.Text == "Menu Right") + 1].Text);
		// Two passes, so the second one shows that the first Load Defaults did not leave the
		// edited key in the defaults.
		for (int edit = 0; edit < 2; edit++)
		{
			// Clicking a key button relabels its row with a prompt, and the next key pressed
			// becomes the binding.
			Click("D");
			Assert.NotNull(Control("Press a key:Move Right"));
			Driver.Press(KeyCode.W);
			Driver.Frames(2);
			// W now shows on two rows, this one and the row that already used it, both drawn red,
			// and CheckDouble reports the clash.
			Assert.Equal(2, Driver.Controls.Count(c => c.Text == "<color=red>W</color>"));
			Assert.True(VellatiaInput.CheckDouble(KeyCode.W));
			Click("Load Defaults");
			// Defaults put D back as MoveX's positive key and clear the clash.
			Assert.Equal(KeyCode.D, VellatiaInput.GetKeyData("MoveX").pos);
			Assert.False(VellatiaInput.CheckDouble(KeyCode.W));
			Driver.Frames(6); // a key button clicked within 0.1 s of the last capture is ignored
		}
	}

	[Fact]
	public void AppliedBindingsAreWrittenLoadedAtTheNextStartAndAnsweredInPlay()
	{
		OpenOptions("Controls");
		Click("Button");
		Click("D");
		Driver.Press(KeyCode.L);
		Driver.Frames(2);
		// Apply writes the bindings file, with MoveX's positive key now L.
		Click("Apply");
		Assert.True(File.Exists(Path.Combine(dataPath, "keybind.keys")));

		// Resetting in memory before the restart means the L binding checked below can only come
		// from the file.
		VellatiaInput.LoadDefault();
		Restart();
		try
		{
			Driver.Hold(KeyCode.L);
			Driver.Frames(1);
			// L drives MoveX fully positive and also counts as the key being held.
			Assert.Equal(1f, VellatiaInput.GetAxis("MoveX"));
			Assert.True(VellatiaInput.GetKey("MoveX"));
			Driver.Release(KeyCode.L);
			Driver.Hold(KeyCode.D);
			Driver.Frames(1);
			// D is no longer bound, so holding it with L released gives 0.
			Assert.Equal(0f, VellatiaInput.GetAxis("MoveX"));
			Driver.Hold(KeyCode.A);
			Driver.Frames(1);
			// A, the untouched negative key, still gives -1 while D is also held.
			Assert.Equal(-1f, VellatiaInput.GetAxis("MoveX"));
		}
		finally { Driver.Release(KeyCode.A); Driver.Release(KeyCode.D); Driver.Release(KeyCode.L); Driver.Frames(1); }
	}

	[Fact]
	public void ACorruptBindFileGivesTheDefaultBindings()
	{
		Directory.CreateDirectory(dataPath);
		// The bind file is replaced with text the loader cannot read as bindings.
		File.WriteAllText(Path.Combine(dataPath, "keybind.keys"), "not a bind file");
		// Play runs the game from a command script and returns the screen text, and show adds the
		// current controls to it.
		string screen = Play("type Alicia Tester\nclick OK\nclick Back\nclick Options\nclick Controls\nclick Button\nshow\nquit\n");
		Assert.DoesNotContain("Exception", screen);
		// The MoveX row shows its default D, so the unreadable file gave way to the defaults.
		Assert.Contains("Button \"D\"", screen);
	}

	[Fact]
	public void BackUndoesAnUnappliedRebind()
	{
		OpenOptions("Controls");
		Click("Button");
		Click("Escape");
		Driver.Press(KeyCode.P);
		Driver.Frames(2);
		// A captured key takes effect at once, before Apply.
		Assert.Equal(KeyCode.P, VellatiaInput.GetKeyData("Pause").pos);
		Click("Back");
		// Back restores Escape for Pause, and because nothing was applied no bindings file exists.
		Assert.Equal(KeyCode.Escape, VellatiaInput.GetKeyData("Pause").pos);
		Assert.False(File.Exists(Path.Combine(dataPath, "keybind.keys")));
	}

	[Fact]
	public void MouseSensitivityAndInvertScaleTheMouseAxis()
	{
		OpenOptions("Controls");
		Click("Mouse");
		// The field showing 1 becomes 0.5, the sensitivity.
		Type("1", "0.5");
		Click("Invert");
		Driver.SetAxis("MouseX", 0.8f);
		// Raw input 0.8 times sensitivity 0.5 is 0.4, and Invert negates it to -0.4, compared to
		// four decimals.
		try { Assert.Equal(-0.4f, VellatiaInput.GetAxis("MouseX"), 4); }
		finally { Driver.SetAxis("MouseX", 0f); }
	}

	[Fact]
	public void AJoystickAxisIsCapturedByMovingItAndAnswersOnceTheJoystickIsOn()
	{
		OpenOptions("Controls");
		Click("Axis");
		// Use JoyStick turns joystick input on, and the button labelled NonJoy starts axis capture
		// for Menu Vertical.
		Click("Use JoyStick");
		Click("NonJoy");
		Assert.NotNull(Control("Move an axis:Menu Vertical"));
		try
		{
			// The axis is moved and then returned to rest; capture keeps the axis that moved.
			Driver.SetAxis("JoystickAxis3", 1f);
			Driver.Frames(1);
			Driver.SetAxis("JoystickAxis3", 0f);
			Driver.Frames(1);
			Assert.Equal(Joys.JoystickAxis3, VellatiaInput.GetKeyData("MenuY").axs);
			Click("Apply");
			Driver.SetAxis("JoystickAxis3", -0.6f);
			// With the joystick on, MenuY passes the bound axis value through unchanged.
			Assert.Equal(-0.6f, VellatiaInput.GetAxis("MenuY"), 4);
			// Turning the joystick off gives 0 even though the axis is bound and deflected.
			VellatiaInput.useJoystick = false;
			Assert.Equal(0f, VellatiaInput.GetAxis("MenuY"));
		}
		finally { Driver.SetAxis("JoystickAxis3", 0f); VellatiaInput.useJoystick = false; }
	}

	// ---------------------------------------------------------------- A8 audio and language
	[Fact]
	public void AudioApplyKeepsAVolumeAndBackRevertsAnother()
	{
		OpenOptions("Audio");
		// Type changes the field showing 0.5; here that is the BGM volume, set to 0.25 and
		// applied.
		Type("0.5", "0.25");
		Click("Apply");
		Click("Audio");
		// With BGM now showing 0.25, the remaining 0.5 field is the sound-effect volume.
		Type("0.5", "0.1");
		Assert.Equal(0.1f, OptionManager.SEVolume);
		// Back reverts the unapplied sound-effect change, while the applied BGM value stays in
		// prefs.
		Click("Back");
		Assert.Equal(0.5f, OptionManager.SEVolume);
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("VellatiaAudio_BGMVolume"));
		// The live BGM value is overwritten so the check after the restart proves it was read from
		// prefs.
		OptionManager.BGMVolume = 1f;
		Restart();
		Assert.Equal(0.25f, OptionManager.BGMVolume);
	}

	[Fact]
	public void SwitchingToJapaneseChangesEveryMenuTextAtOnceAndIsKept()
	{
		OpenOptions("Game");
		Assert.Equal("English", Control("English").Text);
		// '<' steps the selector to Japanese, and the menu texts switch at once, before Apply.
		Click("<");
		Assert.NotNull(Control("Japanese"));
		Assert.Equal("適用", Control("ApplyButton").Text);
		Click("ApplyButton");
		Click("BackButton");
		Assert.Equal("オプション", Control("OptionButton").Text);
		Assert.Equal("シングルミッション", Control("SingleMission").Text);
		// Reset in memory before the restart, so the Japanese checked after it must come from
		// saved settings.
		Trang.selectedLanguage = Language.English;
		Restart();
		Assert.Equal(Language.Japanese, Trang.selectedLanguage);
		Assert.Equal("オプション", Control("OptionButton").Text);
	}

	// Trang reads the user dictionary when the game starts, so this runs the game itself as a person starts it; a saved "User" whose
	// dictionary is gone falls back to English.
	[Fact]
	public void AUserDictionaryAddsTheUserLanguageAtTheNextStart()
	{
		Directory.CreateDirectory(dataPath);
		// A dictionary with a '#' comment line and one key=value entry that gives the Options
		// button new text.
		File.WriteAllText(Path.Combine(dataPath, "UserDictionary.txt"), "# mine\nOption=Settings!\n");
		string screen = Play("type Alicia Tester\nclick OK\nclick Back\nclick Options\nclick Game\nclick >\nshow\nclick Apply\nclick Back\nshow\nquit\n");
		Assert.Contains("Label \"User\"", screen);
		Assert.Contains("Button \"Settings!\" #OptionButton", screen);
		// A key missing from the user dictionary keeps its English text.
		Assert.Contains("Button \"Single Mission\" #SingleMission", screen);
		File.Delete(Path.Combine(dataPath, "UserDictionary.txt"));
		screen = Play("click Options\nclick Game\nshow\nquit\n");
		Assert.Contains("Label \"English\"", screen);
		// The Apply button is still there after the fallback, and the run raised no exception.
		Assert.Contains("#ApplyButton", screen);
		Assert.DoesNotContain("Exception", screen);
	}

	// ---------------------------------------------------------------- A10 pause menu, in the dungeon: the player's keys wait while it is paused
	[Fact]
	public void ThePauseMenuPausesResumesOpensOptionsRestartsReturnsAndQuits()
	{
		// The dungeon is loaded with a current mission set; it is static, so it is cleared again
		// at the end.
		GameManager.currentSingleMission = new FieldSaveData(Scenes.Dungeon, "Dungeon Patrol", "");
		Driver.Load(Scenes.Dungeon);
		Driver.Frames(2);
		// Play locks the cursor; pausing has to free it and stop time.
		Assert.True(Screen.lockCursor);
		Driver.Press(KeyCode.Escape);
		Driver.Frames(2);
		Assert.True(EscMenu.gamePause);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(Screen.lockCursor);
		// Space is pressed while paused, and the player's position stays the same, so the player's
		// input waits.
		Transform player = GameObject.FindWithTag("Player").transform;
		Vector3 at = player.position;
		Driver.Press(KeyCode.Space);
		Driver.Frames(2);
		Assert.Equal(at, player.position);
		Click("BackGame");
		Assert.False(EscMenu.gamePause);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Screen.lockCursor);

		Driver.Press(KeyCode.Escape);
		Driver.Frames(2);
		// Options opened from the pause menu hide the pause buttons; two Backs leave the video
		// page and then the options screen.
		Click("OptionButton");
		Assert.Null(Control("BackGame"));
		Click("VideoOption");
		Click("BackButton");
		Click("BackButton");
		Assert.False(OptionManager.showOption);
		// The menu object is kept so the check after Restart can show the level really reloaded
		// with a new instance.
		EscMenu before = Object.FindObjectOfType<EscMenu>();
		Click("Restart");
		Assert.Equal(Scenes.Dungeon, Application.loadedLevelName);
		Assert.NotSame(before, Object.FindObjectOfType<EscMenu>());
		Assert.False(EscMenu.gamePause);
		Assert.True(Screen.lockCursor);

		Driver.Press(KeyCode.Escape);
		Driver.Frames(2);
		Click("QuitButton");
		// Quit is seen through the driver's flag; the dungeon is then loaded again to try the last
		// button.
		Assert.True(Driver.QuitRequested);
		Driver.Load(Scenes.Dungeon);
		Driver.Press(KeyCode.Escape);
		Driver.Frames(2);
		Click("ReturnToTitle");
		Assert.Equal(Scenes.Title, Application.loadedLevelName);
		GameManager.currentSingleMission = null;
	}
}
