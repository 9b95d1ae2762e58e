/*
 * Holds one guard position and its settings; GetGuardDirVector3 turns the yaw GuardDirection, in
 * degrees, into a horizontal unit vector, e.g. 90 gives +X.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
[Serializable]
public class GuardPoint
{
	public Vector3 Position;
	public float GuardDirection;
	public float GuardDistance;
	public float GuardAngle;
	public bool StandWhenFire;
	public bool isCorner;
	public int groupID;
	public int id;
	public GameObject usedBy;
	public GuardPoint()
	{
		groupID = -1;
	}
	public virtual Vector3 GetGuardDirVector3()
	{
		return Quaternion.Euler(0, GuardDirection, 0) * Vector3.forward;
	}
}
