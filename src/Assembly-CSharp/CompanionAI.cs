/*
 * Perception and state checks for a soldier's AI, based on the FPSRoleManager at the character's
 * root. Sight goes through SightScore: a range cut-off, a view cone around the eye direction, and
 * then a linecast that only the viewer's own body or the target may block, with a score that falls
 * linearly with distance. Hearing scans every AISound in the scene and keeps the loudest one
 * belonging to the target. The role manager is looked up lazily and cached.
 */
using UnityEngine;

/**
 * 兵士のAI (Soldier.aiScript)。キャラクターのルートにFPSRoleManagerと一緒につける
 * 知覚: 視覚は目からの視野角・距離・視線(Linecast)、聴覚は目標の出している音(AISound.GetCurrentNoise)
 */
[System.Serializable]
public class CompanionAI : MonoBehaviour
{
	// 視野角 (度、正面を中心とした全幅)
	public float viewAngle = 120f;
	// 見える距離
	public float viewDistance = 100f;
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
		if ( !this.enabled || !this.gameObject.activeInHierarchy ) return false;
		FPSRoleManager roler = this.GetRoler();
		// Dead or captured characters keep their AI state; a missing role manager does not block
		// changes.
		if ( roler && ( roler.IsDead() || roler.isCaptured ) ) return false;
		return true;
	}

	/**
	 * 移動中かどうか
	 */
	public virtual bool IsMoving()
	{
		// 移動命令を実行中 (ドアの前で待っている間も)
		NaviMeshMover mover = (NaviMeshMover)this.GetComponent( typeof( NaviMeshMover ) );
		if ( mover && mover.enabled && mover.moving ) return true;
		FPSRoleManager roler = this.GetRoler();
		if ( !roler ) return false;
		// With no active mover, the character is moving when its measured velocity exceeds
		// movingSpeed, compared as squared values.
		return roler.GetVelocity().sqrMagnitude > this.movingSpeed * this.movingSpeed;
	}

	/**
	 * 敵の見えやすさ 0(見えない)..1
	 */
	public virtual float CanSeeTarget( EnemyList target )
	{
		if ( target == null || !target.gameObject ) return 0f;
		Vector3 pos = target.fpsRoler && target.fpsRoler.centerTransform ? target.fpsRoler.centerTransform.position : target.gameObject.transform.position;
		float score = this.SightScore( pos, target.gameObject.transform.root );
		// 目標の体勢による目立ちやすさ (しゃがむと見えにくく、走ると見えやすい)
		if ( target.fpsRoler && target.fpsRoler.moveScript ) score = Mathf.Clamp01( score * target.fpsRoler.moveScript.GetCurrentStealth() );
		return score;
	}

	/**
	 * 敵の聞こえやすさ 0(聞こえない)..音量
	 * 目標が出している音(体についた足音・声、目標が撃った銃声)のうち、耳に一番大きく届くもの
	 */
	public virtual float CanListenTarget( EnemyList target )
	{
		if ( target == null || !target.gameObject ) return 0f;
		Vector3 ear = this.GetEyePosition();
		Transform targetRoot = target.gameObject.transform.root;
		float noise = 0f;
		// Searches the whole scene on each call, so the cost grows with the number of sound
		// sources.
		foreach ( AISound s in Object.FindObjectsOfType( typeof( AISound ) ) )
		{
			if ( !s.sounder ) continue;
			// A source counts if it sits under the target's root or shares the target's role
			// manager. Distance is measured to the sounding object, not to the target.
			if ( s.transform.root != targetRoot && !( target.fpsRoler && s.fpsRoler == target.fpsRoler ) ) continue;
			noise = Mathf.Max( noise, s.GetCurrentNoise( Vector3.Distance( ear, s.sounder.transform.position ) ) );
		}
		return noise;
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
		// Anything beyond viewDistance scores zero before any angle or ray test.
		if ( dist > this.viewDistance ) return 0f;
		FPSRoleManager roler = this.GetRoler();
		Vector3 eyeDir = roler ? roler.GetEyeDirection() : this.transform.forward;
		// Half of viewAngle is allowed on each side of the eye direction. The test is skipped when
		// the point coincides with the eye.
		if ( dist > 0f && Vector3.Angle( eyeDir, toPos ) > this.viewAngle * 0.5f ) return 0f;
		RaycastHit hit;
		if ( Physics.Linecast( eye, pos, out hit, this.sightMask ) )
		{
			Transform hitRoot = hit.transform.root;
			// The first hit can be the viewer's own collider. In that case every hit along the ray
			// is checked, and anything other than the viewer or the target blocks the view.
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
		// Linear falloff: with viewDistance 100, a point 25 away scores 0.75, and one at the edge
		// scores 0.
		return 1f - dist / this.viewDistance;
	}

	private Vector3 GetEyePosition()
	{
		FPSRoleManager roler = this.GetRoler();
		if ( roler ) return roler.GetWorldEyePosition();
		return this.transform.position;
	}

	private FPSRoleManager GetRoler()
	{
		// Cached after the first successful lookup; a null result is looked up again on the next
		// call.
		if ( !this.fpsRoler )
		{
			this.fpsRoler = (FPSRoleManager)this.transform.root.GetComponent( typeof( FPSRoleManager ) );
		}
		return this.fpsRoler;
	}
}
