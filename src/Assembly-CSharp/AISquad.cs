/*
 * Holds one AI squad's shared state: its soldiers and leader, a fixed-size table of sighted
 * enemies, their extrapolated positions and mean, the current combat, formation, speed and
 * behaviour modes, and the waypoint route. The enemy table is filled from index 0 and read as
 * ending at the first null slot, with some scans also stopping at an entry whose gameObject is
 * null. AddEnemyList, AddEnemyListIfNot and DeleteEnemyList keep the table packed and call
 * CountEnemy, so TargetEnemyCount stays in step. Neither constructor allocates TargetEnemy,
 * TargetEnemyPosition or WayPoints, so InitiateEnemyList or deserialized data must supply them
 * before the enemy and copy methods run. Member queries use navmesh distances, each soldier's AI
 * script and AIScoreRank to rank or pick soldiers.
 */
using UnityEngine;

[System.Serializable]
public class AISquad
{
	public bool ShowInInspector;
	public int id;
	public Soldier Leader;
	
	public Soldier[] Member;

	public Vector3S position;
	
	/// <summary>
	/// Fixed-length table of known enemies, packed from index 0 with a null slot marking the end;
	/// when every slot is taken, new additions are not stored.
	/// </summary>
	public EnemyList[] TargetEnemy;
	/// <summary>
	/// Parallel to TargetEnemy: slot i holds the estimate UpdateEnemyPositions computed for
	/// TargetEnemy[i]. Slots past the last live entry keep their old values.
	/// </summary>
	public Vector3S[] TargetEnemyPosition;
	public Vector3S TargetEnemyMeanPosition;
	/// <summary>
	/// Entries that are fully detected (known &gt;= 1) and neither neutralized nor confirmed
	/// killed. CountEnemy recomputes it after each table change.
	/// </summary>
	public int TargetEnemyCount;
	/// <summary>
	/// Starts at negative infinity, meaning no sighting yet.
	/// </summary>
	public float LastEnemySpoted;
	
	public AICombatMode CurrentCombatMode;
	
	public AIFormation CurrentFormation;
	
	public AISpeed CurrentSpeedMode;
	
	public AIBehaviorMode CurrentBehave;
	
	/// <summary>
	/// CheckTarget stores this as the detour's nextWPIndex, so GetNextWayPoint resumes the route
	/// from here.
	/// </summary>
	public int CurrentMissionIndex;
	
	[HideInInspector]
	public AISquadWayPoint CurrentWayPoint;
	public AISquadWayPoint[] WayPoints;
	[System.NonSerialized]
	public bool ShowWPInInspector;
	[System.NonSerialized]
	public bool ShowMemberInInspector;

	/**
	 * コンストラクタ
	 */
	public AISquad()
	{
		// Defaults are open fire, Delta formation, normal speed, StayFrosty, and a current
		// waypoint at the squad position. Member is left unassigned here.
		this.position = new Vector3S();
		this.TargetEnemyMeanPosition = new Vector3S();
		this.LastEnemySpoted = Mathf.NegativeInfinity;
		this.CurrentCombatMode = AICombatMode.OpenFire;
		this.CurrentFormation = AIFormation.Delta;
		this.CurrentSpeedMode = AISpeed.Normal;
		this.CurrentBehave = AIBehaviorMode.StayFrosty;
		this.CurrentWayPoint = new AISquadWayPoint( this.position.ToV3(), AICombatMode.OpenFire, AIBehaviorMode.StayFrosty );
    }

    /**
	 * コンストラクタ
	 */
    public AISquad( Soldier leader )
    {
		this.position = new Vector3S();
		this.TargetEnemyMeanPosition = new Vector3S();
		this.LastEnemySpoted = Mathf.NegativeInfinity;
		this.CurrentCombatMode = AICombatMode.OpenFire;
		this.CurrentFormation = AIFormation.Delta;
		this.CurrentSpeedMode = AISpeed.Normal;
		this.CurrentBehave = AIBehaviorMode.StayFrosty;
		this.CurrentWayPoint = new AISquadWayPoint( this.position.ToV3(), AICombatMode.OpenFire, AIBehaviorMode.StayFrosty );
        // The leader starts as the squad's only member.
        this.Leader = leader;
        this.Member = new Soldier[] { leader };
    }
    
