/*
 * Serializable records describe a mission. FieldData holds the level name, title, description and
 * arrays of objects, squads and soldiers, and FieldSaveData adds the fields a save slot needs. A
 * save can be built from scratch, from another save or from bare FieldData, and GetDataLabel turns
 * it into two lines of display text.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;

[System.Serializable]
public class FieldData{
	public string targetLevel;
	public string missionTitle;
	public string missionDiscript;
	public InfieldObject[] Objects;
	public AISquad[] Squads;
	public Soldier[] Soldiers;
	public bool initialized;
	
	public FieldData(){}

	public FieldData(string level,string title,string description){
		targetLevel = level;
		missionTitle = title;
		missionDiscript = description;
	}
}

[System.Serializable]
public class FieldSaveData : FieldData{

	public TimeSpan playTime;

	/// <summary>
	/// Excluded from serialization, so after loading this and fileName are null until set again.
	/// </summary>
	[NonSerialized]
	public string filePath;

	[NonSerialized]
	public string fileName;

	/// <summary>
	/// Marked optional so data written without this field still deserializes; it then reads as 0,
	/// as difficulty then reads as the enum's zero value.
	/// </summary>
	[OptionalField]
	public int mapSeed;

	[OptionalField]
	public Difficultys difficulty;

	public FieldSaveData(string level,string title,string description){
		targetLevel = level;
		missionTitle = title;
		missionDiscript = description;
	}

	/// <summary>
	/// Copies every field, but the three arrays are shared by reference, so a change to an element
	/// through either object shows in both.
	/// </summary>
	public FieldSaveData(FieldSaveData t){
		this.targetLevel = t.targetLevel;
		this.missionTitle = t.missionTitle;
		this.missionDiscript = t.missionDiscript;
		this.mapSeed = t.mapSeed;
		this.filePath = t.filePath;
		this.fileName = t.fileName;
		this.playTime = t.playTime;
		this.initialized = t.initialized;
		this.difficulty = t.difficulty;
		this.Objects = t.Objects;
		this.Squads = t.Squads;
		this.Soldiers = t.Soldiers;
	}

	/// <summary>
	/// mapSeed, difficulty and playTime are not copied and keep their defaults (0, the enum's zero
	/// value, TimeSpan.Zero).
	/// </summary>
	public FieldSaveData(FieldData t){
		this.targetLevel = t.targetLevel;
		this.missionTitle = t.missionTitle;
		this.missionDiscript = t.missionDiscript;
		this.initialized = t.initialized;
		this.Objects = t.Objects;
		this.Squads = t.Squads;
		this.Soldiers = t.Soldiers;
	}

	/// <summary>
	/// Hours come from TotalHours, so whole days roll into them; minutes and seconds are not
	/// padded, so 26 h 5 min 9 s gives "26:5:9" on the second line.
	/// </summary>
	public virtual string GetDataLabel(){
		return missionTitle + ":" 
			+ Trang.LocalizeList("Difficultys", difficulty.ToString())
				+ "\n" 
					+ Mathf.FloorToInt((float)playTime.TotalHours)
						+ ":" + playTime.Minutes
							+ ":" + playTime.Seconds;
	}

}
