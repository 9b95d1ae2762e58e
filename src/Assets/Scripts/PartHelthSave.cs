/*
 * Copies a PartHelth's health, bleeding, ache values, ache rates and state into serializable
 * fields.
 */
using UnityEngine;

/**
 * PartHelthのセーブデータ
 */
[System.Serializable]
public class PartHelthSave
{
	public float health;
	public float nowBleeding;
	public float rapidAche;
	public float longAche;
	public float longAcheTarget;
	public float rapidAcheRate;
	public float longAcheRate;
	public PartBodyStat state;

	/// <summary>
	/// p must not be null. The values are read once, here.
	/// </summary>
	public PartHelthSave(PartHelth p)
	{
		health = p.health;
		nowBleeding = p.nowBleeding;
		rapidAche = p.rapidAche;
		longAche = p.longAche;
		longAcheTarget = p.longAcheTarget;
		rapidAcheRate = p.rapidAcheRate;
		longAcheRate = p.longAcheRate;
		state = p.state;
	}
}
