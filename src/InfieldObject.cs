/*
 * Serializable record of one field item: its saved type, transform, placement state and ammo, plus
 * runtime links to its scene object and managing component. Each move method sets exist first and
 * then broadcasts the matching placement message when a component is linked.
 */
using System;
using UnityEngine;

/**
 * フィールドにある物一つのデータ (FieldData.Objects)
 */
[Serializable]
public class InfieldObject
{
	// ObjectManager.objDatasの番号
	public int type;
	// フィールドでの位置と回転 (オイラー角)
	public Vector3S position = new Vector3S();
	public Vector3S rotation = new Vector3S();
	public existType exist;
	// 弾数。0未満なら設定しない
	public int Ammo = -1;
	// 出した物 (DynamicFieldManagerが入れる)
	[NonSerialized]
	public GameObject gameObj;

	public int Type { get { return type; } }
	public Vector3 Position { get { return position.ToV3(); } }
	public Vector3 Rotation { get { return rotation.ToV3(); } }

	// フィールドの物の番号 (MoveInToObjectの入れ先)
	public int id;
	// この物の管理スクリプト (FPSObjManager.Awakeが入れる)
	[NonSerialized]
	public FPSObjManager fpsObjManager;

	// 番号ownerIdの物の中に入れる
	public virtual void MoveInToObject(int ownerId)
	{
		exist = existType.isInObject;
		if (fpsObjManager)
			fpsObjManager.BroadcastMessage("OnObjectCargo", ownerId, SendMessageOptions.DontRequireReceiver);
	}

	// 今の場所からフィールドに出す
	public virtual void MoveOutToField()
	{
		exist = existType.isInField;
		if (fpsObjManager)
		{
			fpsObjManager.BroadcastMessage("OnOutToField", SendMessageOptions.DontRequireReceiver);
			// Position and rotation are taken after the broadcast, once the item has been
			// unparented.
			position = new Vector3S(fpsObjManager.transform.position);
			rotation = new Vector3S(fpsObjManager.transform.rotation.eulerAngles);
		}
	}

	// なくなる (空の弾倉など)
	public virtual void Die()
	{
		exist = existType.isNotExist;
		// Without a linked component, only the state changes.
		if (fpsObjManager)
			UnityEngine.Object.Destroy(fpsObjManager.gameObject);
	}

}
