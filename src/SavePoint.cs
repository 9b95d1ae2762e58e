/*
 * Offers a save menu while the player stands inside this trigger. Entering enables the component,
 * and the Action input opens a paused list of existing saves plus a new-data entry. Picking an
 * entry packs field state and mission details into a FieldSaveData and writes it through
 * GameManager. The static showList flag and the EscMenu pause calls are kept paired by
 * showSaveList and destroySaveList.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class SavePoint : MonoBehaviour
{
	public GUISkin customSkin;
	[NonSerialized] public static bool showList;
	public string[] menulist;
	private GameObject PlayerObject;
	public FieldManager fieldManager;
	
	
	public virtual void Awake()
	{
		PlayerObject = GameObject.FindWithTag("Player");
		// Loads the save list for the current mission so the menu has entries before it first
		// opens.
		GameManager.UpdateSaveDataList(GameManager.currentSingleMission.missionTitle);
	}
	
	public virtual void Start()
	{
		
	}
	
	public virtual void ActionNow()
	{
		if (VellatiaInput.GetKeyDown("Action")){
			showSaveList();
		}
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		// The root is checked so a collider on any child of the player also counts.
		if (other.transform.root.gameObject.CompareTag("Player")){
			enabled = true;
		}
	}
	
	public virtual void OnTriggerExit(Collider other)
	{
		if (other.transform.root.gameObject.CompareTag("Player")){
			enabled = false;
		}
	}
	
	public virtual void OnGUI()
	{
		// Outside pause the component turns itself off, and OnDisable then closes any open list.
		if (EscMenu.gamePause == false){
			enabled = false;
		}else{
			GUI.skin = customSkin;
			if (showList == true){
				menulist = new string[0];
				GUILayout.BeginArea(new Rect(Screen.width * 1 / 4, Screen.height / 10, Screen.width / 2, Screen.height * 0.8f));
				// Save buttons are greyed out in single-profile mode; Back is re-enabled further
				// down so the menu can still be left.
				GUI.enabled = (GameManager.ShouldUseSingleProfileMode() == false);
				foreach(FieldSaveData saveData in GameManager.saveDatas)
				{
					if (GUILayout.Button(saveData.GetDataLabel(), GUILayout.Height(Screen.height / 14))){
						Save(saveData.fileName);
					}
				}
				if (GUILayout.Button("New Data", GUILayout.Height(Screen.height / 14))){
					Save(GameManager.newSaveDataName);
				}
				GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUI.SetNextControlName("BackButton");
				menulist = menulist.Concat(new string[]{"BackButton"}).ToArray();
				GUI.enabled = true;
				if (GUILayout.Button("Back", GUILayout.Width(Screen.width / 4))){
					destroySaveList();
				}
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
			}
		}
	}
	
	public virtual void Save(string fileName)
	{
		FieldSaveData saveData = new FieldSaveData(fieldManager.SaveAll());
		saveData.playTime = ActionManager.GetPlayTime();
		saveData.mapSeed = GameManager.currentSingleMission.mapSeed;
		saveData.targetLevel = GameManager.currentSingleMission.targetLevel;
		saveData.missionTitle = GameManager.currentSingleMission.missionTitle;
		saveData.difficulty = GameManager.currentSingleMission.difficulty;
		GameManager.SaveMissionData(saveData, fileName);
		// Refreshes the list so the entry just written shows its new label.
		GameManager.UpdateSaveDataList(GameManager.currentSingleMission.missionTitle);
	}
	
	public virtual void OnDisable()
	{
		destroySaveList();
	}
	
	public virtual void showSaveList()
	{
		// The guard keeps pauseStart from running twice while the list is already open.
		if (!showList){
			showList = true;
			enabled = true;
			EscMenu.pauseStart();
		}
	}
	
	public virtual void destroySaveList()
	{
		// Only an open list is closed, so Back followed by OnDisable calls pauseEnd once.
		if (showList){
			showList = false;
			enabled = true;
			EscMenu.pauseEnd();
		}
	}
}
