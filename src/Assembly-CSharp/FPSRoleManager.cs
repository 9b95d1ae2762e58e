/*
 * Per-character hub at the root: it resolves the body, eye and aim transforms, measures velocity
 * each frame, reports death and capture through the sibling HealthManager, and manages held items.
 * The hand slot and a resizable pocket array hold InfieldObject records. Picking, grabbing and
 * dropping keep a record out of both slots at once, set its exist state and send the placement
 * messages that FPSObjManager reacts to. An item leaving the hand goes to the pocket first, and to
 * the field only if the pocket refuses it.
 */
using UnityEngine;

/**
 * キャラクターのルートにつける役割マネージャー
 */
[System.Serializable]
public class FPSRoleManager : MonoBehaviour
{
	public Soldier soldier;
	public FieldManager fieldManager;

	// 体の中心 (敵として位置を記録される点)
	public Transform centerTransform;
	// 目 (視線方向)
	public Transform eyeTransform;
	// 狙っている方向 (武器など)。なければ目の方向
	public Transform aimTransform;

	// 敵を自動で探すかどうか
	public bool AutoFindEnemy = true;

	// 体を動かすスクリプト (AIならMeshMoveAnimator)
	public MoveScript moveScript;
	// 字幕などに出る名前
	public string unitName;
	// 捕まえられたか
	public bool isCaptured;

	/// <summary>
	/// Derived in LateUpdate from the position change since the previous frame.
	/// </summary>
	private Vector3 velocity;
	private Vector3 lastPosition;

	public virtual void Awake()
	{
		if ( !this.centerTransform ) this.centerTransform = this.transform;
		if ( !this.eyeTransform ) this.eyeTransform = this.centerTransform;
		if ( !this.moveScript ) this.moveScript = (MoveScript)this.GetComponentInChildren( typeof( MoveScript ) );
		// Seeded here so the first frame's velocity is not measured from the origin.
		this.lastPosition = this.transform.position;
	}

	public virtual void LateUpdate()
	{
		// When no time has passed, the previous velocity is kept instead of dividing by zero.
		if ( Time.deltaTime > 0f )
		{
			this.velocity = ( this.transform.position - this.lastPosition ) / Time.deltaTime;
		}
		this.lastPosition = this.transform.position;
	}

	/**
	 * 世界座標での移動速度
	 */
	public virtual Vector3 GetVelocity()
	{
		return this.velocity;
	}

	/**
	 * 世界座標での視線方向
	 */
	public virtual Vector3 GetEyeDirection()
	{
		return ( this.eyeTransform ? this.eyeTransform : this.transform ).forward;
	}

	/**
	 * 世界座標での照準方向
	 */
	public virtual Vector3 GetWorldAimDirection()
	{
		if ( this.aimTransform ) return this.aimTransform.forward;
		return this.GetEyeDirection();
	}

	/**
	 * どれだけ死んでいるように見えるか (HealthManager.HowLooksDeadの値)
	 */
	public virtual float HowLooksDead()
	{
		HealthManager health = (HealthManager)this.GetComponent(typeof(HealthManager));
		// Without a HealthManager the character is reported as fully dead-looking (1).
		return health ? health.HowLooksDead() : 1f;
	}

	/**
	 * 世界座標での目の位置
	 */
	public virtual Vector3 GetWorldEyePosition()
	{
		return ( this.eyeTransform ? this.eyeTransform : this.transform ).position;
	}

	/**
	 * 死んでいるか
	 */
	public virtual bool IsDead()
	{
		HealthManager health = (HealthManager)this.GetComponent(typeof(HealthManager));
		return health ? health.isDead : false;
	}

	/**
	 * 捕まえられた (MoveScript.StartCaptureから)。無力化される
	 */
	public virtual void YouAreCaptured()
	{
		this.isCaptured = true;
		HealthManager health = (HealthManager)this.GetComponent(typeof(HealthManager));
		// Capture also marks the health component as neutralized, if there is one.
		if ( health ) health.isNeutralize = true;
	}

	// ---- 持ち物 ----

	// プレイヤーが操作しているか (銃のレーザー、プレイヤーの弾)
	public bool isPlayer;
	// ポケットに入る物の数
	public int pocketMax = 10;
	// 手に持っている物
	[System.NonSerialized]
	public InfieldObject handItem;
	// ポケットの中の物
	[System.NonSerialized]
	public InfieldObject[] pocketItems = new InfieldObject[0];

	/**
	 * fieldManager.Soldiersの中の自分の番号 (持ち物に渡す。なければ-1)
	 */
	public virtual int GetSoldierIndex()
	{
		if ( !this.fieldManager ) return -1;
		// Matches by Soldier reference, or else by that soldier's role manager; 0 is a valid index
		// and -1 means not listed.
		for ( int i = 0; i < this.fieldManager.Soldiers.Length; i++ )
			if ( this.fieldManager.Soldiers[i] == this.soldier || this.fieldManager.Soldiers[i].GetRoler() == this ) return i;
		return -1;
	}

