/*
 * Draws a Unity immediate-mode title menu whose screens are picked by menuState on each OnGUI
 * pass: the top screen, the story and single-mission submenus, and the profile and update dialogs.
 * Awake resets GameManager's mode, player state and play time, spawns the level loader and
 * deserializes each mission asset. Start builds the trial mission and the five difficulty entries,
 * then launches the update check coroutine. A mission starts by putting the chosen FieldSaveData
 * and its seed on GameManager and running the loader's coroutine.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
public class TitleMenu : MonoBehaviour{
	public GUISkin customSkin;
	public String StoryLevel;
	public String ChallengeLevel;
	public String DebgFieldLevel;
	public String CharaEditLevel;
	public String titleOfGame;
	private bool isWebPlayer;
	private int nowsel = -1;
	private float lastInput;
	/// <summary>
	/// Names of the focusable controls in the order they were drawn this pass; OnGUI resets it to
	/// empty before drawing, and every named control appends to it.
	/// </summary>
	private String[] menulist;
	/// <summary>
	/// Text of the seed field on the challenge screen; an edit is kept only if the result is empty,
	/// "-" or a valid int.
	/// </summary>
	private String seedToEdit = String.Empty;
	public TextAsset[] singleMissions;
	/// <summary>
	/// One entry per asset in singleMissions, in the same order, filled in Awake.
	/// </summary>
	private FieldSaveData[] singleMissionDatas;
	/// <summary>
	/// Mission picked in the single-mission list, possibly trialMission itself; null until a pick
	/// is made and reset to null by that screen's Back button.
	/// </summary>
	private FieldSaveData currentSingleMission;
	private FieldSaveData trialMission;
	/// <summary>
	/// Cast to int and used as the index into contentList, so the entries added in Start must
	/// follow this enum's order.
	/// </summary>
	private Difficultys selectDifficulty = Difficultys.Normal;
	
	public enum States {Top,scenario,scenarioLoad,scenarioNew,Single,SingleNew,SingleLoad,Challenge,ChallengeNew};
	public States menuState = States.Top;
	public GameObject levelLoadObject;
	public LevelLoader levelLoader;
	
	public GUIContent[] contentList = new GUIContent[0];
	
	/// <summary>
	/// Only the sizes matter here; OnGUI recenters all three rects every pass.
	/// </summary>
	private Rect updateWindowRect = new Rect(0,0,280,240);
	private Rect newProfileWindowRect = new Rect(0,0,300,200);
	private Rect selectProfileWindowRect = new Rect(0,0,280,240);
	private bool creatingNewProfile = false;
	private bool selectingProfile = false;
	private bool isUpdateDialogEnable = false;
	/// <summary>
	/// Default text of the new-profile field, restored after a profile is created.
	/// </summary>
	private String newProfName = "Alicia";
	
	private Vector2 singleMissionScroll;
	private Vector2 selecterScroll;

	/// <summary>
	/// Allocates a new array one longer on every call, e.g. [a, b] plus c gives [a, b, c]; the
	/// input array must not be null.
	/// </summary>
	private static T[] AddItem<T>(T[] array, T item){
		T[] result = new T[array.Length + 1];
		array.CopyTo(result, 0);
		result[array.Length] = item;
		return result;
	}

	public void Awake(){
		isWebPlayer = Application.isWebPlayer;
		lastInput = Time.realtimeSinceStartup;
		GameManager.gameMode = GameState.Null;
		GameManager.PlayerState = PlayerStates.NoData;
		
		GameManager.PlayTime = 0;
		GameManager.PlayTimeTemp = 0;
		
		// The instantiated prefab must carry a LevelLoader component, because every level change
		// in this menu goes through this reference.
		levelLoader = ((GameObject)Instantiate(levelLoadObject, Vector3.zero, Quaternion.identity)).GetComponent<LevelLoader>();
		
		singleMissionDatas = new FieldSaveData[0];
		foreach(TextAsset missionFile in singleMissions){
			// Each mission asset is deserialized and wrapped, so a bad asset stops Awake at this
			// point.
			singleMissionDatas = AddItem(singleMissionDatas, new FieldSaveData(MissionLoader(missionFile)));
		}
	}

	/// <summary>
	/// Deserializes the asset's bytes with BinaryFormatter; the "as" cast yields null when the
	/// stored object is not a FieldData, and malformed bytes make Deserialize throw.
	/// </summary>
	public FieldData MissionLoader(TextAsset target){
		var formatter = new BinaryFormatter();
		var mStream = new MemoryStream(target.bytes);
		
		return formatter.Deserialize(mStream) as FieldData;
	}
	
	public void Start(){
		selectDifficulty = Difficultys.Normal;

		// The trial entry targets ChallengeLevel, and its seed is set only when the challenge
		// screen's Start is pressed.
		trialMission = new FieldSaveData(ChallengeLevel,Trang.Localize("TrialMode"),Trang.Localize("TrialModeTip"));

		// Easy through Hell are added in this order so that index (int)selectDifficulty picks the
		// matching label and tooltip.
		contentList = AddItem(contentList, new GUIContent(Trang.LocalizeList("Difficultys","Easy"),Trang.LocalizeList("DifficultysTip","Easy")));
		contentList = AddItem(contentList, new GUIContent(Trang.LocalizeList("Difficultys","Normal"),Trang.LocalizeList("DifficultysTip","Normal")));
		contentList = AddItem(contentList, new GUIContent(Trang.LocalizeList("Difficultys","Hard"),Trang.LocalizeList("DifficultysTip","Hard")));
		contentList = AddItem(contentList, new GUIContent(Trang.LocalizeList("Difficultys","Real"),Trang.LocalizeList("DifficultysTip","Real")));
		contentList = AddItem(contentList, new GUIContent(Trang.LocalizeList("Difficultys","Hell"),Trang.LocalizeList("DifficultysTip","Hell")));
		
		StartCoroutine( UpdateChecker.CheckUpdate() );
	}
	
	/// <summary>
	/// Window callback for the update dialog; it turns controls back on whatever GUI.enabled the
	/// caller left.
	/// </summary>
	public void UpdaterWindow(int windowID){
		GUI.enabled = true;
		
		// Only the Checking and FoundUpdate states get a label; any other non-None state shows
		// just the two buttons.
		if(UpdateChecker.updaterState == UpdaterState.Checking){
			GUILayout.Label(Trang.Localize("CheckingUpdate"));
		}else if(UpdateChecker.updaterState == UpdaterState.FoundUpdate){
			GUILayout.Label(Trang.Localize("HasUpdate"));
		}
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();

		GUI.SetNextControlName("UpdateCancel");
		menulist = AddItem(menulist, "UpdateCancel");
		if(GUILayout.Button(Trang.Localize("Cancel"))){
			// OnGUI recomputes this flag from updaterState on every pass, so the dialog closes
			// only once UpdateChecker leaves the None-excluded states.
			isUpdateDialogEnable = false;
			UpdateChecker.IgnoreUpdate();
		}
		
		GUI.enabled = true;
		GUI.SetNextControlName("UpdateOK");
		menulist = AddItem(menulist, "UpdateOK");
		if(GUILayout.Button(Trang.Localize("OK"))){
			UpdateChecker.OpenDownloadPage();
			isUpdateDialogEnable = false;
		}
		
		GUILayout.EndHorizontal();
	}
	
	public void NewProfileWindow(int windowID){
		GUI.enabled = !isUpdateDialogEnable;
		// The field accepts at most 10 characters.
		newProfName = GUILayout.TextField(newProfName,10);
		
		// Removes each character that Path reports as invalid in file names, so "Al/ice" becomes
		// "Alice".
		foreach(char invalidChar in Path.GetInvalidFileNameChars()){
			newProfName = newProfName.Replace(invalidChar.ToString(),String.Empty);
		}
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		GUI.SetNextControlName("NewProfCancel");
		menulist = AddItem(menulist, "NewProfCancel");
		if(GUILayout.Button(Trang.Localize("Cancel"))){
			creatingNewProfile = false;
		}
		
		// OK stays disabled while the name is empty, which covers a name made entirely of stripped
		// characters.
		GUI.enabled = newProfName != String.Empty && !isUpdateDialogEnable;
		if(GUILayout.Button(Trang.Localize("OK"))){
			// Any loaded profile is saved before the new one is created.
			if(GameManager.profileData != null)	GameManager.SaveCurrentProfile();
			// If creation fails, the dialog stays open and keeps the typed name.
			if(GameManager.CreateNewProfile(newProfName)){
				creatingNewProfile = false;
				newProfName = "Alicia";
			}
		}
		
		GUILayout.EndHorizontal();
	}
	
	public void ProfileSelector(int windowID){
		GUI.enabled = !creatingNewProfile && !isUpdateDialogEnable;
		GUILayout.BeginHorizontal();
		
		selecterScroll = GUILayout.BeginScrollView(selecterScroll);
		
		// The active profile is drawn in lime rich text; its button result is ignored and it gets
		// no control name.
		foreach(String prof in GameManager.availableProfiles)if(prof == GameManager.currentProfile){
			GUILayout.Button("<color=lime>" + prof + "</color>");
		}else{
			GUI.SetNextControlName("Prof" + prof);
			menulist = AddItem(menulist, "Prof" + prof);
			if(GUILayout.Button(prof)){
				GameManager.LoadProfile(prof);
			}
		}
		
		// New Profile is also disabled when GameManager is in single-profile mode.
		GUI.enabled = !creatingNewProfile && !GameManager.ShouldUseSingleProfileMode() && !isUpdateDialogEnable;
		GUI.SetNextControlName("NewProfile");
		menulist = AddItem(menulist, "NewProfile");
		if(GUILayout.Button(new GUIContent(Trang.Localize("NewProfile"),Trang.Localize("NewProfileTip")))){
			creatingNewProfile = true;
		}
		GUI.enabled = !creatingNewProfile && !isUpdateDialogEnable;
		
		GUILayout.EndScrollView();
		
		GUILayout.BeginVertical();
		
		if(GUILayout.Button(new GUIContent(Trang.Localize("Edit"),Trang.Localize("CharaEditTip")))){
			levelLoader.LoadToNextLevel(CharaEditLevel);
		}
		
		GUILayout.FlexibleSpace();
		
		GUILayout.EndVertical();
		
		GUILayout.EndHorizontal();
		
		GUI.enabled = !creatingNewProfile && !isUpdateDialogEnable;
		GUI.SetNextControlName("ProfBackButton");
		menulist = AddItem(menulist, "ProfBackButton");
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		
		// Back remains disabled until GameManager reports a profile, so the selector cannot be
		// closed before one exists.
		GUI.enabled = !creatingNewProfile && GameManager.HasProfile() && !isUpdateDialogEnable;
		if(GUILayout.Button(new GUIContent(Trang.Localize("Back"),Trang.Localize("BackToTitleTip")))){
			menuState = States.Top;
			creatingNewProfile = false;
			selectingProfile = false;
		}
		
		GUILayout.EndHorizontal();
	}
	
	public void OnGUI(){
		// Checked on every pass, so while no profile is set both dialogs are forced open again
		// even after Cancel.
		if(GameManager.currentProfile == String.Empty){
			selectingProfile = true;
			creatingNewProfile = true;
		}
		
		isUpdateDialogEnable = UpdateChecker.updaterState != UpdaterState.None;
		
		GUI.skin = customSkin;
		// Full-screen rect; the VersionLabel style decides where the text actually sits.
		GUI.Label(new Rect(0,0,Screen.width,Screen.height),Trang.Localize("Version") + " : " + UpdateChecker.version,"VersionLabel");
		
		// The rects returned by GUILayout.Window are discarded, so the windows are recentered each
		// pass and follow resolution changes.
		newProfileWindowRect.center = new Vector2(Screen.width/2,Screen.height/2);
		selectProfileWindowRect.center = new Vector2(Screen.width/2,Screen.height/2);
		updateWindowRect.center = new Vector2(Screen.width/2,Screen.height/2);
		
		// Nothing in the menu is drawn while the option screen is open or a level is loading.
		if(!OptionManager.showOption && !LevelLoader.loadingNextLevel){
			menulist = new String[0];
			
			// A named, 1x1 button placed off the visible screen, registered before any real
			// control.
			GUI.SetNextControlName("null");
			GUI.Button(new Rect(-20,-20,1,1),String.Empty);
		
			// A pending update dialog replaces both profile windows for as long as it is shown.
			if(isUpdateDialogEnable){
				GUILayout.Window(2, updateWindowRect, UpdaterWindow,Trang.Localize("UpdateChecker"));
			}else{
				if(selectingProfile)	GUILayout.Window(0, selectProfileWindowRect, ProfileSelector, Trang.Localize("Profile"));
				
				if(creatingNewProfile){
					GUI.enabled = true;
					GUILayout.Window(1, newProfileWindowRect, NewProfileWindow,Trang.Localize("CreateNewProfile"));
					// The new-profile window is given focus and raised above the profile selector.
					GUI.FocusWindow(1);
					GUI.BringWindowToFront(1);
				}
			}
			
			// The menu beneath is disabled while either the profile selector or the update dialog
			// is open.
			GUI.enabled = !selectingProfile && !isUpdateDialogEnable;
			if(menuState == States.Top){

				GUILayout.BeginArea(new Rect(20,20,Screen.width-40,Screen.height-40));
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				if(GUILayout.Button(Trang.Localize("Profile") + ":" + GameManager.currentProfile)){
					selectingProfile = true;
				}
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
				
				GUI.Label(new Rect(Screen.width*1/3,Screen.height*1/12,Screen.width*1/3,Screen.height*1/3),titleOfGame,"title");

				// On a 1920x1080 screen this integer arithmetic gives an area at x 720, y 720, 480
				// wide and 270 high.
				GUILayout.BeginArea(new Rect(Screen.width*3/8,Screen.height-Screen.height/3,Screen.width/4,Screen.height/4));
				GUI.SetNextControlName("StoryMode");
				menulist = AddItem(menulist, "StoryMode");
				if(GUILayout.Button(new GUIContent(Trang.Localize("StoryMode"),Trang.Localize("StoryModeTip")))){
					menuState = States.scenario;
				}
				GUI.SetNextControlName("SingleMission");
				menulist = AddItem(menulist, "SingleMission");
				if(GUILayout.Button(new GUIContent(Trang.Localize("SingleMission"),Trang.Localize("SingleMissionTip")))){
					menuState = States.Single;
				}
				
				// Option remains usable while the update dialog is shown; only the profile
				// selector disables it.
				GUI.enabled = !selectingProfile;
				GUI.SetNextControlName("OptionButton");
				menulist = AddItem(menulist, "OptionButton");
				if(GUILayout.Button(new GUIContent(Trang.Localize("Option"),Trang.Localize("OptionTip")))){
					OptionManager.ShowNow();
				}
				
				GUILayout.FlexibleSpace();
				
				// Quit is not drawn at all in the web player.
				if(!isWebPlayer){
					GUI.SetNextControlName("QuitButton");
					menulist = AddItem(menulist, "QuitButton");
					if (GUILayout.Button(new GUIContent(Trang.Localize("QuitGame"),Trang.Localize("QuitGameTip")))) {
						Application.Quit();
					}
				}
				
				GUILayout.EndArea();
				
			}else if(menuState == States.scenario){
			
				GUILayout.BeginArea(new Rect(Screen.width*3/8,Screen.height-Screen.height/3,Screen.width/4,Screen.height/4));
			
				GUI.SetNextControlName("NewGame");
				menulist = AddItem(menulist, "NewGame");
				GUI.enabled = false;
				if(GUILayout.Button(new GUIContent(Trang.Localize("NewGame"),Trang.Localize("NewGameTip")))){
					menuState = States.scenarioNew;
				}
				
				GUI.SetNextControlName("Continue");
				menulist = AddItem(menulist, "Continue");
				GUI.enabled = false;
				if(GUILayout.Button(new GUIContent(Trang.Localize("Continue"),Trang.Localize("ContinueTip")))){
				}

				GUI.SetNextControlName("FreePlay");
				menulist = AddItem(menulist, "FreePlay");
				GUI.enabled = false;
				if(GUILayout.Button(new GUIContent(Trang.Localize("FreePlay"),Trang.Localize("FreePlayTip")))){
				}
				
				GUILayout.FlexibleSpace();
				
				GUI.enabled = true;
				
				GUI.SetNextControlName("BackButton");
				menulist = AddItem(menulist, "BackButton");
				if(GUILayout.Button(new GUIContent(Trang.Localize("Back"),Trang.Localize("BackToTitleTip")))){
					menuState = States.Top;
				}
				
				GUILayout.EndArea();

			}else if(menuState == States.scenarioNew){

				// This screen uses fixed rects instead of a layout area; on a 1080-high screen the
				// label sits at y 666 and the selector at y 720.
				GUI.Label(new Rect(Screen.width*3/8,Screen.height/1.5f-Screen.height/20,Screen.width/4,Screen.height/20),
				Trang.Localize("Difficulty"));
				GUI.SetNextControlName("DifficultySelector");
				menulist = AddItem(menulist, "DifficultySelector");
				selectDifficulty = (Difficultys)VellatiaGUI.Selecter(new Rect(Screen.width*3/8,Screen.height/1.5f,Screen.width/4,Screen.height/20),contentList ,(int)selectDifficulty);

				GUI.SetNextControlName("CharacterEditButton");
				menulist = AddItem(menulist, "CharacterEditButton");
				if(GUI.Button(new Rect(Screen.width*3/8,Screen.height/1.3f+Screen.height/20,Screen.width/4,Screen.height/20),
				new GUIContent(Trang.Localize("Start"),Trang.Localize("StartTip")))){
					// The mode is set before the loader coroutine starts.
					GameManager.gameMode = GameState.Story;
					StartCoroutine( levelLoader.LoadToNextLevel(StoryLevel,false) );
				}
				
				GUI.enabled = true;
				
				GUI.SetNextControlName("BackButton");
				menulist = AddItem(menulist, "BackButton");
				if(GUI.Button(new Rect(Screen.width*3/8,Screen.height/1.3f+Screen.height/10 ,Screen.width/4,Screen.height/20),
				new GUIContent(Trang.Localize("Back"),Trang.Localize("BackToTitleTip")))){
					menuState = States.Top;
				}
				
			}else if(menuState == States.Single){

				GUILayout.BeginArea(new Rect(Screen.width/10,Screen.height/25,Screen.width*0.8f,Screen.height*0.7f));
				GUILayout.BeginHorizontal();
				singleMissionScroll = GUILayout.BeginScrollView(singleMissionScroll,GUILayout.Width(Screen.width/3));
				GUI.enabled = true;
				// The trial entry always comes first, followed by the loaded missions in asset
				// order.
				foreach(FieldSaveData singleMission in new FieldSaveData[]{trialMission}.Concat(singleMissionDatas)){
					if(GUILayout.Button(singleMission.missionTitle)){
						currentSingleMission = singleMission;
					}
				}
				GUILayout.EndScrollView();
				if(currentSingleMission!=null){
					GUILayout.Label(currentSingleMission.missionDiscript,"box");
				}else{
					GUILayout.Label(String.Empty,"box");
				}
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
				
				GUILayout.FlexibleSpace();
				
				GUILayout.BeginArea(new Rect(Screen.width*3/8,Screen.height*0.75f,Screen.width/4,Screen.height*0.15f));
				GUI.enabled = currentSingleMission!=null;
				GUI.SetNextControlName("StartButton");
				menulist = AddItem(menulist, "StartButton");
				if(GUILayout.Button(new GUIContent(Trang.Localize("Start"),Trang.Localize("StartTip")))){
					// Reference comparison: only the trialMission instance leads to the challenge
					// screen.
					if(currentSingleMission == trialMission){
						menuState = States.ChallengeNew;
					}else{
						menuState = States.SingleNew;
					}
				}
				if(currentSingleMission != null){
					// Load needs existing save data under the mission's title and is blocked in
					// single-profile mode.
					GUI.enabled = GameManager.HasSaveData(currentSingleMission.missionTitle) && !GameManager.ShouldUseSingleProfileMode();
				}else{
					GUI.enabled = false;
				}
				GUI.SetNextControlName("LoadButton");
				menulist = AddItem(menulist, "LoadButton");
				if(GUILayout.Button(new GUIContent(Trang.Localize("Load"),Trang.Localize("LoadGameTip")))){
					menuState = States.SingleLoad;
					// Refreshes GameManager.saveDatas, which the SingleLoad screen lists.
					GameManager.UpdateSaveDataList(currentSingleMission.missionTitle);
				}
				
				GUILayout.FlexibleSpace();
				GUI.enabled = true;

				GUI.SetNextControlName("BackButton");
				menulist = AddItem(menulist, "BackButton");
				if(GUILayout.Button(new GUIContent(Trang.Localize("Back"),Trang.Localize("BackToTitleTip")))){
					menuState = States.Top;
					currentSingleMission = null;
				}
				
				GUILayout.EndArea();
				
			}else if(menuState == States.SingleNew){

				GUILayout.BeginArea(new Rect(Screen.width*3/8,Screen.height-Screen.height/3,Screen.width/4,Screen.height/4));
			
				GUILayout.FlexibleSpace();

				GUILayout.Label(Trang.Localize("Difficulty"));
				GUI.SetNextControlName("DifficultySelector");
				menulist = AddItem(menulist, "DifficultySelector");
				selectDifficulty = (Difficultys)VellatiaGUILayout.Selecter(contentList ,(int)selectDifficulty);

				GUILayout.FlexibleSpace();
				
				GUI.SetNextControlName("CharacterEditButton");
				menulist = AddItem(menulist, "CharacterEditButton");
				if(GUILayout.Button(new GUIContent(Trang.Localize("Start"),Trang.Localize("StartTip")))){
					// The state returns to Top first, so the menu is back at its top screen if it
					// is drawn again.
					menuState = States.Top;
					// Difficulty is written onto the shared list entry, and GameManager then holds
					// that same instance.
					currentSingleMission.difficulty = selectDifficulty;
					GameManager.currentSingleMission = currentSingleMission;
					GameManager.MapSeed = GameManager.currentSingleMission.mapSeed;
					StartCoroutine( levelLoader.LoadToNextLevel(GameManager.currentSingleMission.targetLevel,false) );
				}
				
				GUI.enabled = true;
				
				GUI.SetNextControlName("BackButton");
				menulist = AddItem(menulist, "BackButton");
				if(GUILayout.Button(new GUIContent(Trang.Localize("Back"),Trang.Localize("BackToTitleTip")))){
					menuState = States.Single;
				}
				
				GUILayout.EndArea();
				
			}else if(menuState == States.SingleLoad){

				GUILayout.BeginArea(new Rect(Screen.width*1/4,Screen.height/10,Screen.width/2,Screen.height*0.8f));
				GUI.enabled = !GameManager.ShouldUseSingleProfileMode();
				foreach(FieldSaveData saveData in GameManager.saveDatas){
					if(GUILayout.Button(saveData.GetDataLabel(),GUILayout.Height(Screen.height/14))){
						// GameManager receives a new FieldSaveData built from the chosen save
						// entry, and its seed becomes MapSeed.
						GameManager.currentSingleMission = new FieldSaveData(saveData);
						GameManager.MapSeed = GameManager.currentSingleMission.mapSeed;
						StartCoroutine( levelLoader.LoadToNextLevel(GameManager.currentSingleMission.targetLevel,false) );
					}
				}
				GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();

				GUI.SetNextControlName("BackButton");
				menulist = AddItem(menulist, "BackButton");
				GUI.enabled = true;
				
				if(GUILayout.Button("Back",GUILayout.Width(Screen.width/4))){
					menuState = States.Single;
				}
				
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				
				GUILayout.EndArea();
			}else if(menuState == States.ChallengeNew){

				GUILayout.BeginArea(new Rect(Screen.width*3/8,Screen.height-Screen.height/3,Screen.width/4,Screen.height/4));
			
				GUILayout.Label(Trang.Localize("MapSeed"));
				GUI.SetNextControlName("SeedInput");
				menulist = AddItem(menulist, "SeedInput");
				// Invalid edits are undone, e.g. typing "a" after "12" restores "12", and
				// "99999999999" is rejected because it overflows int; a lone "-" is kept as the
				// start of a negative number.
				var seedBeforeEdit = seedToEdit;
				seedToEdit = GUILayout.TextField(seedToEdit,25);
				var seedInt = 0;
				if(seedToEdit != String.Empty && seedToEdit != "-" && !int.TryParse(seedToEdit,out seedInt)){
					seedToEdit = seedBeforeEdit;
				}

				GUILayout.Label(Trang.Localize("Difficulty"));
				GUI.SetNextControlName("DifficultySelector");
				menulist = AddItem(menulist, "DifficultySelector");
				selectDifficulty = (Difficultys)VellatiaGUILayout.Selecter(contentList ,(int)selectDifficulty);
				
				GUI.enabled = false;
				
				GUILayout.FlexibleSpace();
				
				GUI.SetNextControlName("CharacterEditButton");
				menulist = AddItem(menulist, "CharacterEditButton");
				if(GUILayout.Button(new GUIContent(Trang.Localize("Start"),Trang.Localize("StartTip")))){
					// An empty or "-" field fails the parse and falls through to a random seed.
					if(int.TryParse(seedToEdit,out seedInt)){
						trialMission.mapSeed = int.Parse(seedToEdit);
					}else{
						// Range's integer maximum is exclusive, so the random seed lies in
						// -2147483647 through 2147483646.
						trialMission.mapSeed = UnityEngine.Random.Range(-2147483647,Int32.MaxValue);
					}
					Debug.Log("new seed is " + trialMission.mapSeed);
					menuState = States.Top;
					// This screen is reached only with trialMission selected, so this writes the
					// seed and difficulty onto the trial entry.
					currentSingleMission.difficulty = selectDifficulty;
					GameManager.currentSingleMission = currentSingleMission;
					GameManager.MapSeed = GameManager.currentSingleMission.mapSeed;
					StartCoroutine( levelLoader.LoadToNextLevel(GameManager.currentSingleMission.targetLevel,false) );
				}
				
				GUI.enabled = true;
				
				GUI.SetNextControlName("BackButton");
				menulist = AddItem(menulist, "BackButton");
				if(GUILayout.Button(new GUIContent(Trang.Localize("Back"),Trang.Localize("BackToTitleTip")))){
					menuState = States.Top;
				}
				
				GUILayout.EndArea();
				
			}
			
			// Shows the tooltip of the control currently under the pointer, drawn in a fixed strip
			// near the bottom of the screen.
			GUI.Label(new Rect(Screen.width*3/8,Screen.height/1.08f,Screen.width/4,Screen.height/20),GUI.tooltip,"tooltip");
		}
	}
}
