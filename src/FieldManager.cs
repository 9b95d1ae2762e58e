/*
 * Holds the field's soldiers and squads, treats any two different teams as enemies, and captures
 * the current state into a FieldData.
 */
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

	/**
	 * 陣営が違えば敵
	 */
	public virtual bool IsEnemy(AITeam a, AITeam b)
	{
		return a != b;
	}

	/**
	 * 今のフィールドの状態 (兵士、分隊、同じオブジェクトのDynamicFieldManagerが集めた物の今の様子) をFieldDataにする
	 */
	public virtual FieldData SaveAll()
	{
		FieldData ret = new FieldData();
		ret.targetLevel = Application.loadedLevelName;
		// The clones are shallow, so the saved soldiers and squads are the same objects as the
		// live ones.
		ret.Soldiers = (Soldier[])Soldiers.Clone();
		ret.Squads = (AISquad[])Squads.Clone();
		DynamicFieldManager field = (DynamicFieldManager)GetComponent(typeof(DynamicFieldManager));
		// Objects come from a DynamicFieldManager on the same object, or are empty without one.
		ret.Objects = field ? (InfieldObject[])field.thisField.Clone() : new InfieldObject[0];
		// 物の今の弾数、場所、位置と向き
		foreach (InfieldObject o in ret.Objects)
		{
			FPSObjManager item = o.gameObj ? (FPSObjManager)o.gameObj.GetComponent(typeof(FPSObjManager)) : null;
			// A record with no live FPSObjManager keeps its stored values.
			if (!item) continue;
			o.Ammo = item.GetAmmo();
			o.exist = item.objectData.exist;
			o.position = new Vector3S(item.centerTransform.position);
			o.rotation = new Vector3S(item.centerTransform.rotation.eulerAngles);
		}
		ret.initialized = true;
		return ret;
	}
}
