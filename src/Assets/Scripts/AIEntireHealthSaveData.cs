/*
 * Save snapshot of AIEntireHealthData, with one PartHelthSave per body part and organ;
 * AIEntireHealthData.LoadDat reads the same ten fields back.
 */
using UnityEngine;

/**
 * AIEntireHealthDataのセーブデータ
 */
[System.Serializable]
public class AIEntireHealthSaveData
{
	public PartHelthSave Head;
	public PartHelthSave BodyUp;
	public PartHelthSave BodyDown;
	public PartHelthSave ArmLeft;
	public PartHelthSave ArmRight;
	public PartHelthSave LegLeft;
	public PartHelthSave LegRight;
	public PartHelthSave Brain;
	public PartHelthSave Chest;
	public PartHelthSave Heart;

	public AIEntireHealthSaveData(AIEntireHealthData d)
	{
		// Each part is converted separately, so a field added here needs a matching line in
		// LoadDat.
		Head = new PartHelthSave(d.Head);
		BodyUp = new PartHelthSave(d.BodyUp);
		BodyDown = new PartHelthSave(d.BodyDown);
		ArmLeft = new PartHelthSave(d.ArmLeft);
		ArmRight = new PartHelthSave(d.ArmRight);
		LegLeft = new PartHelthSave(d.LegLeft);
		LegRight = new PartHelthSave(d.LegRight);
		Brain = new PartHelthSave(d.Brain);
		Chest = new PartHelthSave(d.Chest);
		Heart = new PartHelthSave(d.Heart);
	}
}
