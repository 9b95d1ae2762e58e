/*
 * Runs an in-game options menu drawn with Unity's immediate-mode GUI and stores its choices in
 * PlayerPrefs. OnGUI works as a state machine on menuState: the top page opens the video, audio,
 * input or game page, each page's Apply button calls a Save method, and its Back button calls the
 * matching Load method to drop unsaved edits. Awake builds the resolution list, loads every
 * settings group and applies the stored resolution, so it must run before ShowNow is used. Many
 * settings are static fields that other code can read, and video settings are also pushed to the
 * main camera's bloom and antialiasing components. Key rebinding takes two steps: a row button
 * records which keydata slot to change in settingNewKey, and a later OnGUI pass captures the next
 * input into that slot.
 */
using System;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class OptionManager : MonoBehaviour {
    /// <summary>
    /// Minimum gap in seconds between one captured binding and the next capture. OnGUI checks
    /// Time.realtimeSinceStartup against lastInput with it, so with 0.1 a capture at 5.00s blocks a
    /// new capture until after 5.10s.
    /// </summary>
    [System.NonSerialized()]
    public static float sleepTime = 0.1f;
    /// <summary>
    /// Set in Awake to the instance that woke last. ShowNow goes through this field, so an instance
    /// must have woken before ShowNow is called.
    /// </summary>
    [System.NonSerialized()]
    public static OptionManager curManager;
    /// <summary>
    /// Set to true by ShowNow and back to false in OnDisable, so it tracks whether the menu was
    /// opened and has not been disabled since.
    /// </summary>
    [System.NonSerialized()]
    public static bool showOption;
    /// <summary>
    /// The three volume statics start at 1, but LoadAudioOption in Awake replaces them with stored
    /// values or the defaults 0.5, 0.5 and 0.8.
    /// </summary>
    [System.NonSerialized()]
    public static float BGMVolume = 1f;
    [System.NonSerialized()]
    public static float SEVolume = 1f;
    [System.NonSerialized()]
    public static float VoiceVolume = 1f;
    [System.NonSerialized()]
    public static bool UseDynamics;
    /// <summary>
    /// Reset to -1 on every page change in OnGUI.
    /// </summary>
    private int nowsel = -1;
    /// <summary>
    /// Realtime of the last captured binding. It starts at 0 and is set only when a key or axis is
    /// actually captured, not when a row button is clicked.
    /// </summary>
    private float lastInput;
    /// <summary>
    /// Chooses which page OnGUI draws. Every sub-page returns to Top through its Apply or Back
    /// button.
    /// </summary>
    public OptionStates menuState;
    /// <summary>
    /// Rebuilt from empty on each OnGUI pass. It holds the control names given to
    /// GUI.SetNextControlName on the current page, in draw order.
    /// </summary>
    public string[] menulist;
    /// <summary>
    /// Index into QualityNames, which Awake fills from QualitySettings.names, so it is also the
    /// QualitySettings level number.
    /// </summary>
    public int selectedQuality;
    public string[] QualityNames;
    public GUISkin customSkin;
    [System.NonSerialized()]
    public static DynamicLightMode DynamicsLights;
    [System.NonSerialized()]
    public static DecalMode DecalStay;
    [System.NonSerialized()]
    public static BloodMode BloodEffectStrength;
    /// <summary>
    /// The list order is what SelectedAntialiasing stores. Every entry after index 0 is turned into
    /// an AAMode with Enum.Parse, so each of them must match an AAMode member name exactly.
    /// </summary>
    private string[] AntialiasingList = new string[] { "None", "SSAA", "NFAA", "FXAA2", "DLAA", "FXAA1PresetA", "FXAA1PresetB", "FXAA3Console" };
    public int SelectedAntialiasing;
    /// <summary>
    /// Index 0, 1 or 2 from the Frame Limit toolbar. SaveVideoOptions writes it unchanged to
    /// QualitySettings.vSyncCount.
    /// </summary>
    public int SelectedVsync;
    public bool drawFPSbool;
    public bool showAdvanceVideo;
    [System.NonSerialized()]
    public static bool useProjector;
    [System.NonSerialized()]
    public static bool softLighting;
    private bool JoyBool;
    /// <summary>
    /// Pending capture target: 0 means none, 1 means pos (or the axis on the axis page), 2 neg, 3
    /// altpos and 4 altneg of targetKeydata.
    /// </summary>
    private int settingNewKey;
    private keydata targetKeydata;
    private string targetKeydataName;
    public bool FullScreenSelect;
    /// <summary>
    /// Awake fills ResolutionList and resList in parallel, so SelectedResolution indexes both and
    /// the "WxH" text matches the Resolution at the same index.
    /// </summary>
    public string[] ResolutionList;
    public int SelectedResolution;
    private Resolution[] resList;
    public Vector2 scrollPosition = new Vector2(0, 0);
    /// <summary>
    /// Index into InputTypeList that picks the input page: 0 mouse, 1 button bindings, 2 joystick
    /// axes.
    /// </summary>
    public int InputType;
    private string[] InputTypeList = new string[]{"Mouse", "Button", "Axis"};
    private bool firstUpdate;
    /// <summary>
    /// Filled by LoadVideoOptions from PlayerPrefs or the current resolution and passed to
    /// Screen.SetResolution after a load.
    /// </summary>
    private Resolution newres;
    /// <summary>
    /// Scratch label text for the binding buttons, rebuilt before each button is drawn.
    /// </summary>
    private string tmpButtonName;

    /// <summary>
    /// Opens the menu from outside code. Enabling the component lets OnGUI draw again on whatever
    /// page menuState holds.
    /// </summary>
    public static void ShowNow() {
        showOption = true;
        curManager.enabled = true;
    }

    /// <summary>
    /// Order matters here: the resolution text list must exist before LoadVideoOptions searches it,
    /// and the stored resolution is applied only after newres has been loaded.
    /// </summary>
    public virtual void Awake() {
        curManager = this;
        this.resList = Screen.resolutions;
        var res = this.resList;
        this.ResolutionList = new string[res.Length];
        {
            for (var j = 0; j < res.Length; j += 1) {
                // Builds labels such as "1920x1080". LoadVideoOptions later looks up saved sizes
                // by this exact text.
                this.ResolutionList[j] = res[j].width + "x" + res[j].height;
            }
        }
        this.QualityNames = QualitySettings.names;
        // Passing true lets SetQualityLevel apply expensive changes and applies the stored vSync
        // count at once.
        this.LoadVideoOptions(true);
        Screen.SetResolution(this.newres.width, this.newres.height, this.FullScreenSelect);
        this.LoadInputOptions();
        this.LoadGameOption();
        this.LoadAudioOption();
        print("Option Manager Loaded!");
    }

    /// <summary>
    /// Also reached when the top page's Back button sets enabled to false, which clears the flag
    /// that ShowNow set.
    /// </summary>
    public virtual void OnDisable() {
        showOption = false;
    }

    /// <summary>
    /// Draws the page for the current menuState on every GUI event and applies the changes from its
    /// controls as they happen.
    /// </summary>
    public virtual void OnGUI() {
        GUI.skin = this.customSkin;
        GUI.depth = -1;
        // A 1x1 button placed off-screen at (-20,-20) gives an invisible control the name "null"
        // ahead of the page's own controls.
        GUI.SetNextControlName("null");
        GUI.Button(new Rect(-20, -20, 1, 1), string.Empty);
        // Starts empty each pass, so menulist only ever lists the controls of the page drawn in
        // this pass.
        this.menulist = new string[]{};
        {
            if (this.menuState == OptionStates.Top) {
                // The box starts 100 pixels above and left of the screen and is 100 pixels larger
                // than the screen, so the "Layer" style covers the whole view behind the buttons.
                GUI.Box(new Rect(-100, -100, Screen.width + 100, Screen.height + 100), string.Empty, "Layer");
                GUI.SetNextControlName("VideoOption");
                this.menulist = this.menulist.Concat(new string[]{"VideoOption"}).ToArray();
                // The top buttons sit at 3/8 of the width, a quarter wide, stacked upward from
                // height/1.3 in steps of height/20. At 1080 pixels Game is at y≈830.8, Input
                // ≈776.8, Audio ≈722.8 and Video ≈668.8, with Back at ≈938.8.
                if (GUI.Button(new Rect(Screen.width * 3 / 8, Screen.height / 1.3f - 3 * Screen.height / 20, Screen.width / 4, Screen.height / 20), new GUIContent(Trang.Localize("VideoOption"), Trang.Localize("VideoOptionTip")))) {
                    this.menuState = OptionStates.Video;
                    this.nowsel = -1;
                }
                GUI.SetNextControlName("AudioOption");
                this.menulist = this.menulist.Concat(new string[]{"AudioOption"}).ToArray();
                if (GUI.Button(new Rect(Screen.width * 3 / 8, Screen.height / 1.3f - 2 * Screen.height / 20, Screen.width / 4, Screen.height / 20), new GUIContent(Trang.Localize("AudioOption"), Trang.Localize("AudioOptionTip")))) {
                    this.menuState = OptionStates.Audio;
                    this.nowsel = -1;
                }
                GUI.SetNextControlName("InputOption");
                this.menulist = this.menulist.Concat(new string[]{"InputOption"}).ToArray();
                if (GUI.Button(new Rect(Screen.width * 3 / 8, Screen.height / 1.3f - Screen.height / 20, Screen.width / 4, Screen.height / 20), new GUIContent(Trang.Localize("InputOption"), Trang.Localize("InputOptionTip")))) {
                    this.menuState = OptionStates.Inputs;
                    this.nowsel = -1;
                }
                GUI.SetNextControlName("GameOption");
                this.menulist = this.menulist.Concat(new string[]{"GameOption"}).ToArray();
                if (GUI.Button(new Rect(Screen.width * 3 / 8, Screen.height / 1.3f, Screen.width / 4, Screen.height / 20), new GUIContent(Trang.Localize("GameOption"), Trang.Localize("GameOptionTip")))) {
                    this.menuState = OptionStates.Game;
                    this.nowsel = -1;
                }
                GUI.enabled = true;
                GUI.SetNextControlName("BackButton");
                this.menulist = this.menulist.Concat(new string[]{"BackButton"}).ToArray();
                if (GUI.Button(new Rect(Screen.width * 3 / 8, Screen.height / 1.3f + Screen.height / 10, Screen.width / 4, Screen.height / 20), new GUIContent(Trang.Localize("Back"), Trang.Localize("BackToTitleTip")))) {
                    // Disabling the component stops OnGUI and runs OnDisable, which clears
                    // showOption.
                    this.enabled = false;
                }
            } else if (this.menuState == OptionStates.Video) {
                Rect advanceRect;
                var advanceHeight = 0;
                GUI.Label(new Rect(Screen.width / 50, Screen.height / 200, Screen.width / 4, Screen.height / 20), Trang.Localize("Preset"));
                GUI.SetNextControlName("QualityList");
                this.menulist = this.menulist.Concat(new string[]{"QualityList"}).ToArray();
                var previousQuality = this.selectedQuality;
                this.selectedQuality = GUI.Toolbar(new Rect(Screen.width / 50, Screen.height / 20, Screen.width / 1.5f - Screen.width / 50, Screen.height / 19), this.selectedQuality, this.QualityNames);
                // ChangeQuality runs only when the toolbar index really changed. It overwrites the
                // advanced video settings, so choosing a preset replaces any manual edits to them.
                if (previousQuality != this.selectedQuality) {
                    this.ChangeQuality(this.selectedQuality);
                }
                GUI.SetNextControlName("DynamicsToggle");
                this.menulist = this.menulist.Concat(new string[]{"DynamicsToggle"}).ToArray();
                UseDynamics = GUI.Toggle(new Rect(Screen.width / 1.5f + Screen.width / 50 + Screen.width / 40, Screen.height / 20, Screen.height / 4, Screen.height / 40), UseDynamics, new GUIContent(Trang.Localize("UsePhysics"), Trang.Localize("UsePhysicsTip")));
                GUI.SetNextControlName("DrawFps");
                this.menulist = this.menulist.Concat(new string[]{"DrawFps"}).ToArray();
                this.drawFPSbool = GUI.Toggle(new Rect(Screen.width / 1.5f + Screen.width / 50 + Screen.width / 40, Screen.height / 20 + Screen.height / 40, Screen.height / 4, Screen.height / 40), this.drawFPSbool, new GUIContent(Trang.Localize("drawfps"), Trang.Localize("drawfpsTip")));
                (this.GetComponent(typeof(FPS)) as FPS).enabled = this.drawFPSbool;
                GUI.SetNextControlName("UseProjectorToggle");
                this.menulist = this.menulist.Concat(new string[]{"UseProjectorToggle"}).ToArray();
                useProjector = GUI.Toggle(new Rect(Screen.width / 1.5f + Screen.width / 50 + Screen.width / 40, Screen.height / 20 + Screen.height / 20, Screen.height / 4, Screen.height / 40), useProjector, Trang.Localize("usePojector"));
                // Control rectangles inside this group are relative to its top-left corner.
                GUI.BeginGroup(new Rect(Screen.width / 50, Screen.height / 20 + Screen.height / 18, Screen.width * 0.9f, Screen.height / 20));
                GUI.SetNextControlName("Resolutions");
                this.menulist = this.menulist.Concat(new string[]{"Resolutions"}).ToArray();
                GUI.Label(new Rect(0, 0, Screen.width / 5, Screen.height / 20), Trang.Localize("ResolutionTitle"));
                // This button only displays the selected "WxH" text. Clicking it changes nothing.
                GUI.Button(new Rect(Screen.width / 5 + Screen.width / 40, 0, Screen.width / 4, Screen.height / 20), this.ResolutionList[this.SelectedResolution]);
                // The arrows wrap around. With five entries, "<" at index 0 goes to 4 and ">" at
                // index 4 goes back to 0. The choice takes effect only when Apply calls
                // SaveVideoOptions.
                if (GUI.Button(new Rect(Screen.width / 5, 0, Screen.width / 40, Screen.height / 20), "<")) {
                    this.SelectedResolution -= 1;
                    if (this.SelectedResolution < 0) {
                        this.SelectedResolution = this.ResolutionList.Length - 1;
                    }
                }
                if (GUI.Button(new Rect(Screen.width / 5 + Screen.width / 40 + Screen.width / 4, 0, Screen.width / 40, Screen.height / 20), ">")) {
                    this.SelectedResolution += 1;
                    if (this.SelectedResolution > this.ResolutionList.Length - 1) {
                        this.SelectedResolution = 0;
                    }
                }
                GUI.SetNextControlName("ScreenToggle");
                this.menulist = this.menulist.Concat(new string[]{"ScreenToggle"}).ToArray();
                this.FullScreenSelect = GUI.Toggle(new Rect(Screen.width / 5 + Screen.width / 40 + Screen.width / 4 + Screen.width / 40, 0, Screen.width / 5, Screen.height / 40), this.FullScreenSelect, "Full Screen");
                GUI.SetNextControlName("AdvanceOption");
                this.menulist = this.menulist.Concat(new string[]{"AdvanceOption"}).ToArray();
                this.showAdvanceVideo = GUI.Toggle(new Rect(Screen.width / 5 + Screen.width / 40 + Screen.width / 4 + Screen.width / 40, Screen.height / 40, Screen.width / 5, Screen.height / 40), this.showAdvanceVideo, Trang.Localize("AdvOption"));
                GUI.EndGroup();
                // Each advanced row sits at y = height/20 + height/8 + height/20 * advanceHeight.
                // At 1080 pixels row 0 is at 189 and row 1 at 243, with labels in the first fifth
                // of the width and controls after them.
                if (this.showAdvanceVideo) {
                    advanceRect = new Rect(Screen.width / 50, Screen.height / 20 + Screen.height / 8 + Screen.height / 20 * advanceHeight, Screen.width / 5, Screen.height / 20);
                    GUI.Label(advanceRect, Trang.Localize("AA"));
                    advanceRect.x = Screen.width / 50 + Screen.width / 5;
                    advanceRect.width = Screen.width / 3;
                    this.SelectedAntialiasing = GUI.Toolbar(advanceRect, this.SelectedAntialiasing, this.AntialiasingList);
                    advanceHeight += 1;
                    advanceRect = new Rect(Screen.width / 50, Screen.height / 20 + Screen.height / 8 + Screen.height / 20 * advanceHeight, Screen.width / 5, Screen.height / 20);
                    GUI.Label(advanceRect, "Soft Lighting");
                    advanceRect.x = Screen.width / 50 + Screen.width / 5;
                    advanceRect.width = Screen.width / 3;
                    softLighting = GUI.Toggle(advanceRect, softLighting, "Enabled");
                    advanceHeight += 1;
                    // Labels follow the current display rate. At 60 Hz the options read "No
                    // limit", "60Hz" and "30Hz", and integer halving turns 75 into 37.
                    var refreshRate = Screen.currentResolution.refreshRate;
                    var halfRate = refreshRate / 2;
                    var vblank_ops = new string[]{"No limit", refreshRate + "Hz", halfRate + "Hz"};
                    advanceRect = new Rect(Screen.width / 50, Screen.height / 20 + Screen.height / 8 + Screen.height / 20 * advanceHeight, Screen.width / 5, Screen.height / 20);
                    GUI.Label(advanceRect, "Frame Limit");
                    advanceRect.x = Screen.width / 50 + Screen.width / 5;
                    advanceRect.width = Screen.width / 3;
                    // The index is applied to QualitySettings.vSyncCount only on Apply, or on a
                    // load with applyNow set.
                    this.SelectedVsync = GUI.Toolbar(advanceRect, this.SelectedVsync, vblank_ops);
                    advanceHeight += 1;
                    advanceRect = new Rect(Screen.width / 50, Screen.height / 20 + Screen.height / 8 + Screen.height / 20 * advanceHeight, Screen.width / 5, Screen.height / 20);
                    GUI.Label(advanceRect, "DynamicLight");
                    advanceRect.x = Screen.width / 50 + Screen.width / 5;
                    advanceRect.width = Screen.width / 3;
                    // The toolbar index is cast straight to the enum, so the label order must
                    // follow the enum's numeric values. The same holds for the decal and blood
                    // rows below.
                    DynamicsLights = (DynamicLightMode) GUI.Toolbar(advanceRect, (int) DynamicsLights, new string[]{"Disable", "Cheap", "Auto", "Force"});
                    advanceHeight += 1;
                    advanceRect = new Rect(Screen.width / 50, Screen.height / 20 + Screen.height / 8 + Screen.height / 20 * advanceHeight, Screen.width / 5, Screen.height / 20);
                    GUI.Label(advanceRect, "Decal Stay");
                    advanceRect.x = Screen.width / 50 + Screen.width / 5;
                    advanceRect.width = Screen.width / 3;
                    DecalStay = (DecalMode) GUI.Toolbar(advanceRect, (int) DecalStay, new string[]{"Off", "Low", "Medium", "Heavy"});
                    advanceHeight += 1;
                    advanceRect = new Rect(Screen.width / 50, Screen.height / 20 + Screen.height / 8 + Screen.height / 20 * advanceHeight, Screen.width / 5, Screen.height / 20);
                    GUI.Label(advanceRect, "Blood");
                    advanceRect.x = Screen.width / 50 + Screen.width / 5;
                    advanceRect.width = Screen.width / 3;
                    BloodEffectStrength = (BloodMode) GUI.Toolbar(advanceRect, (int) BloodEffectStrength, new string[]{"Off", "Light", "Medium", "Heavy"});
                    advanceHeight += 1;
                }
                GUI.enabled = true;
                GUI.SetNextControlName("ApplyButton");
                this.menulist = this.menulist.Concat(new string[]{"ApplyButton"}).ToArray();
                // Apply writes the settings and applies the resolution before the page returns to
                // Top.
                if (GUI.Button(new Rect(Screen.width / 2 - Screen.width / 8, Screen.height / 1.3f + Screen.height / 10, Screen.width / 8, Screen.height / 20), new GUIContent(Trang.Localize("Apply"), Trang.Localize("ApplyTip")))) {
                    this.menuState = OptionStates.Top;
                    this.SaveVideoOptions();
                    this.nowsel = -1;
                }
                GUI.SetNextControlName("BackButton");
                this.menulist = this.menulist.Concat(new string[]{"BackButton"}).ToArray();
                // Back reloads the stored video settings without the expensive quality changes and
                // then sets the stored resolution again.
                if (GUI.Button(new Rect(Screen.width / 2, Screen.height / 1.3f + Screen.height / 10, Screen.width / 8, Screen.height / 20), new GUIContent(Trang.Localize("Back"), Trang.Localize("BackToOptionTip")))) {
                    this.menuState = OptionStates.Top;
                    this.LoadVideoOptions(false);
                    Screen.SetResolution(this.newres.width, this.newres.height, this.FullScreenSelect);
                    this.nowsel = -1;
                }
            } else if (this.menuState == OptionStates.Inputs) {
                // Row counter in units of height/20 or height/19, depending on which layout call
                // uses it.
                var height = 1;
                GUI.Box(new Rect(-100, -100, Screen.width + 100, Screen.height + 100), string.Empty, "Layer");
                // The input-type toolbar is disabled while a capture is pending, so the page
                // cannot change under an open capture prompt.
                GUI.enabled = this.settingNewKey == 0;
                this.InputType = GUI.Toolbar(new Rect(Screen.width / 50, Screen.height / 20 * height, Screen.width / 1.5f - Screen.width / 50, Screen.height / 19), this.InputType, this.InputTypeList);
                height += 1;
                GUI.enabled = true;
                if (this.InputType == 0) {
                    // The area leaves five rows of space at the bottom for the Load Default, Apply
                    // and Back buttons.
                    GUILayout.BeginArea(new Rect(10, Screen.height / 19 * height, Screen.width - 20, Screen.height - Screen.height / 19 * (height + 5)));
                    this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition);
                    GUILayout.FlexibleSpace();
                    this.MouseAssembleGUI(VellatiaInput.GetKeyData("MouseX"), "MouseX");
                    GUILayout.FlexibleSpace();
                    this.MouseAssembleGUI(VellatiaInput.GetKeyData("MouseY"), "MouseY");
                    GUILayout.FlexibleSpace();
                    GUILayout.EndScrollView();
                    GUILayout.EndArea();
                }
                if (this.InputType == 2) {
                    GUI.enabled = this.settingNewKey == 0;
                    height += 1;
                    // The joystick toggle is locked during a capture. Its value then enables or
                    // disables every axis row below it.
                    this.JoyBool = GUI.Toggle(new Rect(Screen.width / 7, Screen.height / 20 * height, Screen.width - Screen.width / 25, Screen.height / 20), this.JoyBool, "Use JoyStick");
                    height += 1;
                    GUI.enabled = this.JoyBool;
                    GUILayout.BeginArea(new Rect(10, Screen.height / 19 * height, Screen.width - 20, Screen.height - Screen.height / 19 * (height + 5)));
                    this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition);
                    GUILayout.FlexibleSpace();
                    this.AxisAssmbleGUI(VellatiaInput.GetKeyData("MenuY"), "MenuY");
                    GUILayout.FlexibleSpace();
                    this.AxisAssmbleGUI(VellatiaInput.GetKeyData("MenuX"), "MenuX");
                    GUILayout.FlexibleSpace();
                    this.AxisAssmbleGUI(VellatiaInput.GetKeyData("ViewX"), "ViewX");
                    GUILayout.FlexibleSpace();
                    this.AxisAssmbleGUI(VellatiaInput.GetKeyData("ViewY"), "ViewY");
                    GUILayout.FlexibleSpace();
                    this.AxisAssmbleGUI(VellatiaInput.GetKeyData("MoveX"), "MoveX");
                    GUILayout.FlexibleSpace();
                    this.AxisAssmbleGUI(VellatiaInput.GetKeyData("MoveY"), "MoveY");
                    GUILayout.FlexibleSpace();
                    GUILayout.EndScrollView();
                    GUILayout.EndArea();
                    GUI.enabled = true;
                    // The capture runs only while a target is pending and more than sleepTime
                    // seconds have passed since the last capture, so one input is not taken for
                    // two bindings in quick succession.
                    if (this.settingNewKey > 0 && !(this.lastInput >= Time.realtimeSinceStartup - sleepTime)) {
                        GUI.enabled = this.settingNewKey > 0;
                        GUI.Box(new Rect(Screen.width / 3, Screen.height / 3, Screen.width / 3, Screen.height / 3), Trang.Localize("MoveAxis") + ":" + this.targetKeydataName);
                        {
                            // All ten axes are checked each pass, and the highest-numbered axis
                            // past 0.5 wins. If JoystickAxis2 and JoystickAxis5 are both moved,
                            // axisIndex ends up as 5.
                            var axisIndex = -1;
                            var i = 1;
                            for (; i < 11; i += 1) {
                                if (!(Mathf.Abs(Input.GetAxisRaw("JoystickAxis" + i)) <= 0.5f)) {
                                    axisIndex = i;
                                }
                            }
                            if (axisIndex >= 0) {
                                // The axis number is stored shifted by 4, so JoystickAxis3 is
                                // stored as (Joys)7. Nothing is written while no axis is past 0.5,
                                // and the prompt stays open.
                                this.targetKeydata.axs = (Joys) (axisIndex + 4);
                                this.lastInput = Time.realtimeSinceStartup;
                                this.settingNewKey = 0;
                            }
                        }
                    }
                }
                // The button bindings page. Axes such as MoveY are listed twice, using their
                // pos/altpos slots for one direction and their neg/altneg slots for the other.
                if (this.InputType == 1) {
                    GUILayout.BeginArea(new Rect(10, Screen.height / 19 * height, Screen.width - 20, Screen.height - Screen.height / 19 * (height + 5)));
                    GUI.enabled = this.settingNewKey == 0;
                    this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition);
                    this.KeyAssembleGUI(VellatiaInput.GetKeyData("MoveY"), "MoveForward");
                    this.KeyAssembleNegGUI(VellatiaInput.GetKeyData("MoveY"), "MoveBackward");
                    this.KeyAssembleGUI(VellatiaInput.GetKeyData("MoveX"), "MoveRight");
                    this.KeyAssembleNegGUI(VellatiaInput.GetKeyData("MoveX"), "MoveLeft");
                    this.KeyAssembleGUI(VellatiaInput.GetKeyData("ViewY"), "LookUp");
                    this.KeyAssembleNegGUI(VellatiaInput.GetKeyData("ViewY"), "LookDown");
                    this.KeyAssembleGUI(VellatiaInput.GetKeyData("ViewX"), "LookRight");
                    this.KeyAssembleNegGUI(VellatiaInput.GetKeyData("ViewX"), "LookLeft");
                    this.KeyAssembleGUI(VellatiaInput.GetKeyData("MenuEnter"), "MenuEnter");
                    this.KeyAssembleGUI(VellatiaInput.GetKeyData("MenuBack"), "MenuCancel");
                    this.KeyAssembleGUI(VellatiaInput.GetKeyData("MenuY"), "MenuUp");
                    this.KeyAssembleNegGUI(VellatiaInput.GetKeyData("MenuY"), "MenuDown");
                    this.KeyAssembleGUI(VellatiaInput.GetKeyData("MenuX"), "MenuRight");
                    this.KeyAssembleNegGUI(VellatiaInput.GetKeyData("MenuX"), "MenuLeft");
                    this.KeyAssembleGUI(VellatiaInput.GetKeyData("Pause"), "GamePause");
                    this.KeyAssembleGUI(VellatiaInput.GetKeyData("FreeLook"), "FreeLook");
                    this.KeyAssembleGUI(VellatiaInput.GetKeyData("SwitchMainWeapon"), "SwitchMainWeapon");
                    this.KeyAssembleGUI(VellatiaInput.GetKeyData("SwitchSubWeapon"), "SwitchSubWeapon");
                    this.KeyAssembleGUI(VellatiaInput.GetKeyData("Fire"), "Fire");
                    this.KeyAssembleGUI(VellatiaInput.GetKeyData("AltFire"), "AltFire");
                    this.KeyAssembleGUI(VellatiaInput.GetKeyData("ToggleFireMode"), "ToggleFireMode");
                    this.KeyAssembleGUI(VellatiaInput.GetKeyData("Reload"), "Reload");
                    this.KeyAssembleGUI(VellatiaInput.GetKeyData("FixJam"), "FixJam");
                    this.KeyAssembleGUI(VellatiaInput.GetKeyData("Drop"), "Drop");
                    this.KeyAssembleGUI(VellatiaInput.GetKeyData("Jump"), "Jump");
                    this.KeyAssembleGUI(VellatiaInput.GetKeyData("Crouch"), "Crouch");
                    this.KeyAssembleGUI(VellatiaInput.GetKeyData("CrouchToggle"), "CrouchToggle");
                    this.KeyAssembleGUI(VellatiaInput.GetKeyData("Run"), "Run");
                    this.KeyAssembleGUI(VellatiaInput.GetKeyData("RunToggle"), "RunToggle");
                    this.KeyAssembleGUI(VellatiaInput.GetKeyData("Action"), "Action");
                    this.KeyAssembleGUI(VellatiaInput.GetKeyData("ScreenShot"), "ScreenShot");
                    GUILayout.EndScrollView();
                    GUILayout.EndArea();
                    // The capture prompt appears only after the sleepTime gap since the previous
                    // capture. Until it appears, the else branch below clears the pending target.
                    if (this.settingNewKey > 0 && !(this.lastInput >= Time.realtimeSinceStartup - sleepTime)) {
                        GUI.enabled = this.settingNewKey > 0;
                        GUI.Box(new Rect(Screen.width / 3.6f, Screen.height / 4.2f, Screen.width / 2.2f, Screen.height / 2), Trang.Localize("InputKey") + ":" + this.targetKeydataName);
                        GUI.BeginGroup(new Rect(Screen.width / 3, Screen.height / 3.2f, Screen.width / 3, Screen.height / 2.1f));
                        {
                            // Later sources override earlier ones: a clicked prompt button is
                            // replaced by a keyboard event, and both are replaced by any held
                            // joystick button 0 to 19.
                            var KeyCodeTemp = KeyCode.None;
                            var clearFlg = false;
                            var inputevent = Event.current;
                            GUILayout.BeginHorizontal();
                            GUILayout.BeginVertical();
                            if (GUILayout.Button("mouse button 0")) {
                                KeyCodeTemp = KeyCode.Mouse0;
                            }
                            if (GUILayout.Button("mouse button 1")) {
                                KeyCodeTemp = KeyCode.Mouse1;
                            }
                            if (GUILayout.Button("mouse button 2")) {
                                KeyCodeTemp = KeyCode.Mouse2;
                            }
                            if (GUILayout.Button("mouse button 3")) {
                                KeyCodeTemp = KeyCode.Mouse3;
                            }
                            if (GUILayout.Button("mouse button 4")) {
                                KeyCodeTemp = KeyCode.Mouse4;
                            }
                            if (GUILayout.Button("mouse button 5")) {
                                KeyCodeTemp = KeyCode.Mouse5;
                            }
                            if (GUILayout.Button("mouse button 6")) {
                                KeyCodeTemp = KeyCode.Mouse6;
                            }
                            GUILayout.EndVertical();
                            GUILayout.BeginVertical();
                            if (GUILayout.Button("left Shift")) {
                                KeyCodeTemp = KeyCode.LeftShift;
                            }
                            if (GUILayout.Button("right Shift")) {
                                KeyCodeTemp = KeyCode.RightShift;
                            }
                            if (GUILayout.Button("CapsLock")) {
                                KeyCodeTemp = KeyCode.CapsLock;
                            }
                            // None needs its own flag, because KeyCode.None also means "nothing
                            // captured" in the check below. The flag lets a slot be cleared on
                            // purpose.
                            if (GUILayout.Button("None")) {
                                KeyCodeTemp = KeyCode.None;
                                clearFlg = true;
                            }
                            GUILayout.EndVertical();
                            GUILayout.EndHorizontal();
                            GUILayout.BeginHorizontal();
                            GUILayout.BeginVertical();
                            // Cancel closes the prompt without touching the slot or lastInput.
                            if (GUILayout.Button("Cancel")) {
                                this.settingNewKey = 0;
                            }
                            GUILayout.EndVertical();
                            GUILayout.EndHorizontal();
                            GUI.EndGroup();
                            // Any key event in this pass supplies the key code, even a key that
                            // has no button in the prompt.
                            if (inputevent.isKey) {
                                KeyCodeTemp = inputevent.keyCode;
                            }
                            if (Input.anyKey) {
                                {
                                    var i = 0;
                                    // Each held button goes through Enum.Parse, turning
                                    // "JoystickButton" plus the number, such as "JoystickButton7",
                                    // into its KeyCode. With several held, the highest number is
                                    // kept.
                                    for (; i < 20; i += 1) {
                                        if (Input.GetKey("joystick button " + i)) {
                                            KeyCodeTemp = (KeyCode) Enum.Parse(typeof(KeyCode), "JoystickButton" + i);
                                        }
                                    }
                                }
                            }
                            // The captured key goes into the slot chosen by settingNewKey. Then
                            // lastInput is stamped and the pending target is cleared, which closes
                            // the prompt.
                            if (KeyCodeTemp != KeyCode.None || clearFlg) {
                                if (this.settingNewKey == 1) {
                                    this.targetKeydata.pos = KeyCodeTemp;
                                }
                                if (this.settingNewKey == 2) {
                                    this.targetKeydata.neg = KeyCodeTemp;
                                }
                                if (this.settingNewKey == 3) {
                                    this.targetKeydata.altpos = KeyCodeTemp;
                                }
                                if (this.settingNewKey == 4) {
                                    this.targetKeydata.altneg = KeyCodeTemp;
                                }
                                this.lastInput = Time.realtimeSinceStartup;
                                this.settingNewKey = 0;
                            }
                        }
                    } else {
                        // Reached when no target is pending or the sleepTime gap has not passed
                        // yet. A row button clicked within sleepTime of the last capture is
                        // dropped here.
                        this.settingNewKey = 0;
                    }
                }
                // Drawn with whatever GUI.enabled the active input page left behind. It calls
                // VellatiaInput.LoadDefault and does not leave the page.
                if (GUI.Button(new Rect(Screen.width / 3, Screen.height / 1.25f, Screen.width / 3, Screen.height / 20), Trang.Localize("LoadDefault"))) {
                    this.LoadKeyDefault();
                }
                GUI.enabled = true;
                GUI.SetNextControlName("ApplyButton");
                this.menulist = this.menulist.Concat(new string[]{"ApplyButton"}).ToArray();
                // Apply writes useJoystick and the bindings, and clears any pending capture before
                // returning to Top.
                if (GUI.Button(new Rect(Screen.width / 2 - Screen.width / 8, Screen.height / 1.3f + Screen.height / 10, Screen.width / 8, Screen.height / 20), new GUIContent(Trang.Localize("Apply"), Trang.Localize("ApplyTip")))) {
                    this.menuState = OptionStates.Top;
                    this.SaveInputOptions();
                    this.nowsel = -1;
                    this.settingNewKey = 0;
                }
                GUI.SetNextControlName("BackButton");
                this.menulist = this.menulist.Concat(new string[]{"BackButton"}).ToArray();
                // Back reloads the stored bindings through LoadInputOptions and clears any pending
                // capture, dropping this page's edits.
                if (GUI.Button(new Rect(Screen.width / 2, Screen.height / 1.3f + Screen.height / 10, Screen.width / 8, Screen.height / 20), new GUIContent(Trang.Localize("Back"), Trang.Localize("BackToOptionTip")))) {
                    this.menuState = OptionStates.Top;
                    this.LoadInputOptions();
                    this.nowsel = -1;
                    this.settingNewKey = 0;
                }
            } else if (this.menuState == OptionStates.Audio) {
                var buttonRect = new Rect(0, 0, Screen.width / 5, Screen.height / 20);
                GUI.Box(new Rect(-100, -100, Screen.width + 100, Screen.height + 100), string.Empty, "Layer");
                {
                    var height = 3;
                    // Each volume row is its own group at height/10 * row, starting at row 3, so
                    // the rows sit at 30%, 40% and 50% of the screen height.
                    GUI.BeginGroup(new Rect(Screen.width / 7, Screen.height / 10 * height, Screen.width - Screen.width / 25, Screen.height / 10));
                    buttonRect.width = Screen.width / 5;
                    GUI.Label(buttonRect, Trang.Localize("BGMVolume"));
                    GUI.SetNextControlName("BGMVolumer");
                    buttonRect.x = Screen.width / 5;
                    buttonRect.width = Screen.width / 2;
                    // Slider edits change the static volume at once. Only Apply stores them, and
                    // Back restores the stored values.
                    BGMVolume = GUI.HorizontalSlider(buttonRect, BGMVolume, 0, 1);
                    this.menulist = this.menulist.Concat(new string[]{"BGMVolumer"}).ToArray();
                    GUI.EndGroup();
                    height += 1;
                    GUI.BeginGroup(new Rect(Screen.width / 7, Screen.height / 10 * height, Screen.width - Screen.width / 25, Screen.height / 10));
                    buttonRect.x = 0;
                    buttonRect.width = Screen.width / 5;
                    GUI.Label(buttonRect, Trang.Localize("SEVolume"));
                    GUI.SetNextControlName("SEVolumer");
                    buttonRect.x = Screen.width / 5;
                    buttonRect.width = Screen.width / 2;
                    SEVolume = GUI.HorizontalSlider(buttonRect, SEVolume, 0, 1);
                    this.menulist = this.menulist.Concat(new string[]{"SEVolumer"}).ToArray();
                    GUI.EndGroup();
                    height += 1;
                    GUI.BeginGroup(new Rect(Screen.width / 7, Screen.height / 10 * height, Screen.width - Screen.width / 25, Screen.height / 10));
                    buttonRect.x = 0;
                    buttonRect.width = Screen.width / 5;
                    GUI.Label(buttonRect, Trang.Localize("VoiceVolume"));
                    GUI.SetNextControlName("VoiceVolumer");
                    buttonRect.x = Screen.width / 5;
                    buttonRect.width = Screen.width / 2;
                    VoiceVolume = GUI.HorizontalSlider(buttonRect, VoiceVolume, 0, 1);
                    this.menulist = this.menulist.Concat(new string[]{"VoiceVolumer"}).ToArray();
                    GUI.EndGroup();
                    height += 1;
                }
                GUI.SetNextControlName("ApplyButton");
                this.menulist = this.menulist.Concat(new string[]{"ApplyButton"}).ToArray();
                // Apply writes the three volumes to PlayerPrefs and returns to Top.
                if (GUI.Button(new Rect(Screen.width / 2 - Screen.width / 8, Screen.height / 1.3f + Screen.height / 10, Screen.width / 8, Screen.height / 20), new GUIContent(Trang.Localize("Apply"), Trang.Localize("ApplyTip")))) {
                    this.menuState = OptionStates.Top;
                    this.nowsel = -1;
                    this.SaveAudioOption();
                }
                GUI.SetNextControlName("BackButton");
                this.menulist = this.menulist.Concat(new string[]{"BackButton"}).ToArray();
                // Back replaces the edited volumes with the stored ones or their defaults.
                if (GUI.Button(new Rect(Screen.width / 2, Screen.height / 1.3f + Screen.height / 10, Screen.width / 8, Screen.height / 20), new GUIContent(Trang.Localize("Back"), Trang.Localize("BackToOptionTip")))) {
                    this.menuState = OptionStates.Top;
                    this.nowsel = -1;
                    this.LoadAudioOption();
                }
            } else if (this.menuState == OptionStates.Game) {
                GUI.Box(new Rect(-100, -100, Screen.width + 100, Screen.height + 100), string.Empty, "Layer");
                GUI.enabled = true;
                GUI.BeginGroup(new Rect(Screen.width * 0.2f, Screen.height / 2, Screen.width * 0.6f, Screen.height / 20));
                GUI.SetNextControlName("Languages");
                this.menulist = this.menulist.Concat(new string[]{"Languages"}).ToArray();
                GUI.Label(new Rect(Screen.width / 10, 0, Screen.width / 4, Screen.height / 20), "Language");
                string[] lanstr = null;
                // "User" is offered only when Trang.isLoadedUserDic is true, so the selector
                // cannot choose a user language without a loaded dictionary.
                if (Trang.isLoadedUserDic) {
                    lanstr = new string[]{"Japanese", "English", "User"};
                } else {
                    lanstr = new string[]{"Japanese", "English"};
                }
                // The selector's index is cast directly to Language, so this list's order must
                // match the enum values, for example Japanese as 0 and English as 1.
                Trang.selectedLanguage = (Language) VellatiaGUI.Selecter(new Rect(Screen.width / 4 + Screen.width / 40, 0, Screen.width / 4, Screen.height / 20), lanstr, (int) Trang.selectedLanguage);
                GUI.EndGroup();
                GUI.SetNextControlName("ApplyButton");
                this.menulist = this.menulist.Concat(new string[]{"ApplyButton"}).ToArray();
                if (GUI.Button(new Rect(Screen.width / 2 - Screen.width / 8, Screen.height / 1.3f + Screen.height / 10, Screen.width / 8, Screen.height / 20), new GUIContent(Trang.Localize("Apply"), Trang.Localize("ApplyTip")))) {
                    this.menuState = OptionStates.Top;
                    this.nowsel = -1;
                    this.SaveGameOption();
                }
                GUI.SetNextControlName("BackButton");
                this.menulist = this.menulist.Concat(new string[]{"BackButton"}).ToArray();
                // Back restores the stored language, or the system default when none is stored.
                if (GUI.Button(new Rect(Screen.width / 2, Screen.height / 1.3f + Screen.height / 10, Screen.width / 8, Screen.height / 20), new GUIContent(Trang.Localize("Back"), Trang.Localize("BackToOptionTip")))) {
                    this.menuState = OptionStates.Top;
                    this.nowsel = -1;
                    this.LoadGameOption();
                }
            }
        }
        // Drawn last, so it shows the tooltip of whichever control on the current page is under
        // the pointer.
        GUI.Label(new Rect(Screen.width * 3 / 8, Screen.height / 1.08f, Screen.width / 4, Screen.height / 20), GUI.tooltip, "tooltip");
    }

    /// <summary>
    /// Draws a mouse axis row with a sensitivity slider from 0 to 2 and an invert toggle, writing
    /// both directly into target's fields.
    /// </summary>
    public virtual void MouseAssembleGUI(keydata target, string nameString) {
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.BeginVertical();
        GUILayout.FlexibleSpace();
        GUILayout.Label(Trang.Localize(nameString), new GUILayoutOption[]{GUILayout.Width(Screen.width / 4), GUILayout.ExpandHeight(false)});
        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();
        GUILayout.BeginVertical();
        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();
        GUILayout.Label(Trang.Localize("Sensitive"), new GUILayoutOption[]{GUILayout.ExpandHeight(false)});
        target.axsSens = GUILayout.HorizontalSlider(target.axsSens, 0, 2, new GUILayoutOption[]{GUILayout.Width(Screen.width / 4), GUILayout.ExpandHeight(false)});
        GUILayout.EndHorizontal();
        target.axsInv = GUILayout.Toggle(target.axsInv, Trang.Localize("AxisInv"), new GUILayoutOption[]{GUILayout.Width(Screen.width / 2.9f), GUILayout.ExpandHeight(false)});
        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        // Leaves GUI.enabled on, so the next row is drawn enabled whatever state came before.
        GUI.enabled = true;
    }

    /// <summary>
    /// Draws a joystick axis row. Its button opens an axis capture through settingNewKey 1, and its
    /// sensitivity and dead-zone sliders each run from 0 to 1.
    /// </summary>
    public virtual void AxisAssmbleGUI(keydata target, string nameString) {
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.BeginVertical();
        GUILayout.FlexibleSpace();
        GUILayout.Label(Trang.Localize(nameString), new GUILayoutOption[]{GUILayout.Width(Screen.width / 4), GUILayout.ExpandHeight(false)});
        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();
        GUILayout.BeginVertical();
        if (GUILayout.Button(target.axs.ToString(), new GUILayoutOption[]{GUILayout.Width(Screen.width / 2.9f)})) {
            this.settingNewKey = 1;
            this.targetKeydata = target;
            this.targetKeydataName = Trang.Localize(nameString);
        }
        // The sliders and invert toggle are usable only with the joystick turned on and an axis
        // assigned, meaning axs is above 0.
        GUI.enabled = this.JoyBool && (int) target.axs > 0;
        GUILayout.BeginHorizontal();
        GUILayout.Label(Trang.Localize("Sensitive"), new GUILayoutOption[]{GUILayout.ExpandHeight(false)});
        target.axsSens = GUILayout.HorizontalSlider(target.axsSens, 0, 1, new GUILayoutOption[]{GUILayout.Width(Screen.width / 4), GUILayout.ExpandHeight(false)});
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label(Trang.Localize("deadSpace"), new GUILayoutOption[]{GUILayout.ExpandHeight(false)});
        target.axsdead = GUILayout.HorizontalSlider(target.axsdead, 0, 1, new GUILayoutOption[]{GUILayout.Width(Screen.width / 4), GUILayout.ExpandHeight(false)});
        GUILayout.EndHorizontal();
        target.axsInv = GUILayout.Toggle(target.axsInv, Trang.Localize("AxisInv"), new GUILayoutOption[]{GUILayout.Width(Screen.width / 2.9f), GUILayout.ExpandHeight(false)});
        GUILayout.EndVertical();
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        // Restores the joystick-dependent state for the next axis row instead of turning
        // everything on.
        GUI.enabled = this.JoyBool;
    }

    /// <summary>
    /// Draws the positive-direction row: a pos button that opens capture slot 1 and an altpos
    /// button that opens slot 3. Both record target and its label for the prompt.
    /// </summary>
    public virtual void KeyAssembleGUI(keydata target, string nameString) {
        // A missing binding is logged and its row skipped, so one missing name does not stop the
        // rest of the list from drawing.
        if (target == null) {
            Debug.Log("No keydata " + nameString);
            return;
        }
        GUILayout.BeginHorizontal();
        GUILayout.Label(Trang.Localize(nameString));
        GUILayout.FlexibleSpace();
        // When VellatiaInput.CheckDouble returns true for the key, the label is wrapped in a red
        // rich-text color tag.
        if (VellatiaInput.CheckDouble(target.pos)) {
            this.tmpButtonName = "<color=red>" + target.pos.ToString() + "</color>";
        } else {
            this.tmpButtonName = target.pos.ToString();
        }
        if (GUILayout.Button(this.tmpButtonName, new GUILayoutOption[]{GUILayout.Width(Screen.width / 3.2f)})) {
            this.settingNewKey = 1;
            this.targetKeydata = target;
            this.targetKeydataName = Trang.Localize(nameString);
        }
        if (VellatiaInput.CheckDouble(target.altpos)) {
            this.tmpButtonName = "<color=red>" + target.altpos.ToString() + "</color>";
        } else {
            this.tmpButtonName = target.altpos.ToString();
        }
        if (GUILayout.Button(this.tmpButtonName, new GUILayoutOption[]{GUILayout.Width(Screen.width / 3.2f)})) {
            this.settingNewKey = 3;
            this.targetKeydata = target;
            this.targetKeydataName = Trang.Localize(nameString);
        }
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Same as KeyAssembleGUI, but for the negative direction, using neg for slot 2 and altneg for
    /// slot 4.
    /// </summary>
    public virtual void KeyAssembleNegGUI(keydata target, string nameString) {
        if (target == null) {
            Debug.Log("No keydata " + nameString);
            return;
        }
        GUILayout.BeginHorizontal();
        GUILayout.Label(Trang.Localize(nameString));
        GUILayout.FlexibleSpace();
        if (VellatiaInput.CheckDouble(target.neg)) {
            this.tmpButtonName = "<color=red>" + target.neg.ToString() + "</color>";
        } else {
            this.tmpButtonName = target.neg.ToString();
        }
        if (GUILayout.Button(this.tmpButtonName, new GUILayoutOption[]{GUILayout.Width(Screen.width / 3.2f)})) {
            this.settingNewKey = 2;
            this.targetKeydata = target;
            this.targetKeydataName = Trang.Localize(nameString);
        }
        if (VellatiaInput.CheckDouble(target.altneg)) {
            this.tmpButtonName = "<color=red>" + target.altneg.ToString() + "</color>";
        } else {
            this.tmpButtonName = target.altneg.ToString();
        }
        if (GUILayout.Button(this.tmpButtonName, new GUILayoutOption[]{GUILayout.Width(Screen.width / 3.2f)})) {
            this.settingNewKey = 4;
            this.targetKeydata = target;
            this.targetKeydataName = Trang.Localize(nameString);
        }
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Sets the quality level from this.selectedQuality and fills the advanced settings for that
    /// tier. Levels 0–1 turn everything off; 2 gives Auto, Low, Light and SSAA (index 1); 3–4 give
    /// Force, Medium, Medium and DLAA (4); 5 and up give Force, Heavy, Heavy and FXAA3Console (7).
    /// </summary>
    public virtual void ChangeQuality(int setnum) {
        // Expensive changes are not applied here. The quality level takes full effect on a later
        // load with applyNow set.
        QualitySettings.SetQualityLevel(this.selectedQuality, false);
        if (this.selectedQuality > 4) {
            DynamicsLights = DynamicLightMode.Force;
            DecalStay = DecalMode.Heavy;
            BloodEffectStrength = BloodMode.Heavy;
            softLighting = true;
            this.SelectedAntialiasing = 7;
        } else if (this.selectedQuality < 2) {
            DynamicsLights = DynamicLightMode.Disable;
            DecalStay = DecalMode.Off;
            BloodEffectStrength = BloodMode.Off;
            softLighting = false;
            this.SelectedAntialiasing = 0;
        } else if (this.selectedQuality > 2) {
            DynamicsLights = DynamicLightMode.Force;
            DecalStay = DecalMode.Medium;
            BloodEffectStrength = BloodMode.Medium;
            softLighting = true;
            this.SelectedAntialiasing = 4;
        } else {
            DynamicsLights = DynamicLightMode.Auto;
            DecalStay = DecalMode.Low;
            BloodEffectStrength = BloodMode.Light;
            softLighting = true;
            this.SelectedAntialiasing = 1;
        }
    }

    /// <summary>
    /// Stores the three static volumes under their PlayerPrefs keys. LoadAudioOption reads the same
    /// keys.
    /// </summary>
    public virtual void SaveAudioOption() {
        PlayerPrefs.SetFloat("VellatiaAudio_BGMVolume", BGMVolume);
        PlayerPrefs.SetFloat("VellatiaAudio_SEVolume", SEVolume);
        PlayerPrefs.SetFloat("VellatiaAudio_VoiceVolume", VoiceVolume);
    }

    /// <summary>
    /// Missing keys fall back to 0.5 for BGM and SE and 0.8 for voice, not to the fields' starting
    /// value of 1.
    /// </summary>
    public virtual void LoadAudioOption() {
        BGMVolume = PlayerPrefs.GetFloat("VellatiaAudio_BGMVolume", 0.5f);
        SEVolume = PlayerPrefs.GetFloat("VellatiaAudio_SEVolume", 0.5f);
        VoiceVolume = PlayerPrefs.GetFloat("VellatiaAudio_VoiceVolume", 0.8f);
    }

    /// <summary>
    /// Applies the selected resolution, vSync, FPS display and camera effects, and writes each
    /// video setting to PlayerPrefs. LoadVideoOptions reads the same keys back.
    /// </summary>
    public virtual void SaveVideoOptions() {
        // SelectedResolution indexes resList here because Awake built it in step with
        // ResolutionList.
        Screen.SetResolution(this.resList[this.SelectedResolution].width, this.resList[this.SelectedResolution].height, this.FullScreenSelect);
        PlayerPrefs.SetInt("VellatiaScreenmanager Resolution Width", this.resList[this.SelectedResolution].width);
        PlayerPrefs.SetInt("VellatiaScreenmanager Resolution Height", this.resList[this.SelectedResolution].height);
        PlayerPrefs.SetInt("VellatiaQuality_Preset", this.selectedQuality);
        PlayerPrefs.SetInt("VellatiaQuality_DynamicsLights", (int) DynamicsLights);
        PlayerPrefs.SetInt("VellatiaQuality_DecalStay", (int) DecalStay);
        PlayerPrefs.SetInt("VellatiaQuality_BloodEffectStrength", (int) BloodEffectStrength);
        PlayerPrefs.SetInt("VellatiaQuality_AA", this.SelectedAntialiasing);
        PlayerPrefs.SetInt("VellatiaQuality_Vsync", this.SelectedVsync);
        // 0 turns off vSync, 1 waits for every vertical blank and 2 for every second one, matching
        // the Frame Limit labels.
        QualitySettings.vSyncCount = this.SelectedVsync;
        // Booleans are stored as 1 or 0, and the loaders treat any value above 0 as true.
        if (softLighting) {
            PlayerPrefs.SetInt("VellatiaQuality_softLighting", 1);
        } else {
            PlayerPrefs.SetInt("VellatiaQuality_softLighting", 0);
        }
        if (UseDynamics) {
            PlayerPrefs.SetInt("PlayPhysicsMotion", 1);
        } else {
            PlayerPrefs.SetInt("PlayPhysicsMotion", 0);
        }
        if (this.drawFPSbool) {
            PlayerPrefs.SetInt("DrawFPS", 1);
        } else {
            PlayerPrefs.SetInt("DrawFPS", 0);
        }
        if (useProjector) {
            PlayerPrefs.SetInt("useProjector", 1);
        } else {
            PlayerPrefs.SetInt("useProjector", 0);
        }
        (this.GetComponent(typeof(FPS)) as FPS).enabled = this.drawFPSbool;
        if (this.FullScreenSelect) {
            PlayerPrefs.SetInt("VellatiaScreenmanager Is Fullscreen mode", 1);
        } else {
            PlayerPrefs.SetInt("VellatiaScreenmanager Is Fullscreen mode", 0);
        }
        // Bloom on the main camera, when present, is switched to match softLighting. A scene
        // without a main camera or bloom component is skipped.
        BloomAndLensFlares bloomCamera = default(BloomAndLensFlares);
        if (Camera.main) {
            bloomCamera = Camera.main.GetComponent(typeof(BloomAndLensFlares)) as BloomAndLensFlares;
        }
        if (bloomCamera && softLighting != bloomCamera.enabled) {
            bloomCamera.enabled = softLighting;
        }
        // Index 0 ("None") turns the antialiasing component off. Any other index selects the mode
        // of the same name and turns the component on. Index 3, for example, parses "FXAA2".
        var SSAA = Camera.main ? Camera.main.GetComponent(typeof(AntialiasingAsPostEffect)) as AntialiasingAsPostEffect : null;
        if (SSAA) {
            if (this.SelectedAntialiasing > 0) {
                SSAA.mode = (AAMode) Enum.Parse(typeof(AAMode), this.AntialiasingList[this.SelectedAntialiasing]);
                SSAA.enabled = true;
            } else {
                SSAA.enabled = false;
            }
        }
    }

    /// <summary>
    /// Reads every video setting from PlayerPrefs into the fields and statics and pushes them onto
    /// the main camera. applyNow decides whether expensive quality changes and vSync are applied at
    /// once.
    /// </summary>
    public virtual void LoadVideoOptions(bool applyNow) {
        // With no key stored, full screen defaults to on.
        this.FullScreenSelect = PlayerPrefs.GetInt("VellatiaScreenmanager Is Fullscreen mode", 1) > 0;
        this.newres.width = PlayerPrefs.GetInt("VellatiaScreenmanager Resolution Width", Screen.currentResolution.width);
        this.newres.height = PlayerPrefs.GetInt("VellatiaScreenmanager Resolution Height", Screen.currentResolution.height);
        // Looks up the saved size as text, such as "1280x720". A size missing from the list gives
        // -1, which becomes 0, the first listed resolution.
        this.SelectedResolution = Array.IndexOf(this.ResolutionList, this.newres.width + "x" + this.newres.height);
        if (this.SelectedResolution > this.ResolutionList.Length || this.SelectedResolution < 0) {
            this.SelectedResolution = 0;
        }
        // Defaults are preset 2, Auto lights, Low decals, Light blood and antialiasing index 2
        // (NFAA). These differ from what ChangeQuality gives for preset 2.
        this.selectedQuality = PlayerPrefs.GetInt("VellatiaQuality_Preset", 2);
        QualitySettings.SetQualityLevel(this.selectedQuality, applyNow);
        DynamicsLights = (DynamicLightMode) PlayerPrefs.GetInt("VellatiaQuality_DynamicsLights", 2);
        DecalStay = (DecalMode) PlayerPrefs.GetInt("VellatiaQuality_DecalStay", 1);
        BloodEffectStrength = (BloodMode) PlayerPrefs.GetInt("VellatiaQuality_BloodEffectStrength", 1);
        this.SelectedAntialiasing = PlayerPrefs.GetInt("VellatiaQuality_AA", 2);
        // With no key stored, the current vSyncCount is kept as the default.
        this.SelectedVsync = PlayerPrefs.GetInt("VellatiaQuality_Vsync", QualitySettings.vSyncCount);
        softLighting = PlayerPrefs.GetInt("VellatiaQuality_softLighting", 1) > 0;
        UseDynamics = PlayerPrefs.GetInt("PlayPhysicsMotion", 1) > 0;
        this.drawFPSbool = PlayerPrefs.GetInt("DrawFPS", 0) > 0;
        useProjector = PlayerPrefs.GetInt("useProjector", 1) > 0;
        (this.GetComponent(typeof(FPS)) as FPS).enabled = this.drawFPSbool;
        BloomAndLensFlares bloomCamera = default(BloomAndLensFlares);
        AntialiasingAsPostEffect SSAA = default(AntialiasingAsPostEffect);
        // Camera effects are updated only when a main camera exists. When antialiasing is above 0
        // only the mode is set here, and the component's enabled flag is left as it was.
        if (Camera.main) {
            bloomCamera = Camera.main.GetComponent(typeof(BloomAndLensFlares)) as BloomAndLensFlares;
            if (bloomCamera && softLighting != bloomCamera.enabled) {
                bloomCamera.enabled = softLighting;
            }
            SSAA = Camera.main.GetComponent(typeof(AntialiasingAsPostEffect)) as AntialiasingAsPostEffect;
            if (SSAA) {
                if (this.SelectedAntialiasing > 0) {
                    SSAA.mode = (AAMode) Enum.Parse(typeof(AAMode), this.AntialiasingList[this.SelectedAntialiasing]);
                } else {
                    SSAA.enabled = false;
                }
            }
        }
        if (applyNow) {
            QualitySettings.vSyncCount = this.SelectedVsync;
        }
    }

    /// <summary>
    /// Called after a new scene loads. It reapplies soft lighting and antialiasing to that scene's
    /// main camera, using the same rules as LoadVideoOptions.
    /// </summary>
    public virtual void OnLevelWasLoaded(int level) {
        if (Camera.main) {
            BloomAndLensFlares bloomCamera = Camera.main.GetComponent(typeof(BloomAndLensFlares)) as BloomAndLensFlares;
            if (bloomCamera && softLighting != bloomCamera.enabled) {
                bloomCamera.enabled = softLighting;
            }
            var SSAA = Camera.main.GetComponent(typeof(AntialiasingAsPostEffect)) as AntialiasingAsPostEffect;
            if (SSAA) {
                if (this.SelectedAntialiasing > 0) {
                    SSAA.mode = (AAMode) Enum.Parse(typeof(AAMode), this.AntialiasingList[this.SelectedAntialiasing]);
                } else {
                    SSAA.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// A stored value of -1, or no stored value, means no language was chosen yet, so the system
    /// language decides: Japanese maps to Japanese and anything else to English.
    /// </summary>
    public virtual void LoadGameOption() {
        var def = PlayerPrefs.GetInt("SelectedLanguage", -1);
        if (def < 0) {
            if (Application.systemLanguage == SystemLanguage.Japanese) {
                def = (int) Language.Japanese;
            } else {
                def = (int) Language.English;
            }
        }
        // A saved User language falls back to English when no user dictionary is loaded, so
        // selectedLanguage never names a dictionary that is missing.
        if (def == (int) Language.User && !Trang.isLoadedUserDic) def = (int) Language.English;
        Trang.selectedLanguage = (Language) def;
    }

    /// <summary>
    /// Stores the language as its enum number, which LoadGameOption casts back.
    /// </summary>
    public virtual void SaveGameOption() {
        PlayerPrefs.SetInt("SelectedLanguage", (int) Trang.selectedLanguage);
    }
    public virtual void LoadKeyDefault() {
        // Replaces the current bindings through VellatiaInput. They are not saved until Apply
        // calls SaveInputOptions.
        VellatiaInput.LoadDefault();
    }

    /// <summary>
    /// Copies the joystick flag before reloading the bindings, so the page's toggle starts from
    /// VellatiaInput's current flag.
    /// </summary>
    public virtual void LoadInputOptions() {
        this.JoyBool = VellatiaInput.useJoystick;
        VellatiaInput.LoadData();
    }

    /// <summary>
    /// Writes the page's joystick toggle back to VellatiaInput before asking it to save the user
    /// bindings.
    /// </summary>
    public virtual void SaveInputOptions() {
        VellatiaInput.useJoystick = this.JoyBool;
        VellatiaInput.SaveUserData();
    }
}
