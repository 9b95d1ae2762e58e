/*
 * Serializable squad waypoint: a saved position with a mission, a target soldier, and combat and
 * behaviour modes attached. One constructor makes move points with the given modes; the other
 * makes mission points that leave both modes as NoChange. GetCopy clones a waypoint against
 * another soldier list.
 */
using UnityEngine;

/**
 * 分隊のウェイポイント
 */
[System.Serializable]
public class AISquadWayPoint
{
	public Vector3S position;
	// この距離まで近づけば到達 (AISquad.GetCurrentMoveTargetはその半分を到達半径にする)
	public float CompleteDistance = 4f;
	public AIMission Mission;
	public Soldier MissionTarget;
	public AICombatMode CombatMode;
	public AIBehaviorMode BehaviorMode;
	public int nextWPIndex;

	public AISquadWayPoint( Vector3 pos, AICombatMode combatMode, AIBehaviorMode behaviorMode )
	{
		this.position = new Vector3S( pos );
		this.Mission = AIMission.Move;
		this.CombatMode = combatMode;
		this.BehaviorMode = behaviorMode;
	}

	public AISquadWayPoint( Vector3 pos, AIMission mission, Soldier target )
	{
		this.position = new Vector3S( pos );
		this.Mission = mission;
		this.MissionTarget = target;
		this.CombatMode = AICombatMode.NoChange;
		this.BehaviorMode = AIBehaviorMode.NoChange;
	}

	/**
	 * 複製して、MissionTargetをsolsの同じidの兵士につなぎ直す
	 */
	public virtual AISquadWayPoint GetCopy( Soldier[] sols )
	{
		// MemberwiseClone shares references, so position is rebuilt to keep the copy independent.
		// MissionTarget keeps the old soldier unless sols holds one with the same id.
		AISquadWayPoint ret = (AISquadWayPoint)this.MemberwiseClone();
		ret.position = new Vector3S( this.position.ToV3() );
		if ( this.MissionTarget != null && sols != null )
		{
			foreach ( Soldier s in sols )
			{
				if ( s != null && s.id == this.MissionTarget.id )
				{
					ret.MissionTarget = s;
					break;
				}
			}
		}
		return ret;
	}
}
