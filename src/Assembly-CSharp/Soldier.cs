/*
 * Serializable record of one soldier. The scene object and the AI script are runtime links left
 * out of serialization, and GetRoler reads the role manager from that object.
 */
using UnityEngine;

/**
 * フィールドにいる兵士一人のデータ
 */
[System.Serializable]
public class Soldier
{
	public int id;
	public string ingameName;
	public SoldierRanks rank;
	public AITeam side;

	[System.NonSerialized]
	public GameObject gameObject;
	[System.NonSerialized]
	public CompanionAI aiScript;

	public virtual FPSRoleManager GetRoler()
	{
		if ( !this.gameObject ) return null;
		return (FPSRoleManager)this.gameObject.GetComponent( typeof( FPSRoleManager ) );
	}
}
