/*
 * Snapshots an EntireHealthData for saving: the base constructor copies the shared parts, then
 * stomach and uterus are added.
 */
using UnityEngine;

/**
 * EntireHealthDataのセーブデータ
 */
[System.Serializable]
public class EntireHealthSaveData : AIEntireHealthSaveData
{
	public PartHelthSave Stomach;
	public PartHelthSave Uterus;

	public EntireHealthSaveData(EntireHealthData d) : base(d)
	{
		Stomach = new PartHelthSave(d.Stomach);
		Uterus = new PartHelthSave(d.Uterus);
	}
}
