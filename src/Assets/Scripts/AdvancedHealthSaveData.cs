/*
 * Serializable health state: the death flag, blood amount, shock, concussion, oxygen and heartbeat
 * flags with their timers, plus the per-part health snapshot.
 */
using UnityEngine;

/**
 * AdvancedHealthManagerのセーブデータ
 */
[System.Serializable]
public class AdvancedHealthSaveData : FPSSaveData
{
	public bool isDead;
	public float bloodAmount;
	public bool hemorrhagicShock;
	public bool concussion;
	public float concussionRecoverTime;
	public bool noO2;
	public float noO2Time;
	public bool heartBeatStop;
	public float heavyBleedTime;
	public float hemorrhagicShockTime;
	public AIEntireHealthSaveData entireHealthSaveData;
}
