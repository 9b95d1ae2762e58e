/*
 * Records what a squad knows about one enemy: live references to its GameObject, role manager and
 * melee manager (not serialized), a snapshot of its last seen position, velocity and aim, and
 * awareness values. known starts at 0.5, and AISquad treats 1 as full detection; the Increase
 * methods report the call that crosses 1 and keep maxknown as the peak. GetEstimatePosition
 * extrapolates the snapshot linearly from lastSpotted, and RefleshClearData retakes it. The
 * neutralize and kill flags change through methods that report whether they changed, which AISquad
 * uses to decide when to recount.
 */
using UnityEngine;

[System.Serializable]
public class EnemyList
{
	[System.NonSerialized]
	public GameObject gameObject;
	[System.NonSerialized]
	public FPSRoleManager fpsRoler;
	[System.NonSerialized]
	public MeleeManager meleeManager;
	
	public Soldier soldier;
	
	public float lastSpotted;
	public Vector3S lastSpottedPosition;
	public Vector3S lastVelocity;
	
	public Vector3S lastForward;
	
	public bool eyeContact;
	
	/// <summary>
	/// Highest known ever reached, updated only by the Increase methods.
	/// </summary>
	public float maxknown;
	
	/// <summary>
	/// Awareness level, capped at 4 by IncreaseKnown and kept at 0 or above by DecreaseKnown.
	/// </summary>
	public float known;
	
	/// <summary>
	/// Signed counter: positive while the enemy is being seen, zero or negative while it is not.
	/// </summary>
	public float seeTime;
	
	public bool neutralize;
	
	public bool confirmKilled;
	
	[System.NonSerialized]
	private bool tmpBool;
	
	/// <summary>
	/// Takes the position, aim direction, velocity and soldier from the role manager. Missing
	/// components are only logged, which leaves the snapshot at its fresh values.
	/// </summary>
	public EnemyList( FPSRoleManager roler, float lastspotted )
	{
		this.lastSpottedPosition = new Vector3S();
		this.lastVelocity = new Vector3S();
		this.lastForward = new Vector3S();
		this.gameObject = roler.gameObject;
		this.fpsRoler = roler;
		this.meleeManager = (MeleeManager)this.gameObject.GetComponent( typeof( MeleeManager ) );
		this.lastSpotted = lastspotted;
		if ( this.fpsRoler )
		{
			this.lastSpottedPosition.FromV3( this.fpsRoler.centerTransform.position );
			this.lastForward.FromV3( this.fpsRoler.GetWorldAimDirection() );
			this.lastVelocity.FromV3( this.fpsRoler.GetVelocity() );
			this.soldier = this.fpsRoler.soldier;
		}
		else
		{
			Debug.LogError( this.gameObject.name + "has no FPSRoleManager" );
		}
		if ( !this.meleeManager )
		{
			Debug.LogError( this.gameObject.name + "has no MeleeManager" );
		}
		this.known = 0.5f;
		this.seeTime = 0;
	}
	
	public EnemyList( GameObject gameobject, float lastspotted )
	{
		this.lastSpottedPosition = new Vector3S();
		this.lastVelocity = new Vector3S();
		this.lastForward = new Vector3S();
		this.gameObject = gameobject;
		this.fpsRoler = (FPSRoleManager)gameobject.GetComponent( typeof( FPSRoleManager ) );
		this.meleeManager = (MeleeManager)gameobject.GetComponent( typeof( MeleeManager ) );
		this.lastSpotted = lastspotted;
		if ( this.fpsRoler )
		{
			this.lastSpottedPosition.FromV3( this.fpsRoler.centerTransform.position );
			this.lastForward.FromV3( this.fpsRoler.GetWorldAimDirection() );
			this.lastVelocity.FromV3( this.fpsRoler.GetVelocity() );
			this.soldier = this.fpsRoler.soldier;
		}
		else
		{
			Debug.LogError( this.gameObject.name + "has no FPSRoleManager" );
		}
		if ( !this.meleeManager )
		{
			Debug.LogError( this.gameObject.name + "has no MeleeManager" );
		}
		this.known = 0.5f;
		this.seeTime = 0;
	}
	