    /**
     * 非deep clone
     */
    public virtual AISquad GetCopy( Soldier[] sols )
    {
    	// The copy gets new arrays, and each Soldier reference is swapped for the soldier in sols
    	// with the same id, so the copy can point at another set of Soldier objects. References
    	// with no id match in sols keep the original objects. Member, TargetEnemy,
    	// TargetEnemyPosition and WayPoints must all be non-null.
    	AISquad ret = (AISquad)this.MemberwiseClone();
    	ret.Member = (Soldier[])this.Member.Clone();
    	ret.TargetEnemy = (EnemyList[])this.TargetEnemy.Clone();
    	ret.TargetEnemyPosition = (Vector3S[])this.TargetEnemyPosition.Clone();
    	ret.WayPoints = (AISquadWayPoint[])this.WayPoints.Clone();
    	
    	// Each soldier in sols is tested against the leader, every member and every live enemy
    	// entry. A later match on the same id overwrites an earlier one.
    	foreach ( Soldier s in sols )
    	{
    		if ( s.id == this.Leader.id )
    		{
    			ret.Leader = s;
    		}
    		for ( int m = 0; m < ret.Member.Length; m++ )
    		{
    			if ( s.id == ret.Member[m].id )
    			{
    				ret.Member[m] = s;
    			}
    		}
    		
    		for ( int e = 0; e < ret.TargetEnemy.Length; e++ )
    		{
    			// The enemy scan ends at the first empty slot or entry without a soldier; entries
    			// beyond that stay shared with the original.
    			if ( ret.TargetEnemy[e] == null ) break;
    			if ( ret.TargetEnemy[e].soldier == null ) break;
    			// An entry is copied only while it is still the original's object. This way it is
    			// copied once, even though this loop runs for every soldier in sols, and the
    			// soldier swap touches only the copy.
    			if ( ret.TargetEnemy[e] == this.TargetEnemy[e] ) ret.TargetEnemy[e] = (EnemyList)ret.TargetEnemy[e].GetCopy();
    			if ( s.id == ret.TargetEnemy[e].soldier.id )
    			{
    				ret.TargetEnemy[e].soldier = s;
    			}
    		}
    	}
    	
    	// Waypoints go through their own GetCopy so their soldier references are remapped too.
    	// Each ret.WayPoints slot is overwritten, so the earlier Clone only supplies an array of
    	// the right length.
    	ret.CurrentWayPoint = this.CurrentWayPoint.GetCopy( sols );
    	for ( int w = 0; w < this.WayPoints.Length; w++ )
    	{
    		ret.WayPoints[w] = this.WayPoints[w].GetCopy( sols );
    	}
    	return ret;
    }
    
    	public virtual void SetNextLeader()
    	{
    		// Chooses the member with the highest numeric rank. The strict comparison keeps the
    		// earliest member on ties, e.g. ranks [2,3,3] pick index 1. With no members the leader
    		// is left unchanged.
    		Soldier NextLeader = null;
    		if ( this.Member.Length > 0 )
    		{
    			NextLeader = this.Member[0];
    		}
    		for ( int i = 1; i < this.Member.Length; i++ )
    		{
    			if ( (int)NextLeader.rank < (int)this.Member[i].rank )
    			{
    				NextLeader = this.Member[i];
    			}
    		}
    		if ( NextLeader != null )
    		{
    			this.Leader = NextLeader;
    			if ( NextLeader.gameObject )
    			{
    				// DontRequireReceiver means no error is raised if nothing on the GameObject
    				// handles the message.
    				NextLeader.gameObject.SendMessage("YouAreNewLeader", SendMessageOptions.DontRequireReceiver);
    			}
    		}
    	}
    	
    	public virtual bool IsLeader( Soldier aSoldier )
    	{
    		// Reference comparison, not by id.
    		return aSoldier == this.Leader;
    	}
    	
