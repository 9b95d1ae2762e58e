/*
 * A serializable record, on top of FPSSaveData, holding the vital signs, the condition flags with
 * their timers, and the whole body's part data.
 */
using UnityEngine;

/**
 * AliceHealthManagerのセーブデータ
 */
[System.Serializable]
public class AliceHealthSaveData : FPSSaveData
{
	public bool isDead;
	public float Stamina;
	public float bloodAmount;
	public float breathSpeed;
	public float bloodQuality;
	public float bloodO2Rate;
	public float o2Quality;
	public float heartBeat;
	public bool hemorrhagicShock;
	public bool concussion;
	public float concussionRecoverTime;
	public bool lowO2;
	public bool noO2;
	public float noO2Time;
	public bool heartBeatStop;
	public float heavyBleedTime;
	public float hemorrhagicShockTime;
	public float currentVisible;
	public EntireHealthSaveData entireHealthSaveData;
}
