/*
 * Coordinates a character's melee colliders and its grapple state with one opposing MeleeManager.
 * Start disables every collider and indexes the tagged ones; InitiatingMelee enables one,
 * MeleeFireNow makes it deal damage and FinishMelee disables it. A tackle hit calls CapturedEnemy,
 * which sets the opponent to Mounted and this side to Mounting, each pointing at the other through
 * pairOfMount. The component stays enabled only while a grapple lasts.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Mounted and Mounting
/// </summary>
[System.Serializable]
public class MeleeManager : MonoBehaviour {
	public MountState mountState; //組み付き状態
	public MeleeManager pairOfMount;
	private MeleeManager enemyManager;
	
	public Transform MountPositionRoot; //組み付かれ時のポジション調整用トランスフォーム
	public Vector3 MountOffset; //組み付かれ時のポジショントランスフォームからのオフセット
	public Vector3 MountForward; //Mount状態での方向ベクトル
	
	public Transform CaptureTransform; //組み付き時の位置を調べるポジション
	public Vector3 CaptureOffset; //組み付き時のポジションからのオフセット
	public Vector3 CaptureDir;	//捕獲時の強制的な回転を行う。Mounted時のPairOfmount.MountForwardの反対方向へ回転
	public bool punching; // 殴られた
	
	public MeleeCollider[] meleeCollider;
	/// <summary>
	/// Maps typeTag to MeleeCollider and is filled in Start, before which string lookups have no
	/// table.
	/// </summary>
	public System.Collections.Hashtable collTags;
	public FPSRoleManager fpsRoleManager;
	private MeleeCollider nowCollider; // 現在作動しているコライダー
	
	/// <summary>
	/// Raised by AddProgress while mounted; once it goes above 1, the grip is released.
	/// </summary>
	public float EscapeProgress; //抜け出す進行
	
	private bool youDead; // 死亡
	
	//初期化
	public MeleeManager () {
		CaptureDir = Vector3.up;
	}
	
	// 選択状態のときに表示する
	void OnDrawGizmosSelected () {
		Gizmos.color = Color.blue;
		
		//MountPositionRoot
		if (MountPositionRoot) Gizmos.DrawLine (
			MountPositionRoot.TransformPoint (MountOffset),
			MountPositionRoot.TransformPoint (MountOffset + MountForward));
		
		//CaptureTransform
		if (CaptureTransform) Gizmos.DrawIcon (
			CaptureTransform.TransformPoint (CaptureOffset), string.Empty, true);
	}
	
	// 現在のメレー攻撃を起こす
	public void MeleeFireNow () {
		if (nowCollider) {
			nowCollider.SendMeleeDamage ();
		} else {
			if (Debug.isDebugBuild) print ("no Melee Collider!");
		}
	}
	
	// 指定したタグのコライダーを使用し攻撃を開始(外部からのキック)
	public void InitiatingMelee (string tag) {
		if (collTags.ContainsKey (tag)) {
			nowCollider = collTags [tag] as MeleeCollider;
			nowCollider.enabled = true;
		} else {
			if (Debug.isDebugBuild) print ("no Melee Collider!");
		}
	}

	// 指定したタイプのコライダーを使用し攻撃を開始(外部からのキック)
	public void InitiatingMelee (int type) {
		// type must be a valid index into meleeCollider, and that entry must be set.
		nowCollider = meleeCollider [type];
		nowCollider.enabled = true;
	}

	// 初期化
	public void Start () {
		if (!MountPositionRoot) Debug.LogWarning ("No MountPositionRoot");
		if (!CaptureTransform) Debug.LogWarning ("No CaptureTransform");

		//タグ設定
		collTags = new System.Collections.Hashtable ();
		foreach (var c in meleeCollider) {
			if (c) {
				c.enabled = false;
				// Hashtable.Add throws on a duplicate key, so two colliders may not share a
				// typeTag.
				if (!string.IsNullOrEmpty(c.typeTag)) collTags.Add (c.typeTag, c);
			}
		}

		//現在のコライダーをなしに
		nowCollider = null;
	}

	/// <summary>
	/// Each frame during a grapple, re-reads the partner's MeleeManager and ends this side's state
	/// once the partner no longer points back or is disabled.
	/// </summary>
	public void Update () {
		//組み付き中
		if ((bool)IsMounted ()) {
			//敵オブジェクト
			enemyManager = pairOfMount.GetComponent (typeof(MeleeManager)) as MeleeManager;

			//相手が手を離した または、相手が死亡していたら
			if (enemyManager.pairOfMount != this || !enemyManager.enabled) FinishMounted ();

		}
		//捕獲中
		else if ((bool)IsMounting ()) {
			//敵オブジェクト
			enemyManager = pairOfMount.GetComponent (typeof(MeleeManager)) as MeleeManager;
			//相手が手を離した または、相手が死亡していたら
			if (enemyManager.pairOfMount != this || !enemyManager.enabled) FinishMounting ();
		}

		// Also reached right after the finish calls above set the state to None; the escape
		// counter is cleared and the component switches off until a grapple starts again.
		if (mountState == MountState.None) {
			EscapeProgress = 0;
			//自分を無効化
			enabled = false;
		}
	}

	//抜け出し進行を追加
	public void AddProgress (float progress) {
		EscapeProgress += progress;
		// For example, five calls of 0.25 reach 1.25 on the fifth call and ask the captor to end
		// its hold, which also clears this side through FinishMounted.
		if (EscapeProgress > 1) pairOfMount.MountFinishedByEnemy ();
	}

	//押さえているやつがいなくなった
	public void MountFinishedByEnemy () {
		FinishMounting ();
	}

	//組み付きポイント
	public void StartMounting (GameObject enemy) {
		//ステートが何もないとき、かつ、生きている
		if (mountState == MountState.None && !youDead) {
			mountState = MountState.Mounting;
			pairOfMount = enemy.GetComponent (typeof(MeleeManager)) as MeleeManager;
			enabled = true;
		}
	}
	
	//捕また時の報告
	public void CapturedEnemy (GameObject enemy) {
		// enemy is the root object reported by MeleeCollider; the opponent is captured only if it
		// holds no partner, and this side mounts only if StartMounted accepted.
		enemyManager = enemy.GetComponent (typeof(MeleeManager)) as MeleeManager;
		//敵が捕まえてない状態で
		if (enemyManager.pairOfMount == null) {
			//相手をMounted状態に
			enemyManager.StartMounted (gameObject);
			//敵がMountedしたら自分はMounting
			if (enemyManager.pairOfMount == this) StartMounting (enemy);
		}
	}
	
	//捕まえを解く
	public void FinishMounting () {
		// Releases the partner first, then clears this side.
		if (pairOfMount)	pairOfMount.FinishMounted ();
		pairOfMount = null;	//押さえているやつ
		mountState = MountState.None;
		enabled = false;
	}

	//捕まる側
	public void StartMounted (GameObject enemy) {
		if (mountState == MountState.None) {
			mountState = MountState.Mounted;
			pairOfMount = enemy.GetComponent (typeof(MeleeManager)) as MeleeManager;
			EscapeProgress = 0;
			enabled = true;
			// Freezes the captured character's body in place; FinishMounted lifts all constraints.
			if (MountPositionRoot.rigidbody) MountPositionRoot.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		} 
	}
	
	public void FinishMounted () {
		pairOfMount = null;
		mountState = MountState.None;
		if (MountPositionRoot.rigidbody) MountPositionRoot.rigidbody.constraints = RigidbodyConstraints.None;
		enabled = false;
	}
	
	//捕まえている
	public object IsMounting () {
		return mountState == MountState.Mounting && pairOfMount;
	}
	
	//捕まっている
	public object IsMounted () {
		return mountState == MountState.Mounted && pairOfMount;
	}
	
	//キル報告
	public void YouAreKilled () {
		if ((bool)IsMounting ()) FinishMounting (); //終了
		if ((bool)IsMounted ()) FinishMounted (); //捕まっていても終了

		FinishMelee (); //終了
		// Set after cleanup, and StartMounting checks it to refuse further grabs.
		youDead = true; //死亡、以後捕まえ不能
	}
	
	//パンチ開始
	public void StartPunch () {
		if (mountState == MountState.None) punching = true;
	}
	
	//パンチ終了
	public void FinishPunch () {
		punching = false;
	}
	
	//メレー終了
	public void FinishMelee () {
		if (nowCollider != null) nowCollider.enabled = false;
		nowCollider = null;
	}
}