    	public virtual int NumberOfCanMovingUnit()
    	{
    		// Counts members whose AI script allows a state change and is not already moving.
    		// HalfOfTeamCanMove compares this count with half the squad.
    		int ret = 0;
    		foreach( Soldier s in this.Member )
    		{
    			if ( s.aiScript && s.aiScript.CanChangeAIStat() && !s.aiScript.IsMoving() )
    			{
    				ret++;
    			}
    		}
    		return ret;
    	}
    	
    	public virtual int NumberOfMovingUnit()
    	{
    		int ret = 0;
    		foreach( Soldier s in this.Member )
    		{
    			if ( s.aiScript && s.aiScript.IsMoving() )
    			{
    				ret++;
    			}
    		}
    		return ret;
    	}
    	
    	public virtual bool IsLateFromMember( Vector3 pos, Vector3 toPos )
    	{
    		// True when pos ranks in the back half of the squad by distance to toPos. Example with
    		// 4 members: 2 nearer gives rank 3 and 6 > 4, so pos is late; 1 nearer gives rank 2
    		// and 4 > 4 is false.
    		return RankOfDistance( pos, toPos )*2 > this.Member.Length;
    	}
    	
    	public virtual bool IsLateFromMemberToTarget( Soldier sol )
    	{
    		return RankOfDistanceToTarget( sol )*2 > this.Member.Length;
    	}
    	
    	public virtual int RankOfDistance( Vector3 pos, Vector3 toPos )
    	{
    		// Rank 1 means no member is strictly nearer to toPos than pos, and each strictly
    		// nearer member adds one. Squared distances give the same order as plain ones. Members
    		// without a GameObject are skipped, and a member standing exactly at pos is not
    		// counted.
    		float baseDist = VellatiaNavMeshUtility.GetSqrDistance( pos, toPos, -1 );
    		
    		int ret = 1;
    		foreach ( Soldier sol in this.Member )
    		{
    			if ( sol.gameObject == null ) continue;
    			if ( VellatiaNavMeshUtility.GetSqrDistance( sol.gameObject.transform.position, toPos, -1 ) < baseDist )
    			{
    				ret++;
    			}
    		}
    		return ret;
    	}
    	
    	public virtual int RankOfDistanceToTarget( Soldier sol )
    	{
    		// Same ranking as RankOfDistance, but measured from sol to the current move target and
    		// skipping sol itself, so sol cannot raise its own rank. GetCurrentMoveTarget is
    		// re-evaluated for every member.
    		float baseDist = VellatiaNavMeshUtility.GetSqrDistance( sol.gameObject.transform.position, GetCurrentMoveTarget().position, -1 );
    		
    		int ret = 1;
    		foreach (Soldier s in Member)
    		{
    			if ( s == sol ) continue;
    			if ( s.gameObject == null ) continue;
    			if ( VellatiaNavMeshUtility.GetSqrDistance( s.gameObject.transform.position, GetCurrentMoveTarget().position, -1 ) < baseDist )
    			{
    				ret++;
    			}
    		}
    		return ret;
    	}
    	
    	public virtual MoveOrderData GetCurrentMoveTarget()
    	{
    		// Destroy, Follow and Escort missions aim at the live mission target, with 2 as the
    		// second MoveOrderData value. Any other mission, or a target whose GameObject is gone,
    		// falls back to the waypoint position with half its CompleteDistance, e.g. 10 becomes
    		// 5.
    		if ( ( this.CurrentWayPoint.Mission == AIMission.Destroy || this.CurrentWayPoint.Mission == AIMission.Follow || this.CurrentWayPoint.Mission == AIMission.Escort )
    			&& this.CurrentWayPoint.MissionTarget != null && this.CurrentWayPoint.MissionTarget.gameObject)
    		{
    			return new MoveOrderData( this.CurrentWayPoint.MissionTarget.gameObject.transform.position, 2 );
    		}
    		else
    		{
    			return new MoveOrderData( this.CurrentWayPoint.position.ToV3(), this.CurrentWayPoint.CompleteDistance/2f );
    		}
    	}
    	
