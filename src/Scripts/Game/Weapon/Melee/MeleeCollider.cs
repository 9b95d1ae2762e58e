/*
 * Runs one melee hit volume for a MeleeManager, which enables it per attack; enabling and
 * disabling also switch its collider. A strike collider keeps the nearest enemy-side object
 * carrying BulletDamage or AdvancedBulletDamage as its target. SendMeleeDamage then sends
 * HitBullet to that target, plays a hit or miss sound and disables the component. A tackle
 * collider instead damages an enemy on first contact and reports that enemy's root object to the
 * manager through CapturedEnemy.
 */
using UnityEngine;

/// <summary>
/// Melee: 近距離攻撃のサンプル。
/// 素手格闘と組み付き攻撃に対応する。
/// キャラクターのモデルの手の位置や足の位置に空オブジェクトを生成してリンクさせ、
/// その無いにコライダーと本コンポーネントをアタッチする。
/// コライダーはRigidbody付きのトリガーにする必要がある。
/// 
/// メレー攻撃一般
/// -コライダーの起動(攻撃に適切ならアニメーションと同期)
/// -コライダー内にダメージを受けられるオブジェクトがあればタグ名を含めて報告
/// -一定時間（アニメーションの進行で）オブジェクトがロックオンされ続けたらダメージ関数をコールバック
/// -コライダーを停止
/// 素手格闘
/// -敵キャラ(Bullet Damageコンポーネントに反応する)コライダー内に入ったら最近の敵を対象のオブジェクトとしてロックオンする
/// -ダメージ、ロックオンしているオブジェクトのダメージ受け付見関数をコールバック
/// 組み付き（タックル）
/// -敵キャラ(Bullet Damageコンポーネントに反応する)と接触してダメージ、相手を反応させるイベントを起こしたらメレーマネージャに報告
/// </summary>
[System.Serializable]
public class MeleeCollider : MonoBehaviour {
	public MeleeManager meleeManage;	//メレーマネージャ
	public Vector3 meleeFromPos;		//攻撃原点(オフセット)
	public float meleePower;	//メレー攻撃力
	public DamageType meleeType;	//メレータイプ
	public bool isTackeCollider;		//組み付き攻撃かどうか
	public AudioClip HitEffectSound;	//ヒットしたときのサウンド
	public AudioClip MissEffectSound;	//ヒットしなかったときのサウンド
	public AudioSource audioSource;		//使うオーディオソース
	/// <summary>
	/// Only a non-empty typeTag registers this collider in MeleeManager's tag table for
	/// InitiatingMelee(string).
	/// </summary>
	public string typeTag;				//判断用タグ(NULの場合は使用しない)
	//------ Privates ------
	private Transform _transform;		// transform cache
	private GameObject nowTarget;		//狙っている相手
	/// <summary>
	/// Infinity means there is no target yet, so any first candidate wins.
	/// </summary>
	private float nowTargetDistance;	//狙っている相手の距離
	private AudioVolumer _SoundVolumer;	//オーディオソースのボリュームコンポ
	
	//選択状態のときに表示する
	public void OnDrawGizmosSelected () {
		Gizmos.DrawIcon (transform.TransformPoint (meleeFromPos),string.Empty, true);
	}
	
	//初期化
	public void Awake () {
		_transform = transform;
		// Hit and miss sounds play only if an AudioVolumer sits on the audio source's object.
		if (audioSource) _SoundVolumer = (AudioVolumer)audioSource.gameObject.GetComponent(typeof(AudioVolumer));
	
		nowTargetDistance = Mathf.Infinity;
		
		if (!meleeManage) print ("No meleeManager!");
		// Disabling here also runs OnDisable, which turns the collider off until MeleeManager
		// enables this component.
		this.enabled = false;
	}
	
	//コンポネント無効化
	public void OnDisable () {
		nowTarget = null;
		nowTargetDistance = Mathf.Infinity;
		if (collider) collider.enabled = false;
	}
	
	//有効化
	public void OnEnable () {
		if (collider) collider.enabled = true;
	}
	