	/// <summary>
	/// Uses the caller's velocity and forward direction instead of reading them from the role
	/// manager.
	/// </summary>
	public EnemyList( GameObject gameobject, float lastspotted, Vector3 LastVelocity, Vector3 LastForward )
	{
		this.lastSpottedPosition = new Vector3S();
		this.lastVelocity = new Vector3S();
		this.lastForward = new Vector3S();
		this.gameObject = gameobject;
		this.fpsRoler = (FPSRoleManager)gameobject.GetComponent( typeof( FPSRoleManager ) );
		this.meleeManager = (MeleeManager)gameobject.GetComponent( typeof( MeleeManager ) );
		this.lastSpotted = lastspotted;
		if ( this.fpsRoler )
		{
			this.soldier = this.fpsRoler.soldier;
			this.lastSpottedPosition.FromV3( this.fpsRoler.centerTransform.position );
			this.lastForward.FromV3( LastForward );
			this.lastVelocity.FromV3( LastVelocity );
		}
		this.known = 0.5f;
		this.seeTime = 0;
			
		if ( !this.fpsRoler )
		{
			Debug.LogError( this.gameObject.name + "has no FPSRoleManager" );
		}
		if ( !this.meleeManager )
		{
			Debug.LogError( this.gameObject.name + "has no MeleeManager" );
		}
	}
	
	public EnemyList( GameObject gameobject, float lastspotted, Vector3 LastVelocity )
	{
		this.lastSpottedPosition = new Vector3S();
		this.lastVelocity = new Vector3S();
		this.lastForward = new Vector3S();
		this.gameObject = gameobject;
		this.fpsRoler = (FPSRoleManager)gameobject.GetComponent( typeof( FPSRoleManager ) );
		this.meleeManager = (MeleeManager)gameobject.GetComponent( typeof( MeleeManager ) );
		this.lastSpotted = lastspotted;
		if ( this.fpsRoler )
		{
			this.soldier = this.fpsRoler.soldier;
			this.lastSpottedPosition.FromV3( this.fpsRoler.centerTransform.position );
			this.lastForward.FromV3( this.fpsRoler.GetWorldAimDirection() );
			this.lastVelocity.FromV3( LastVelocity );
		}
		this.known = 0.5f;
		this.seeTime = 0;
		// Also marks the enemy neutralized when the role manager's HowLooksDead value is below the
		// starting known of 0.5.
		this.neutralize = this.fpsRoler && this.known > this.fpsRoler.HowLooksDead();
		if ( !this.fpsRoler )
		{
			Debug.LogError( this.gameObject.name + "has no FPSRoleManager" );
		}
		if ( !this.meleeManager )
		{
			Debug.LogError( this.gameObject.name + "has no MeleeManager" );
		}
	}
	
	/**
	 * 非deep clone
	 */
	public virtual object GetCopy()
	{
		// Shallow copy: it shares the GameObject, role manager and soldier references, which
		// AISquad.GetCopy then remaps.
		return this.MemberwiseClone();
	}
	
	public virtual void EnemyListUpdate( EnemyList newEnemyList )
	{
		// Takes references, time, awareness and flags from the other entry, but rereads the
		// position, aim and velocity snapshot from the live role manager. maxknown keeps its own
		// value.
		this.gameObject = newEnemyList.gameObject;
		this.fpsRoler = newEnemyList.fpsRoler;
		this.meleeManager = newEnemyList.meleeManager;
		this.lastSpotted = newEnemyList.lastSpotted;
		if ( this.fpsRoler )
		{
			this.soldier = this.fpsRoler.soldier;
			this.lastSpottedPosition.FromV3( this.fpsRoler.centerTransform.position );
			this.lastForward.FromV3( this.fpsRoler.GetWorldAimDirection() );
			this.lastVelocity.FromV3( this.fpsRoler.GetVelocity() );
		}
		this.eyeContact = newEnemyList.eyeContact;
		this.known = newEnemyList.known;
		this.seeTime = newEnemyList.seeTime;
		this.neutralize = newEnemyList.neutralize;
		this.confirmKilled = newEnemyList.confirmKilled;
			
		if ( !this.fpsRoler )
		{
			Debug.LogError( this.gameObject.name + "has no FPSRoleManager" );
		}
		if ( !this.meleeManager )
		{
			Debug.LogError( this.gameObject.name + "has no MeleeManager" );
		}
	}
	
	/**
	 * 敵を見続けた時間を増加
	 */
	public virtual void IncreaseSeeing( float r )
	{
		// Clamped at zero, so a negative not-seeing value is reset before counting up: -3 plus 1
		// gives 0, and 0 plus 1 gives 1.
		this.seeTime = Mathf.Clamp( this.seeTime + r, 0, Mathf.Infinity );
	}
	
	/**
	 * 敵を見続けた時間を減少
	 */
	public virtual void DecreaseSeeing( float r )
	{
		// Mirror of IncreaseSeeing: any positive value falls to 0 or below, e.g. 5 minus 1 gives
		// 0, and 0 minus 1 gives -1.
		this.seeTime = Mathf.Clamp( this.seeTime - r, -Mathf.Infinity, 0 );
	}
	
	public virtual bool CanSee()
	{
		return this.seeTime > 0;
	}
	