    	public virtual bool HalfOfTeamCanMove()
    	{
    		// Empty or single-member squads never count. The threshold uses integer division: 5
    		// members need at least 2 units, and 4 members also need 2.
    		if ( this.Member.Length <= 1 ) return false;
    		
    		if ( NumberOfCanMovingUnit() < this.Member.Length/2 ) return false;
    		
    		return true;
    	}
    	
    	public virtual bool HalfOfTeamMoving()
    	{
    		if ( this.Member.Length <= 1 ) return false;
    		
    		if ( NumberOfMovingUnit() < this.Member.Length/2 ) return false;
    		
    		return true;
    	}
    	
    	public virtual void InitiateEnemyList( int length )
    	{
    		// TargetEnemy starts all null, which every scan reads as an empty table. Each position
    		// slot gets a fresh Vector3S for UpdateEnemyPositions to fill.
    		this.TargetEnemy = new EnemyList[ length ];
    		this.TargetEnemyPosition = new Vector3S[ length ];
    		for ( int i = 0; i < this.TargetEnemyPosition.Length; i++ )
    		{
    			this.TargetEnemyPosition[i] = new Vector3S();
    		}
    	}
    	
    	public virtual void CountEnemy()
    	{
    		// Stops at the first null slot. Unlike the add methods, it does not stop at an entry
    		// whose gameObject is null.
    		this.TargetEnemyCount = 0;
    		foreach ( EnemyList enemy in this.TargetEnemy )
	    	{
	    		if ( enemy == null ) return;
	    		if ( enemy.neutralize || enemy.confirmKilled ) continue;
	    		if ( enemy.known >= 1f ) this.TargetEnemyCount++;
	    	}
    	}

        public virtual bool UpdateAEnemyList( EnemyList newEnemy )
        {
            // Another name for AddEnemyList, with the same return value.
            return this.AddEnemyList(newEnemy);
        }
        
        /**
         * 探知している敵リストを入力する。
         * すでにあれば上書きで、なければ末尾に追記。
         */
        public virtual bool AddEnemyList( EnemyList newEnemy )
        {
        	// Entries match by GameObject. On a match the entry is replaced, and the result is
        	// true only if the old entry was below 1 and the new one is at 1 or more. Otherwise
        	// newEnemy goes into the first free slot, overwriting an empty or GameObject-less
        	// entry, and the result is true if it arrives already detected.
        	int i = 0;
        	this.tmpBool = false;
        	foreach ( EnemyList e in this.TargetEnemy )
	    	{
	    		if ( e == null ) break;
	    		if ( e.gameObject == null ) break;
	    		if ( e.gameObject == newEnemy.gameObject ) {
	    			this.tmpBool = (e.known < 1f) && !(newEnemy.known < 1f);
	    			this.TargetEnemy[i] = newEnemy;
	    			this.CountEnemy();
	    			return this.tmpBool;
	    		}
	    		i++;
	    	}
	    	// i equals Length when the table is full; newEnemy is then not stored and the result
	    	// stays false.
	    	if ( i >= 0 && i < this.TargetEnemy.Length )
	    	{
	    		this.TargetEnemy[ i ] = newEnemy;
	    		this.tmpBool = !(newEnemy.known < 1f);
	    	}
			this.CountEnemy();
        	return this.tmpBool;
        }

        public virtual bool AddEnemyListIfNot( EnemyList newEnemy )
        {
        	// Adds newEnemy only when no entry has the same GameObject. False is returned only for
        	// that duplicate case, so true also comes back when the table was full and nothing was
        	// stored.
        	int i = 0;
        	foreach ( EnemyList e in this.TargetEnemy )
	    	{
	    		if ( e == null ) break;
	    		if ( e.gameObject == null ) break;
	    		if ( e.gameObject == newEnemy.gameObject ) return false;
	    		i++;
	    	}
			if ( i >= 0 && i < this.TargetEnemy.Length ) this.TargetEnemy[i] = newEnemy;
			this.CountEnemy();
	    	return true;
        }
        
