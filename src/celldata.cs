/*
 * Serializable record for one generated level cell. It holds the cell's prefab and placement, grid
 * coordinate and angle, room and huge-room flags, and distances from start and goal. It also holds
 * special-cell flags, open ways in six directions, and the object built from the cell.
 */
using System;
using UnityEngine;

[Serializable]
public class celldata
{
	public string title;

	public GameObject prefab;

	public Vector3 pos = default(Vector3);

	public Vector3 Grid = default(Vector3);

	public float Angle;

	public bool HasWay;

	public bool IsRoom;

	public bool IsHugeRoom;

	public bool IsHugeRoomFloor;

	public Vector3 FloorOfThis = default(Vector3);

	public bool IsHugeRoomRoof;

	public int distanceFromStart;

	public int distanceFromGoal;

	public bool IsStart;

	public bool IsSavePoint;

	public bool IsGoal;

	public bool WayUp;

	public bool WayDown;

	public bool WayNorth;

	public bool WayEast;

	public bool WaySouth;

	public bool WayWest;

	public GameObject GeneratedGameObject;
}
