using UnityEngine;

/**
 * 兵士のAI (Soldier.aiScript)。キャラクターのルートにFPSRoleManagerと一緒につける
 * 知覚は簡易版: 視覚は目からの視野角・距離・Linecast、聴覚は距離
 */
[System.Serializable]
public class CompanionAI : MonoBehaviour
{
	// 視野角 (度、正面を中心とした全幅)
	public float viewAngle = 120f;
	// 見える距離
	public float viewDistance = 100f;
	// 聞こえる距離
	public float hearingDistance = 30f;
	// 視線を遮るレイヤー
	public LayerMask sightMask = Physics.DefaultRaycastLayers;
	// この速さより速ければ移動中
	public float movingSpeed = 0.1f;

	// 狙っている敵
	[System.NonSerialized]
	public EnemyList AimTarget;

	private FPSRoleManager fpsRoler;

	/**
	 * AIの状態を変えてよいか
	 */
	public virtual bool CanChangeAIStat()
	{
		return this.enabled && this.gameObject.activeInHierarchy;
	}

	/**
	 * 移動中かどうか
	 */
	public virtual bool IsMoving()
	{
		FPSRoleManager roler = this.GetRoler();
		if ( !roler ) return false;
		return roler.GetVelocity().sqrMagnitude > this.movingSpeed * this.movingSpeed;
	}

	/**
	 * 敵の見えやすさ 0(見えない)..1
	 */
	public virtual float CanSeeTarget( EnemyList target )
	{
		if ( target == null || !target.gameObject ) return 0f;
		Vector3 pos = target.fpsRoler && target.fpsRoler.centerTransform ? target.fpsRoler.centerTransform.position : target.gameObject.transform.position;
		return this.SightScore( pos, target.gameObject.transform.root );
	}

	/**
	 * 敵の聞こえやすさ 0(聞こえない)..1
	 */
	public virtual float CanListenTarget( EnemyList target )
	{
		if ( target == null || !target.gameObject ) return 0f;
		float dist = Vector3.Distance( this.GetEyePosition(), target.gameObject.transform.position );
		if ( dist > this.hearingDistance ) return 0f;
		return 1f - dist / this.hearingDistance;
	}

	/**
	 * 任意の位置の見えやすさ 0(見えない)..1
	 */
	public virtual float CanSeePosition( Vector3 pos )
	{
		return this.SightScore( pos, null );
	}

	private float SightScore( Vector3 pos, Transform targetRoot )
	{
		Vector3 eye = this.GetEyePosition();
		Vector3 toPos = pos - eye;
		float dist = toPos.magnitude;
		if ( dist > this.viewDistance ) return 0f;
		FPSRoleManager roler = this.GetRoler();
		Vector3 eyeDir = roler ? roler.GetEyeDirection() : this.transform.forward;
		if ( dist > 0f && Vector3.Angle( eyeDir, toPos ) > this.viewAngle * 0.5f ) return 0f;
		RaycastHit hit;
		if ( Physics.Linecast( eye, pos, out hit, this.sightMask ) )
		{
			Transform hitRoot = hit.transform.root;
			if ( hitRoot == this.transform.root )
			{
				// 自分の体に当たったときは自分と目標以外に遮られていないか調べる
				foreach ( RaycastHit h in Physics.RaycastAll( eye, toPos, dist, this.sightMask ) )
				{
					Transform r = h.transform.root;
					if ( r != this.transform.root && r != targetRoot ) return 0f;
				}
			}
			else if ( hitRoot != targetRoot ) return 0f;
		}
		return 1f - dist / this.viewDistance;
	}

	private Vector3 GetEyePosition()
	{
		FPSRoleManager roler = this.GetRoler();
		if ( roler && roler.eyeTransform ) return roler.eyeTransform.position;
		return this.transform.position;
	}

	private FPSRoleManager GetRoler()
	{
		if ( !this.fpsRoler )
		{
			this.fpsRoler = (FPSRoleManager)this.transform.root.GetComponent( typeof( FPSRoleManager ) );
		}
		return this.fpsRoler;
	}
}