        public virtual bool DeleteEnemyList( EnemyList deleteEnemy )
        {
        	// Every entry after the match moves one slot left to keep the table packed, then the
        	// last slot is cleared. Example: [A,B,C,null] minus B gives [A,C,null,null], and a
        	// full [A,B,C] minus A gives [B,C,null]. Returns whether a match was found.
        	this.tmpBool = false;
        	for( int i = 0; i < this.TargetEnemy.Length; i++ )
        	{
	    		if ( this.TargetEnemy[i] == null ) break;
	    		if ( this.TargetEnemy[i].gameObject == deleteEnemy.gameObject ) this.tmpBool = true;
	    		if ( this.tmpBool && i < this.TargetEnemy.Length-1 ) this.TargetEnemy[ i ] = this.TargetEnemy[ i+1 ];
        	}
        	if ( this.tmpBool ) this.TargetEnemy[ this.TargetEnemy.Length - 1] = null;
        	this.CountEnemy();
        	
        	return this.tmpBool;
        }
        
        /**
         * 攻撃命令を出す
         */
        public virtual bool IsSetOpenFire()
        {
        	// Switches a hold-fire mode to its open-fire counterpart while keeping the
        	// engage-at-will choice. Returns true only when the mode changed.
        	if ( this.CurrentCombatMode == AICombatMode.HoldFire )
        	{
        		this.CurrentCombatMode = AICombatMode.OpenFire;
        		return true;
        	}
        	if ( this.CurrentCombatMode == AICombatMode.HoldFireEngageAtWill )
        	{
        		this.CurrentCombatMode = AICombatMode.OpenFireEngageAtWill;
        		return true;
        	}
        	return false;
        }
        
        /**
         * 射撃を控えているかどうか
         */
        public virtual bool IsHoldingFire()
        {
			return (this.CurrentCombatMode == AICombatMode.HoldFire || this.CurrentCombatMode == AICombatMode.HoldFireEngageAtWill)? true : false;
        }
        
        public virtual bool IsStealthMode()
        {
        	return this.CurrentBehave == AIBehaviorMode.Stealth;
        }
        
        public virtual bool IsEngageAtWill()
        {
			return this.CurrentCombatMode == AICombatMode.OpenFireEngageAtWill || this.CurrentCombatMode == AICombatMode.HoldFireEngageAtWill;
        }

