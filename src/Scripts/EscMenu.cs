/*
 * Draws the in-game pause menu and owns the global paused state. Update toggles pause on the
 * "Pause" input, and OnGUI draws the menu only while gamePause is set and neither the option
 * screen nor the save-point list is open. The static pauseStart and pauseEnd set the flag, freeze
 * or restore Time.timeScale, release or re-take the mouse lock, and stop or resume fading on every
 * SkinnedCloth in the scene. Awake and OnDestroy both call pauseEnd, so loading or leaving a level
 * does not leave time frozen.
 */
using UnityEngine;
using System.Linq;

public class EscMenu : MonoBehaviour {
	
	/// <summary>
	/// Because it is static, every EscMenu and every other script share this one pause state.
	/// </summary>
	[System.NonSerialized]
	public static bool gamePause = false;
	
	private string[] menulist;
	
	private bool isWebPlayer;
	
	/// <summary>
	/// Set in Awake so that Restart reloads the level this menu was created in.
	/// </summary>
	private string nowLevel;
	
	public GUISkin customSkin;
	
	public void Awake(){
		isWebPlayer = (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer);
		pauseEnd();
		nowLevel = Application.loadedLevelName;
		
	}
	
	public void OnDestroy(){
		pauseEnd();
		MouseLock.DisableLock();
	}
	
	public void OnApplicationPause(){
		// In development builds, losing application focus does not pause the game.
		if(Debug.isDebugBuild) return;
		pauseStart();
	}
	
	public void Update(){
		if(VellatiaInput.GetKeyDown("Pause") && !OptionManager.showOption)
			pauseToggle();
	}
	
	public void OnGUI () {
		GUI.skin = customSkin;
		GUI.depth = 4;
		if(gamePause && !OptionManager.showOption && !SavePoint.showList){
			// light background
			GUI.Box (new Rect(-100, -100, Screen.width + 100, Screen.height + 100), "", "Layer");
			// Rebuilt each frame from empty, listing the named menu controls in the order they are
			// drawn.
			menulist = new string[0];
			GUI.SetNextControlName("null");
			GUI.Button (new Rect(-20, -20, 1, 1), "");
			
			// Back To Game button
			GUI.enabled = true;
			GUI.SetNextControlName("BackGame");
			menulist = menulist.Concat(new string[] { "BackGame" }).ToArray();
			// Each button is Screen.height/14 tall, with its top at -3, -1, +1 or +3
			// twenty-eighths of the height from the centre, so the buttons stack without gaps. At
			// a height of 560, each button is 40 tall and they start at 220, 260, 300 and 340.
			if (GUI.Button (new Rect(Screen.width * 1/3,Screen.height/2 - 3 * Screen.height/28, Screen.width/3, Screen.height/14), new GUIContent(Trang.Localize("BackToGame"), Trang.Localize("BackToGameTip"))))	pauseEnd();

			// Restart
			GUI.enabled = true;
			GUI.SetNextControlName("Restart");
			menulist = menulist.Concat(new string[] { "Restart" }).ToArray();
			if (GUI.Button (new Rect(Screen.width * 1/3,Screen.height/2 - Screen.height/28, Screen.width/3, Screen.height/14), new GUIContent(Trang.Localize("Restart"), Trang.Localize("RestartTip"))) ) Application.LoadLevel(nowLevel);

			// Option Button
			GUI.enabled = true;
			GUI.SetNextControlName("OptionButton");
			menulist = menulist.Concat(new string[] { "OptionButton" }).ToArray();
			if (GUI.Button (new Rect(Screen.width * 1/3, Screen.height/2 + Screen.height/28, Screen.width/3, Screen.height/14), new GUIContent(Trang.Localize("Option"), Trang.Localize("OptionTip"))) )
				OptionManager.ShowNow();
			
			// EXIT
			GUI.enabled = true;
			GUI.SetNextControlName("ReturnToTitle");
			menulist = menulist.Concat(new string[] { "ReturnToTitle" }).ToArray();
			if (GUI.Button (new Rect(Screen.width * 1/3, Screen.height/2 + 3 * Screen.height/28, Screen.width/3, Screen.height/14), new GUIContent(Trang.Localize("BackToTitle"), Trang.Localize("BackToTitleTip"))) )
				Application.LoadLevel("title");
				
			if(!isWebPlayer){
				GUI.enabled = true;
				GUI.SetNextControlName("QuitButton");
				menulist = menulist.Concat(new string[] { "QuitButton" }).ToArray();
				// The top sits at centre + 3/14 of the height (400 at 560), half a button below
				// the title button.
				if (GUI.Button (new Rect(Screen.width * 1/3, Screen.height/2 + 3 * Screen.height/14, Screen.width/3, Screen.height/14), new GUIContent(Trang.Localize("QuitGame"), Trang.Localize("QuitGameTip")))) Application.Quit();
			}
			
			// Shows the second text of the hovered button's GUIContent.
			GUI.Label(new Rect(Screen.width * 3/8, Screen.height/1.08f, Screen.width/4, Screen.height/20), GUI.tooltip, "tooltip");
			
		}
	}
	
	public void pauseToggle(){
		if(gamePause)
			pauseEnd();
		else
			pauseStart();
	}
	
	public static void pauseStart(){
		gamePause = true;
		Time.timeScale = 0;
		MouseLock.DisableLock();
		SkinnedCloth[] skinScarfs = (SkinnedCloth[])FindObjectsOfType(typeof(SkinnedCloth));
		for(int i = 0; i < skinScarfs.Length; i++)
			skinScarfs[i].SetEnabledFading(false, 0);
	}
	
	public static void pauseEnd(){
		gamePause = false;
		Time.timeScale = 1;
		MouseLock.StartLock();
		SkinnedCloth[] skinScarfs = (SkinnedCloth[])FindObjectsOfType(typeof(SkinnedCloth));
		for(int i = 0; i < skinScarfs.Length; i++)
			if(skinScarfs[i].renderer.enabled)
				skinScarfs[i].SetEnabledFading(true, 0);
	}
}