	/**
	 * 持っている物 (手かポケット) なら手放せる
	 */
	public virtual bool CanDrop( InfieldObject item )
	{
		return item != null && ( item == this.handItem || System.Array.IndexOf( this.pocketItems, item ) >= 0 );
	}

	/**
	 * 持ち物から外す (次の置き場所は呼んだ側が決める)
	 */
	public virtual void RemoveItem( InfieldObject item )
	{
		if ( item == null ) return;
		if ( item == this.handItem ) this.handItem = null;
		// Rebuilds the pocket array without any reference to item; items that are not held are
		// simply ignored.
		this.pocketItems = System.Array.FindAll( this.pocketItems, x => x != item );
	}

	/**
	 * ポケットに空きがあり、まだ持っていない物なら拾える
	 */
	public virtual bool CanPickItem( InfieldObject item )
	{
		// Refuses null, destroyed or already held items and a full pocket; with pocketMax 10 and
		// ten pocket items, nothing more fits.
		return item != null && item.exist != existType.isNotExist && !this.CanDrop( item ) && this.pocketItems.Length < this.pocketMax;
	}

	/**
	 * 拾ってポケットに入れる ("PickItem"のメッセージ: Weapon.ActionNow)。拾えなければitemを返す
	 */
	public virtual InfieldObject PickItem( InfieldObject item )
	{
		if ( !this.CanPickItem( item ) ) return item;
		// The pocket grows one slot at a time, and new items go at the end.
		System.Array.Resize( ref this.pocketItems, this.pocketItems.Length + 1 );
		this.pocketItems[this.pocketItems.Length - 1] = item;
		item.exist = existType.isInCharacterPocket;
		// The broadcast carries this character's soldier index to the item's components.
		if ( item.fpsObjManager ) item.fpsObjManager.BroadcastMessage( "OnCharacterPocket", this.GetSoldierIndex(), SendMessageOptions.DontRequireReceiver );
		return null;
	}

	/**
	 * 武器を手に持つ ("GrabWeapon"のメッセージ。MoveScript/MeshMoveAnimatorが手に付ける)。前に持っていた物はポケットへ
	 */
	public virtual void GrabWeapon( Weapon weapon )
	{
		// Grabbing the weapon already in hand does nothing.
		if ( !weapon || weapon.objectData == this.handItem ) return;
		if ( this.handItem != null )
		{
			InfieldObject last = this.handItem;
			this.handItem = null;
			// The hand slot is cleared first so that CanPickItem does not reject the old item as
			// already held; if the pocket is full, the item is dropped into the field.
			if ( this.PickItem( last ) != null ) last.MoveOutToField();
		}
		// The new weapon may come from the pocket, so it is removed there before it takes the hand
		// slot.
		this.RemoveItem( weapon.objectData );
		this.handItem = weapon.objectData;
		// The player's hand has its own existence state, separate from other characters' hands.
		this.handItem.exist = this.isPlayer ? existType.isInPlayerHand : existType.isInCharacterHand;
		if ( this.fieldManager ) weapon.BroadcastMessage( "SetFieldManager", this.fieldManager, SendMessageOptions.DontRequireReceiver );
		weapon.BroadcastMessage( "OnCharacterHand", this.GetSoldierIndex(), SendMessageOptions.DontRequireReceiver );
	}

	/**
	 * 手の武器をフィールドに落とす
	 */
	public virtual void DropCurrentWeapon()
	{
		if ( this.handItem == null ) return;
		InfieldObject item = this.handItem;
		// The hand slot is cleared before the item moves out, so the record no longer counts as
		// held.
		this.handItem = null;
		item.MoveOutToField();
	}

	/**
	 * 手の武器に込められる、ポケットの中で弾が一番多い弾倉 (なければnull)
	 */
	public virtual Magazine GetUsingWepMag()
	{
		Weapon weapon = this.handItem != null ? this.handItem.fpsObjManager as Weapon : null;
		if ( !weapon || !weapon.MainFire ) return null;
		Magazine best = null;
		foreach ( InfieldObject item in this.pocketItems )
		{
			Magazine mag = item.fpsObjManager as Magazine;
			// Keeps the compatible, non-empty magazine with the most shells; on a tie the earlier
			// pocket item wins.
			if ( mag && mag.shellCount > 0 && weapon.MainFire.CanUseMagazine( mag ) && ( !best || mag.shellCount > best.shellCount ) ) best = mag;
		}
		return best;
	}
}