        /**
         * メンバーの位置を取得する
         */
        public virtual Vector3[] GetMemberPositions()
        {
            // Only members with a GameObject contribute, so the result can be shorter than Member,
            // and its indices need not match Member's.
            Vector3[] ret = new Vector3[0];
            foreach (Soldier sol in this.Member)
            {
                if ( sol.gameObject != null )
                {
                	ret = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(ret, new Vector3[] {sol.gameObject.transform.position}));
                }
            }
            return ret;
        }

        /**
         * メンバーの視線方向を取得する
         */
        public virtual Vector3[] GetMembersEyeDirections()
        {
            // Only members with a role manager contribute, so indices need not match Member.
            Vector3[] ret = new Vector3[0];
            foreach (Soldier sol in this.Member)
            {
            	if ( sol.GetRoler() )
                {
                	ret = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(ret, new Vector3[] {sol.GetRoler().GetEyeDirection()}));
                }
            }
            return ret;
        }

        /**
         * ターゲットから最も可視性の高い隊員を返す
         */
		public virtual AIScoreRank MaxVisibleToTarget(EnemyList target)
		{
			// Returns the shared MaxVisibler object, which each Max* query replaces at its start,
			// so an earlier result held by a caller is left intact. Members with AutoFindEnemy off
			// are skipped. Only a score above 0 can win, and ties keep the earlier member, so
			// owner stays null when nobody scores.
			MaxVisibler = new AIScoreRank( null, 0 );
			if ( target == null ) return MaxVisibler;
			if ( !target.gameObject ) return MaxVisibler;
			if ( this.Member.Length == 0 ) return MaxVisibler;
			
			AIScoreRank max = MaxVisibler;
			foreach ( Soldier sol in this.Member )
			{
				if ( !sol.GetRoler().AutoFindEnemy ) continue;
				max.CheckMax( sol, sol.aiScript.CanSeeTarget( target ) );
			}
			return max;
		}
        
        /**
         * ターゲットから最も聞き取りやすい隊員を返す
         */
		public virtual AIScoreRank MaxListenableToTarget( EnemyList target )
		{
			// Same selection as MaxVisibleToTarget, but scored by CanListenTarget, and it reuses
			// the MaxVisibler field.
			this.MaxVisibler = new AIScoreRank( null, 0 );
			if ( target == null ) return this.MaxVisibler;
			if ( !target.gameObject ) return this.MaxVisibler;
			if ( this.Member.Length == 0 ) return this.MaxVisibler;
			
			AIScoreRank max = this.MaxVisibler;
			foreach ( Soldier sol in this.Member )
			{
				if ( !sol.GetRoler().AutoFindEnemy ) continue;
				max.CheckMax( sol, sol.aiScript.CanListenTarget( target ) );
			}
			return max;
		}

        /**
         * 任意の位置から最も可視性の高い隊員を返す
         */
		public virtual AIScoreRank MaxVisibleToTarget(Vector3 pos)
		{
			// Position overload: there is no target to check, and scores come from CanSeePosition.
			MaxVisibler = new AIScoreRank( null, 0 );
			if ( this.Member.Length == 0 ) return MaxVisibler;
			
			AIScoreRank max = MaxVisibler;
			foreach ( Soldier sol in this.Member )
			{
				if ( !sol.GetRoler().AutoFindEnemy ) continue;
				max.CheckMax( sol, sol.aiScript.CanSeePosition( pos ) );
			}
			return max;
		}

        /**
         * 未探知の敵リストを返す
         */
        public virtual EnemyList GetUnknownTarget()
        {
            // Picks the partly detected enemy with the highest known strictly between 0.4 and 1,
            // skipping any that ever reached maxknown 1. Ties keep the earlier entry. Example:
            // known 0.3, 0.7, and 0.9 with maxknown 1.2 returns the 0.7 entry; the result is null
            // when none qualify.
            EnemyList ret = null;
            float max = 0;
            foreach( EnemyList e in this.TargetEnemy )
            {
            	if ( e == null ) break;
            	if ( e.known >= 1f ) continue; // 検出済みは無視
            	if ( e.known <= 0.4f ) continue;
            	if ( e.maxknown >= 1f ) continue;
            	if ( max >= e.known ) continue;
            	max = e.known;
            	ret = e;
            }
            return ret;
        }
        
        public virtual bool IsSomeoneTargeting( EnemyList target )
        {
        	// Compares each member's AimTarget by reference; members without an AI script are
        	// skipped.
        	foreach ( Soldier s in this.Member )
        	{
        		if ( !s.aiScript ) continue;
        		if ( s.aiScript.AimTarget == null ) continue;
        		if ( s.aiScript.AimTarget == target )  return true;
        	}
        	return false;
        }

        /**
         * 敵の位置を記録する
         */
        public virtual void UpdateEnemyPositions()
        {
        	// The mean starts as the squad position and stays there when the table is empty. Each
        	// live entry is extrapolated to Time.time and folded into a running mean, mean =
        	// (mean*i + p)/(i+1); x-values 0, 3, 6 give 0, then 1.5, then 3. The loop returns at
        	// the first empty or GameObject-less entry.
        	this.TargetEnemyMeanPosition = this.position;
            for( int i = 0; i < this.TargetEnemy.Length; i++ )
            {
            	if ( this.TargetEnemy[i] == null ) return;
            	if ( this.TargetEnemy[i].gameObject == null ) return;
                this.TargetEnemyPosition[ i ] = new Vector3S( this.TargetEnemy[i].GetEstimatePosition( Time.time ) );
                if ( i == 0 )
                {
                	this.TargetEnemyMeanPosition = this.TargetEnemyPosition[i];
                }
                else this.TargetEnemyMeanPosition = new Vector3S (
                	( this.TargetEnemyMeanPosition.ToV3() * i + this.TargetEnemyPosition[i].ToV3() ) / ( i + 1 )
                );
            }
        }
        
        public virtual bool MarkNeutralize( EnemyList e )
        {
        	// Recounts only when the neutralize flag actually changes, since CountEnemy skips
        	// neutralized entries.
        	if ( e.MarkNeutralize() )
        	{
        		this.CountEnemy();
        		return true;
        	}
        	else
        	{
        		return false;
        	}
        }
        
        public virtual bool DeMarkNeutralize( EnemyList e )
        {
        	if ( e.DeMarkNeutralize() )
        	{
        		this.CountEnemy();
        		return true;
        	}
        	else
        	{
        		return false;
        	}
        }
        
        /// <summary>
        /// Names compared with the in-game name of a target's soldier.
        /// </summary>
        public string[] highValueTargets;
        public virtual bool IsHighValueTarget( EnemyList target )
        {
	        foreach( string name in this.highValueTargets )
	        {
	        	// Requires target.fpsRoler and its soldier to be set.
	        	if ( target.fpsRoler.soldier.ingameName == name ) return true;
	        }
	        return false;
        }

        public virtual void CheckTarget(EnemyList e)
        {
        	// Only one check-target detour runs at a time, so calls made while checking are
        	// ignored. The detour's nextWPIndex is the current mission index, so GetNextWayPoint
        	// returns to the route afterwards.
        	if ( this.CurrentWayPoint.Mission != AIMission.CheckTarget )
        	{
        		this.CurrentWayPoint = new AISquadWayPoint( e.gameObject.transform.position, AIMission.CheckTarget, e.fpsRoler.soldier );
        		this.CurrentWayPoint.nextWPIndex = this.CurrentMissionIndex;
        	}
        }
        
        public virtual Soldier GetLowestRank()
        {
        	// Returns the member with the lowest numeric rank. Only strictly higher ranks are
        	// skipped, so the last of equal ranks wins, e.g. ranks [1,0,0] return index 2. Returns
        	// null for an empty squad.
        	Soldier ret = null;
        	foreach( Soldier sol in this.Member )
        	{
        		if ( ret == null )
        		{
        			ret = sol;
        			continue;
        		}
        		if ( (int)sol.rank > (int)ret.rank )
        		{
        			continue;
        		}
        		ret = sol;
        	}
        	return ret;
        }
        
        public virtual EnemyList GetEnemy( Soldier target )
        {
        	// Matches by the Soldier held in each entry's role manager, scanning up to the first
        	// empty or GameObject-less slot.
        	foreach( EnemyList e in this.TargetEnemy )
        	{
        		if ( e == null ) break;
        		if ( e.gameObject == null ) break;
        		if ( e.fpsRoler.soldier == target )
        		{
        			return e;
        		}
        	}
        	return null;
        }
        
        public virtual AISquadWayPoint GetNextWayPoint()
        {
        	// nextWPIndex must be a valid index into WayPoints.
        	return this.WayPoints[this.CurrentWayPoint.nextWPIndex];
        }
        
        [System.NonSerialized]
        private int ret;
        [System.NonSerialized]
        private float tmpFloat;
        /// <summary>
        /// Result object of the latest MaxVisibleToTarget or MaxListenableToTarget call.
        /// </summary>
        [System.NonSerialized]
        private AIScoreRank MaxVisibler;
        [System.NonSerialized]
	    private EnemyList tmpEnemy;
        [System.NonSerialized]
        private UnityEngine.Vector3[] retVecs;
        [System.NonSerialized]
        private bool tmpBool;
}

/// <summary>
/// Running maximum for the squad's Max* queries. CheckMax replaces owner and score only for a
/// strictly larger score, so the first of equal scores is kept, and a start of 0 rejects zero or
/// negative scores.
/// </summary>
[System.Serializable]
public class AIScoreRank
{
	public Soldier owner;

	public float score;
	public AIScoreRank( Soldier rival, float s )
	{
		this.owner = rival;
		this.score = s;
	}

	public virtual void CheckMax( Soldier rival, float s )
	{
		if ( s > this.score )
		{
			this.owner = rival;
			this.score = s;
		}
	}
}
