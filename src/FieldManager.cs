using System;
using UnityEngine;

/**
 * フィールド (ミッション) の管理。FieldMasterオブジェクトにつける
 */
[Serializable]
public class FieldManager : MonoBehaviour
{
	public Soldier[] Soldiers = new Soldier[0];
	public AISquad[] Squads = new AISquad[0];
	public InfieldObject[] Objects = new InfieldObject[0];

	/**
	 * 陣営が違えば敵
	 */
	public virtual bool IsEnemy(AITeam a, AITeam b)
	{
		return a != b;
	}

	/**
	 * FieldObjectsがFieldMasterに送る物の登録 ("AddObject")。保存される物に加える
	 */
	public virtual void AddObject(InfieldObject obj)
	{
		InfieldObject[] added = new InfieldObject[Objects.Length + 1];
		Objects.CopyTo(added, 0);
		added[Objects.Length] = obj;
		Objects = added;
	}

	/**
	 * 今のフィールドの状態 (兵士、分隊、物) をFieldDataにする
	 */
	public virtual FieldData SaveAll()
	{
		FieldData ret = new FieldData();
		ret.targetLevel = Application.loadedLevelName;
		ret.Soldiers = Soldiers != null ? (Soldier[])Soldiers.Clone() : new Soldier[0];
		ret.Squads = Squads != null ? (AISquad[])Squads.Clone() : new AISquad[0];
		ret.Objects = Objects != null ? (InfieldObject[])Objects.Clone() : new InfieldObject[0];
		ret.initialized = true;
		return ret;
	}
}
