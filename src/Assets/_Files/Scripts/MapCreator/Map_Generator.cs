/*
 * Holds a partial MonoBehaviour's public, Inspector-editable fields: prefab references, two float
 * size values, two integer map dimensions, a player object and an untyped data slot.
 */
using UnityEngine;

[System.Serializable]
public partial class Map_Generator : MonoBehaviour {
	public GameObject stop;
	public GameObject straight;
	public GameObject curve;
	public GameObject threeWay;
	public GameObject fourWay;
	public GameObject StiarUp;
	public GameObject StiarDown;
	public GameObject smallRoom;
	public GameObject start;
	public GameObject savePoint;
	public GameObject goal;
	public GameObject BigRoom;
	public GameObject BigRoomWall;
	public GameObject BigRoomDoor;
	public GameObject HugeRoomFloor;
	public GameObject HugeRoomRoof;
	public GameObject HugeRoomBridge;
	public GameObject HugeRoomCatWalk;
	public GameObject HugeRoomWall;
	public GameObject HugeRoomDoor;
	public GameObject FloorContainer;
	
	public float partsHeight = 10.0f;
	public float partsWidth = 15.0f;
	/// <summary>
	/// Both map dimensions default to 10 unless they are changed in the Inspector.
	/// </summary>
	public int mapHeight = 10;
	public int mapWidth = 10;
	
	public GameObject player;
	
	/// <summary>
	/// Typed as object and starting at null, so anything reading it must check for null and cast
	/// it.
	/// </summary>
	public object mapdata = null;
	
	public GameObject WhenThisNotActive;
}