	//コライダーに入っている
	public void OnTriggerStay (Collider other){
		// Applies to strike colliders only; parts of the attacker's own hierarchy are skipped by
		// comparing root transforms.
		if (meleeManage && 
		   !isTackeCollider && 
		   meleeManage.fpsRoleManager && 
		    other.transform.root != _transform.root) {
			
			var damage     = other.gameObject.GetComponent (typeof(BulletDamage)) as BulletDamage;
			var advDamage = other.gameObject.GetComponent (typeof(AdvancedBulletDamage)) as AdvancedBulletDamage;
			// The side comes from the FPSRoleManager on the other object's root, so every part of
			// one character resolves to the same side.
			var characSt   = other.transform.root.gameObject.GetComponent (typeof(FPSRoleManager)) as FPSRoleManager;
			
			//ダメージ受ける系のオブジェクトか
			if (damage || advDamage) 
			if (characSt && //キャラクターステータスを持っている
				meleeManage.fpsRoleManager.fieldManager.IsEnemy(
					meleeManage.fpsRoleManager.soldier.side, 
					characSt.soldier.side))
			{
				//以前の敵ターゲットはいない
				if (nowTarget != other.gameObject) {
					// Measured from the world attack origin to the point on the other collider's
					// bounds nearest this object; for example, an enemy at 0.8 replaces a target
					// held at 1.2.
					var dis = Vector3.Distance(transform.TransformPoint (meleeFromPos) , other.ClosestPointOnBounds (_transform.position));
					//現在のターゲットのほうが近ければ
					if (dis < nowTargetDistance) {
						nowTarget = other.gameObject;	//じぶんがターゲット
						nowTargetDistance = dis;		//距離更新
					}
				//同じターゲット
				} else {
						// Refreshing the current target's distance means a newcomer must be closer
						// than where the target is now.
						nowTargetDistance = Vector3.Distance(transform.TransformPoint (meleeFromPos) , other.ClosestPointOnBounds (_transform.position));
				}
			}
		}
	}

	//タックル攻撃コライダーに入った
	public void OnTriggerEnter (Collider other){
		if (isTackeCollider && 
			meleeManage.fpsRoleManager && 
			other.transform.root != _transform.root) {
			
			var damage     = other.gameObject.GetComponent (typeof(BulletDamage)) as BulletDamage;
			var advDamage = other.gameObject.GetComponent (typeof(AdvancedBulletDamage)) as AdvancedBulletDamage;
			var characSt   = other.transform.root.gameObject.GetComponent (typeof(FPSRoleManager)) as FPSRoleManager;
			
			//ダメージ受ける系のオブジェクトか
			if (damage || advDamage) 
			if (characSt && //キャラクターステータスを持っている
				meleeManage.fpsRoleManager.fieldManager.IsEnemy(
					meleeManage.fpsRoleManager.soldier.side, 
					characSt.soldier.side))
			{
				//誰と接触したか報告
				var damageData = new DamageData(meleePower, 0.0f, transform.TransformPoint (meleeFromPos), meleeType, meleeManage.fpsRoleManager);
				// Damage goes to the touched object itself, while the report carries its root,
				// where MeleeManager.CapturedEnemy looks for the opponent's MeleeManager.
				other.gameObject.SendMessage ("HitBullet", damageData); //ダメージを与える
				meleeManage.SendMessage ("CapturedEnemy",other.transform.root.gameObject);
			}
		}
	}
	
	//コライダーから出て行ったとき
	public void OnTriggerExit (Collider other){
		//打撃系
		if (!isTackeCollider && nowTarget) {
			// Resetting the distance to Infinity on any exit makes the next OnTriggerStay measure
			// again from scratch.
			if (other.gameObject == nowTarget) {
				//ターゲット出て行った
				nowTarget = null;
			}
			//再計測
			nowTargetDistance = Mathf.Infinity;
		}
	}

	/// <summary>
	/// Called through MeleeManager.MeleeFireNow at the moment of the hit; a tackle collider ignores
	/// the call and stays enabled.
	/// </summary>
	public void SendMeleeDamage () {
		if (!isTackeCollider) {
			if (nowTarget) {
				var damageData = new DamageData(meleePower, 0.0f, transform.TransformPoint (meleeFromPos), meleeType, meleeManage.fpsRoleManager);
				nowTarget.SendMessage ("HitBullet", damageData); //ダメージを与える
				//ヒットエフェクト
				if (HitEffectSound && audioSource && _SoundVolumer) {
					audioSource.clip = HitEffectSound;
					audioSource.Play ();
				}
			} else {
				//ヒットエフェクト
				if (MissEffectSound && audioSource && _SoundVolumer) {
					audioSource.clip = MissEffectSound;
					audioSource.Play ();
				}
			}
			this.enabled = false; //終了
		}
	}
}