	/**
	 * 敵を見つけた状態値を増加
	 */
	public virtual bool IncreaseKnown( float r )
	{
		// The lower clamp bound is the current value, so a negative r cannot lower known. Returns
		// true only on the call that lifts known from below 1 to 1 or more, e.g. 0.8 plus 0.3
		// gives 1.1 and true.
		this.tmpBool = this.known < 1f;
		this.known = Mathf.Clamp( this.known + r, this.known, 4.0f );
		this.tmpBool = this.tmpBool && !( this.known < 1f );
		this.CheckMaxKnown();
		return this.tmpBool;
	}
	
	public virtual bool IncreaseKnownToTarget(float r, float target, float delta)
	{
		// Returns false with no change once known has reached target. Otherwise known rises by
		// r*delta, no further than target, and true again means this call crossed 1.
		this.tmpBool = this.known < 1f;
		if ( this.known >= target )
		{
			return false;
		}
		this.known = Mathf.Clamp( this.known + r * delta, this.known, target );
		this.tmpBool = this.tmpBool && !( this.known < 1f );
		this.CheckMaxKnown();
		return this.tmpBool;
	}
	
	public virtual bool IncreaseKnownToTarget(float r, float target)
	{
		this.tmpBool = this.known < 1f;
		if ( this.known >= target )
		{
			return false;
		}
		this.known = Mathf.Clamp( this.known + r, this.known, target );
		this.tmpBool = this.tmpBool && !( this.known < 1f );
		this.CheckMaxKnown();
		return this.tmpBool;
	}
	
	public virtual void DecreaseKnown( float r )
	{
		// Never below 0, and a negative r cannot raise known.
		this.known = Mathf.Clamp( this.known - r, 0f, this.known );
	}
	
	public virtual void DecreaseKnownToTarget(float r, float target, float delta)
	{
		// Lowers known toward target but not past it. When known is already below target the floor
		// is known itself, so it stays put. Example: known 2, target 1, r*delta 3 gives 1.
		this.known = Mathf.Clamp( this.known - r * delta, Mathf.Min( target, this.known ), this.known );
	}
	
	public virtual void CheckMaxKnown()
	{
		if ( this.known > this.maxknown )
		{
			this.maxknown = this.known;
		}
	}
	
	/**
	 * 見失ったところを予測から求める。
	 */
	public virtual Vector3 GetEstimatePosition( float AtTime )
	{
		// Linear extrapolation: position + velocity * (AtTime - lastSpotted). Example: (0,0,0)
		// moving (1,0,0), 3 s later gives (3,0,0). An infinite result is logged but still
		// returned.
		if ( (this.lastSpottedPosition.ToV3() + this.lastVelocity.ToV3() * (AtTime - this.lastSpotted)).sqrMagnitude == Mathf.Infinity) {
			Debug.LogError("Where is he gone? " + this.gameObject.name + "From:" + this.lastSpottedPosition.ToV3() + "\nTo" + this.lastVelocity.ToV3() * (AtTime - this.lastSpotted) + " in " + (AtTime - this.lastSpotted));
		}
		return this.lastSpottedPosition.ToV3() + this.lastVelocity.ToV3() * (AtTime - this.lastSpotted);
	}
	
	/**
	 * 最後に補足された時間を更新し、fpsrolerにある情報を取得する
	 */
	public virtual void RefleshClearData( float AtTime )
	{
		// Taking the new time and a fresh snapshot together restarts extrapolation from the
		// enemy's current state.
		this.lastSpotted = AtTime;
		if ( this.fpsRoler )
		{
			this.lastSpottedPosition.FromV3( this.fpsRoler.centerTransform.position );
			this.lastForward.FromV3( this.fpsRoler.GetWorldAimDirection() );
			this.lastVelocity.FromV3( this.fpsRoler.GetVelocity() );
		}
		else
		{
			Debug.LogError( this.gameObject.name + "has no FPSRoleManager" );
		}
		if ( !this.meleeManager )
		{
			Debug.LogError( this.gameObject.name + "has no MeleeManager" );
		}
	}
	
	/**
	 * 捜索する予定時間を入力
	 */
	public virtual void SetLastSpot( float AtTime )
	{
		// Changes only the time, so GetEstimatePosition then extrapolates the old snapshot from
		// this new time base.
		this.lastSpotted = AtTime;
	}
	
	public virtual bool MarkNeutralize()
	{
		if ( this.neutralize == false )
		{
			this.neutralize = true;
			return true;
		}
		return false;
	}
	
	public virtual bool DeMarkNeutralize()
	{
		if ( this.neutralize == true )
		{
			this.neutralize = false;
			return true;
		}
		return false;
	}
	
	public virtual bool KillConfirm()
	{
		// Returns true only on the first confirmation. CountEnemy skips confirmed kills, but this
		// method does not recount the squad itself.
		if ( this.confirmKilled == false )
		{
			this.confirmKilled = true;
			return true;
		}
		return false;
	}
}
