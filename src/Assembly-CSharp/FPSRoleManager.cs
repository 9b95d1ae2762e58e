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

	private Vector3 velocity;
	private Vector3 lastPosition;

	public virtual void Awake()
	{
		if ( !this.centerTransform ) this.centerTransform = this.transform;
		if ( !this.eyeTransform ) this.eyeTransform = this.centerTransform;
		this.lastPosition = this.transform.position;
	}

	public virtual void LateUpdate()
	{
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
		return health ? health.HowLooksDead() : 1f;
	}
}
