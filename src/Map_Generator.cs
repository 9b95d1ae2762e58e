using UnityEngine;
using System;
using JsArray = UnityScript.Lang.Array;

public partial class Map_Generator : MonoBehaviour
{
	private celldata CellAt(object x, object y, object z)
	{
		return (celldata)((JsArray)((JsArray)((JsArray)mapdata)[Convert.ToInt32(x)])[Convert.ToInt32(y)])[Convert.ToInt32(z)];
	}

	private celldata CellAt(Vector3 grid)
	{
		return CellAt(grid.x, grid.y, grid.z);
	}

	public virtual void Awake()
	{
		float time;
		JsArray wayLess;
		int tryGenerate;
		int z;
		int x;
		Vector3 floorStartPos;
		int floor;
		Vector4 furthArea;
		JsArray passed;
		int growIndex;
		JsArray digResult;
		int digCount;
		int y;
		Vector3 roomCell;
		GameObject instObj;
		GameObject floorObject;
		if (@enabled){
			UnityEngine.Random.seed = GameManager.MapSeed;
			mapWidth = 5;
			Debug.Log("Map Seed is " + UnityEngine.Random.seed);
			time = Time.realtimeSinceStartup;
			wayLess = new JsArray();
			mapdata = new JsArray(mapWidth);
			tryGenerate = 0;
			for (; tryGenerate < mapWidth; (tryGenerate)++) {
				((JsArray)mapdata)[tryGenerate] = new JsArray(mapHeight);
				z = 0;
				for (; z < mapHeight; (z)++) {
					((JsArray)((JsArray)mapdata)[tryGenerate])[z] = new JsArray(mapWidth);
					x = 0;
					for (; x < mapWidth; (x)++) {
						((JsArray)((JsArray)((JsArray)mapdata)[tryGenerate])[z])[x] = new celldata();
						CellAt(tryGenerate, z, x).pos = new Vector3((tryGenerate) * partsWidth, (z) * partsHeight, (x) * partsWidth);
						CellAt(tryGenerate, z, x).Grid = new Vector3(tryGenerate, z, x);
						CellAt(tryGenerate, z, x).IsHugeRoomFloor = true;
					}
				}
			}
			floorStartPos = new Vector3(UnityEngine.Random.Range(0, mapWidth), 0, UnityEngine.Random.Range(0, mapWidth));
			CellAt(floorStartPos.x, floorStartPos.y, floorStartPos.z).IsStart = true;
			CellAt(floorStartPos.x, floorStartPos.y, floorStartPos.z).distanceFromStart = 0;
			wayLess.push(new Vector3(floorStartPos.x, floorStartPos.y, floorStartPos.z));
			floor = 0;
			for (; floor < mapHeight; (floor)++) {
				furthArea = new Vector4(-1, -1, -1, 0);
				passed = new JsArray();
				while (wayLess.length > 0)
{
					growIndex = UnityEngine.Random.Range(0, wayLess.length - 1);
					digResult = new JsArray(new object[]{true, ((Vector3)wayLess[growIndex]).x, ((Vector3)wayLess[growIndex]).y, ((Vector3)wayLess[growIndex]).z});
					digCount = 0;
					while (Convert.ToBoolean(digResult[0]))
{
						digResult = DigCheck(digResult[1], digResult[2], digResult[3]);
						if (Convert.ToBoolean(digResult[0]))
{
							wayLess.push(new Vector3(Convert.ToSingle(digResult[1]), Convert.ToSingle(digResult[2]), Convert.ToSingle(digResult[3])));
							(digCount)++;
							if (furthArea.w <= CellAt(digResult[1], digResult[2], digResult[3]).distanceFromStart) furthArea = new Vector4(Convert.ToSingle(digResult[1]), Convert.ToSingle(digResult[2]), Convert.ToSingle(digResult[3]), CellAt(digResult[1], digResult[2], digResult[3]).distanceFromStart);
						}
					}
					if (digCount == 0 || CellAt((Vector3)wayLess[growIndex]).IsStart || CellAt((Vector3)wayLess[growIndex]).WayDown) wayLess.splice(growIndex, 1);
					if (digCount > 0) passed.push(new Vector3(Convert.ToSingle(digResult[1]), Convert.ToSingle(digResult[2]), Convert.ToSingle(digResult[3])));
				}
				CellAt(furthArea.x, furthArea.y, furthArea.z).distanceFromGoal = 0;
				CheckDistance(furthArea.x, furthArea.y, furthArea.z);
				if (floor == 0 && mapHeight > 1)
{
					CellAt(furthArea.x, furthArea.y, furthArea.z).WayUp = true;
					CellAt(furthArea.x, furthArea.y + 1, furthArea.z).WayDown = true;
					wayLess.push(new Vector3(furthArea.x, furthArea.y + 1, furthArea.z));
				}
				else if (floor == mapHeight - 1) CellAt(furthArea.x, furthArea.y, furthArea.z).IsGoal = true;
				else {
					CellAt(furthArea.x, furthArea.y, furthArea.z).WayUp = true;
					CellAt(furthArea.x, furthArea.y + 1, furthArea.z).WayDown = true;
					wayLess.push(new Vector3(furthArea.x, furthArea.y + 1, furthArea.z));
				}
				float score;
				JsArray scoreTerms;
				int scoreIndex;
				score = 0;
				scoreTerms = null;
				Vector4 savePointLog;
				savePointLog = default(Vector4);
				if (floor > 0)
{
					savePointLog = new Vector4(-1, -1, -1, -1);
					z = 0;
					for (; z < passed.length; (z)++){
						if (!(CellAt((Vector3)passed[z]).WayUp) && !(CellAt((Vector3)passed[z]).WayDown) && !(CellAt((Vector3)passed[z]).IsGoal) && !(CellAt((Vector3)passed[z]).IsSavePoint))
						{
							scoreTerms = new JsArray();
							scoreTerms.push(furthArea.w - CellAt((Vector3)passed[z]).distanceFromStart);
							score = 0;
							scoreIndex = 0;
							for (; scoreIndex < scoreTerms.length; (scoreIndex)++){
								score = score + Convert.ToSingle(scoreTerms[scoreIndex]);
							}
							if (score > savePointLog.w) savePointLog = new Vector4(((Vector3)passed[z]).x, ((Vector3)passed[z]).y, ((Vector3)passed[z]).z, score);
						}
					}
					if (savePointLog.w >= 0)
{
						CellAt(savePointLog.x, savePointLog.y, savePointLog.z).IsSavePoint = true;
						CellAt(savePointLog.x, savePointLog.y, savePointLog.z).title = "near Start";
					}
				}
				if (mapWidth > 5)
{
					savePointLog = new Vector4(-1, -1, -1, -1);
					z = 0;
					for (; z < passed.length; (z)++){
						if (!(CellAt((Vector3)passed[z]).WayUp) && !(CellAt((Vector3)passed[z]).WayDown) && !(CellAt((Vector3)passed[z]).IsGoal) && !(CellAt((Vector3)passed[z]).IsSavePoint))
						{
							scoreTerms = new JsArray();
							scoreTerms.push(furthArea.w - CellAt((Vector3)passed[z]).distanceFromStart);
							scoreTerms.push(furthArea.w - CellAt((Vector3)passed[z]).distanceFromGoal);
							scoreTerms.push(furthArea.w - Mathf.Abs(CellAt((Vector3)passed[z]).distanceFromStart - CellAt((Vector3)passed[z]).distanceFromGoal));
							score = 0;
							scoreIndex = 0;
							for (; scoreIndex < scoreTerms.length; (scoreIndex)++){
								score = score + Convert.ToSingle(scoreTerms[scoreIndex]);
							}
							if (score > savePointLog.w) savePointLog = new Vector4(((Vector3)passed[z]).x, ((Vector3)passed[z]).y, ((Vector3)passed[z]).z, score);
						}
					}
					if (savePointLog.w >= 0)
{
						CellAt(savePointLog.x, savePointLog.y, savePointLog.z).IsSavePoint = true;
						CellAt(savePointLog.x, savePointLog.y, savePointLog.z).title = "intermediate point S" + (CellAt(savePointLog.x, savePointLog.y, savePointLog.z).distanceFromStart) + " G" + (CellAt(savePointLog.x, savePointLog.y, savePointLog.z).distanceFromGoal);
					}
					if (!(furthArea.w >= mapWidth * mapWidth * 0.5f))
{
						savePointLog = new Vector4(-1, -1, -1, -1);
						z = 0;
						for (; z < passed.length; (z)++){
							if (!(CellAt((Vector3)passed[z]).WayUp) && !(CellAt((Vector3)passed[z]).WayDown) && !(CellAt((Vector3)passed[z]).IsGoal) && !(CellAt((Vector3)passed[z]).IsSavePoint))
							{
								scoreTerms = new JsArray();
								scoreTerms.push(CellAt((Vector3)passed[z]).distanceFromStart);
								scoreTerms.push(CellAt((Vector3)passed[z]).distanceFromGoal);
								score = 0;
								scoreIndex = 0;
								for (; scoreIndex < scoreTerms.length; (scoreIndex)++){
									score = score + Convert.ToSingle(scoreTerms[scoreIndex]);
								}
								if (score > savePointLog.w) savePointLog = new Vector4(((Vector3)passed[z]).x, ((Vector3)passed[z]).y, ((Vector3)passed[z]).z, score);
							}
						}
						if (savePointLog.w >= 0)
{
							CellAt(savePointLog.x, savePointLog.y, savePointLog.z).IsSavePoint = true;
							CellAt(savePointLog.x, savePointLog.y, savePointLog.z).title = "BackSide";
						}
					}
					else {
						savePointLog = new Vector4(-1, -1, -1, -1);
						z = 0;
						for (; z < passed.length; (z)++){
							if (!(CellAt((Vector3)passed[z]).WayUp) && !(CellAt((Vector3)passed[z]).WayDown) && !(CellAt((Vector3)passed[z]).IsGoal) && !(CellAt((Vector3)passed[z]).IsSavePoint))
							{
								scoreTerms = new JsArray();
								scoreTerms.push(furthArea.w - CellAt((Vector3)passed[z]).distanceFromStart);
								scoreTerms.push(furthArea.w - CellAt((Vector3)passed[z]).distanceFromGoal);
								scoreTerms.push(furthArea.w - Mathf.Abs(CellAt((Vector3)passed[z]).distanceFromStart - CellAt((Vector3)passed[z]).distanceFromGoal * 2));
								score = 0;
								scoreIndex = 0;
								for (; scoreIndex < scoreTerms.length; (scoreIndex)++){
									score = score + Convert.ToSingle(scoreTerms[scoreIndex]);
								}
								if (score > savePointLog.w) savePointLog = new Vector4(((Vector3)passed[z]).x, ((Vector3)passed[z]).y, ((Vector3)passed[z]).z, score);
							}
						}
						if (savePointLog.w >= 0)
{
							CellAt(savePointLog.x, savePointLog.y, savePointLog.z).IsSavePoint = true;
							CellAt(savePointLog.x, savePointLog.y, savePointLog.z).title = "near Goal";
						}
					}
				}
			}
			x = 0;
			floor = 0;
			for (; floor < mapHeight; (floor)++) {
				y = UnityEngine.Random.Range(1, (mapWidth) / 2);
				z = 0;
				for (; z < y; (z)++) {
					roomCell = new Vector3(UnityEngine.Random.Range(1, mapWidth - 1), floor, UnityEngine.Random.Range(1, mapWidth - 1));
					if (!(CellAt(roomCell.x, roomCell.y, roomCell.z).IsStart) && !(CellAt(roomCell.x, roomCell.y, roomCell.z).IsGoal) && !(CellAt(roomCell.x, roomCell.y, roomCell.z).IsSavePoint) && !(CellAt(roomCell.x, roomCell.y, roomCell.z).WayUp) && !(CellAt(roomCell.x, roomCell.y, roomCell.z).WayDown) && !(CellAt(roomCell.x + 1, roomCell.y, roomCell.z).IsRoom) && !(CellAt(roomCell.x - 1, roomCell.y, roomCell.z).IsRoom) && !(CellAt(roomCell.x, roomCell.y, roomCell.z + 1).IsRoom) && !(CellAt(roomCell.x, roomCell.y, roomCell.z - 1).IsRoom))if (!(roomCell.y <= 0)) if (CellAt(roomCell.x, roomCell.y - 1, roomCell.z).IsRoom || CellAt(roomCell.x, roomCell.y - 1, roomCell.z).IsHugeRoom)
{
						CellAt(roomCell.x, roomCell.y - 1, roomCell.z).IsRoom = false;
						CellAt(roomCell.x, roomCell.y, roomCell.z).IsRoom = false;
						CellAt(roomCell.x, roomCell.y - 1, roomCell.z).IsHugeRoom = true;
						CellAt(roomCell.x, roomCell.y, roomCell.z).IsHugeRoom = true;
						CellAt(roomCell.x, roomCell.y - 1, roomCell.z).IsHugeRoomRoof = false;
						CellAt(roomCell.x, roomCell.y, roomCell.z).IsHugeRoomFloor = false;
						CellAt(roomCell.x, roomCell.y, roomCell.z).IsHugeRoomRoof = true;
						CellAt(roomCell.x, roomCell.y, roomCell.z).FloorOfThis = CellAt(roomCell.x, roomCell.y - 1, roomCell.z).FloorOfThis;
						CellAt(roomCell.x, roomCell.y, roomCell.z).title = CellAt(roomCell.x, roomCell.y, roomCell.z).FloorOfThis.ToString();
					}
					else {
						CellAt(roomCell.x, roomCell.y, roomCell.z).IsRoom = true;
						CellAt(roomCell.x, roomCell.y, roomCell.z).FloorOfThis = new Vector3(roomCell.x, roomCell.y, roomCell.z);
						CellAt(roomCell.x, roomCell.y, roomCell.z).title = CellAt(roomCell.x, roomCell.y, roomCell.z).FloorOfThis.ToString();
					}
					else {
						CellAt(roomCell.x, roomCell.y, roomCell.z).IsRoom = true;
						CellAt(roomCell.x, roomCell.y, roomCell.z).FloorOfThis = new Vector3(roomCell.x, roomCell.y, roomCell.z);
						CellAt(roomCell.x, roomCell.y, roomCell.z).title = CellAt(roomCell.x, roomCell.y, roomCell.z).FloorOfThis.ToString();
					}
				}
				(x)++;
			}
			floor = 0;
			for (; floor < mapHeight; (floor)++) {
				floorObject = (GameObject)Instantiate(FloorContainer, new Vector3(0, (floor) * partsHeight, 0), Quaternion.Euler(0, 0, 0));
				floorObject.transform.parent = transform;
				floorObject.name = "Floor" + (floor);
				tryGenerate = 0;
				for (; tryGenerate < mapWidth; (tryGenerate)++) {
					z = 0;
					for (; z < mapWidth; (z)++) {
						if (CellAt(tryGenerate, floor, z).IsStart)
{
							if (CellAt(tryGenerate, floor, z).WayNorth && !(CellAt(tryGenerate, floor, z).WayEast) && !(CellAt(tryGenerate, floor, z).WaySouth) && !(CellAt(tryGenerate, floor, z).WayWest))
							{
								CellAt(tryGenerate, floor, z).prefab = start;
								CellAt(tryGenerate, floor, z).Angle = 0;
							}
							else if (!(CellAt(tryGenerate, floor, z).WayNorth) && CellAt(tryGenerate, floor, z).WayEast && !(CellAt(tryGenerate, floor, z).WaySouth) && !(CellAt(tryGenerate, floor, z).WayWest))
							{
								CellAt(tryGenerate, floor, z).prefab = start;
								CellAt(tryGenerate, floor, z).Angle = 90;
							}
							else if (!(CellAt(tryGenerate, floor, z).WayNorth) && !(CellAt(tryGenerate, floor, z).WayEast) && CellAt(tryGenerate, floor, z).WaySouth && !(CellAt(tryGenerate, floor, z).WayWest))
							{
								CellAt(tryGenerate, floor, z).prefab = start;
								CellAt(tryGenerate, floor, z).Angle = 180;
							}
							else if (!(CellAt(tryGenerate, floor, z).WayNorth) && !(CellAt(tryGenerate, floor, z).WayEast) && !(CellAt(tryGenerate, floor, z).WaySouth) && CellAt(tryGenerate, floor, z).WayWest)
							{
								CellAt(tryGenerate, floor, z).prefab = start;
								CellAt(tryGenerate, floor, z).Angle = -90;
							}
						}
						else if ((CellAt(tryGenerate, floor, z).IsSavePoint))
{
							if (CellAt(tryGenerate, floor, z).WayNorth && !(CellAt(tryGenerate, floor, z).WayEast) && !(CellAt(tryGenerate, floor, z).WaySouth) && !(CellAt(tryGenerate, floor, z).WayWest))
							{
								CellAt(tryGenerate, floor, z).prefab = savePoint;
								CellAt(tryGenerate, floor, z).Angle = 0;
							}
							else if (!(CellAt(tryGenerate, floor, z).WayNorth) && CellAt(tryGenerate, floor, z).WayEast && !(CellAt(tryGenerate, floor, z).WaySouth) && !(CellAt(tryGenerate, floor, z).WayWest))
							{
								CellAt(tryGenerate, floor, z).prefab = savePoint;
								CellAt(tryGenerate, floor, z).Angle = 90;
							}
							else if (!(CellAt(tryGenerate, floor, z).WayNorth) && !(CellAt(tryGenerate, floor, z).WayEast) && CellAt(tryGenerate, floor, z).WaySouth && !(CellAt(tryGenerate, floor, z).WayWest))
							{
								CellAt(tryGenerate, floor, z).prefab = savePoint;
								CellAt(tryGenerate, floor, z).Angle = 180;
							}
							else if (!(CellAt(tryGenerate, floor, z).WayNorth) && !(CellAt(tryGenerate, floor, z).WayEast) && !(CellAt(tryGenerate, floor, z).WaySouth) && CellAt(tryGenerate, floor, z).WayWest)
							{
								CellAt(tryGenerate, floor, z).prefab = savePoint;
								CellAt(tryGenerate, floor, z).Angle = -90;
							}
						}
						else if ((CellAt(tryGenerate, floor, z).IsGoal))
{
							if (CellAt(tryGenerate, floor, z).WayNorth && !(CellAt(tryGenerate, floor, z).WayEast) && !(CellAt(tryGenerate, floor, z).WaySouth) && !(CellAt(tryGenerate, floor, z).WayWest))
							{
								CellAt(tryGenerate, floor, z).prefab = goal;
								CellAt(tryGenerate, floor, z).Angle = 0;
							}
							else if (!(CellAt(tryGenerate, floor, z).WayNorth) && CellAt(tryGenerate, floor, z).WayEast && !(CellAt(tryGenerate, floor, z).WaySouth) && !(CellAt(tryGenerate, floor, z).WayWest))
							{
								CellAt(tryGenerate, floor, z).prefab = goal;
								CellAt(tryGenerate, floor, z).Angle = 90;
							}
							else if (!(CellAt(tryGenerate, floor, z).WayNorth) && !(CellAt(tryGenerate, floor, z).WayEast) && CellAt(tryGenerate, floor, z).WaySouth && !(CellAt(tryGenerate, floor, z).WayWest))
							{
								CellAt(tryGenerate, floor, z).prefab = goal;
								CellAt(tryGenerate, floor, z).Angle = 180;
							}
							else if (!(CellAt(tryGenerate, floor, z).WayNorth) && !(CellAt(tryGenerate, floor, z).WayEast) && !(CellAt(tryGenerate, floor, z).WaySouth) && CellAt(tryGenerate, floor, z).WayWest)
							{
								CellAt(tryGenerate, floor, z).prefab = goal;
								CellAt(tryGenerate, floor, z).Angle = -90;
							}
						}
						else if ((CellAt(tryGenerate, floor, z).WayUp))if (CellAt(tryGenerate, floor, z).WayNorth && !(CellAt(tryGenerate, floor, z).WayEast) && !(CellAt(tryGenerate, floor, z).WaySouth) && !(CellAt(tryGenerate, floor, z).WayWest))
							{
								CellAt(tryGenerate, floor, z).prefab = StiarUp;
								CellAt(tryGenerate, floor, z).Angle = 0;
							}
							else if (!(CellAt(tryGenerate, floor, z).WayNorth) && CellAt(tryGenerate, floor, z).WayEast && !(CellAt(tryGenerate, floor, z).WaySouth) && !(CellAt(tryGenerate, floor, z).WayWest))
							{
								CellAt(tryGenerate, floor, z).prefab = StiarUp;
								CellAt(tryGenerate, floor, z).Angle = 90;
							}
							else if (!(CellAt(tryGenerate, floor, z).WayNorth) && !(CellAt(tryGenerate, floor, z).WayEast) && CellAt(tryGenerate, floor, z).WaySouth && !(CellAt(tryGenerate, floor, z).WayWest))
							{
								CellAt(tryGenerate, floor, z).prefab = StiarUp;
								CellAt(tryGenerate, floor, z).Angle = 180;
							}
							else if (!(CellAt(tryGenerate, floor, z).WayNorth) && !(CellAt(tryGenerate, floor, z).WayEast) && !(CellAt(tryGenerate, floor, z).WaySouth) && CellAt(tryGenerate, floor, z).WayWest)
							{
								CellAt(tryGenerate, floor, z).prefab = StiarUp;
								CellAt(tryGenerate, floor, z).Angle = -90;
							}
							else {
								CellAt(tryGenerate, floor, z).prefab = null;
								CellAt(tryGenerate, floor, z).Angle = 0;
							}
						else if ((CellAt(tryGenerate, floor, z).WayDown))
{
							if (CellAt(tryGenerate, floor, z).WayNorth && !(CellAt(tryGenerate, floor, z).WayEast) && !(CellAt(tryGenerate, floor, z).WaySouth) && !(CellAt(tryGenerate, floor, z).WayWest))
							{
								CellAt(tryGenerate, floor, z).prefab = StiarDown;
								CellAt(tryGenerate, floor, z).Angle = 0;
							}
							else if (!(CellAt(tryGenerate, floor, z).WayNorth) && CellAt(tryGenerate, floor, z).WayEast && !(CellAt(tryGenerate, floor, z).WaySouth) && !(CellAt(tryGenerate, floor, z).WayWest))
							{
								CellAt(tryGenerate, floor, z).prefab = StiarDown;
								CellAt(tryGenerate, floor, z).Angle = 90;
							}
							else if (!(CellAt(tryGenerate, floor, z).WayNorth) && !(CellAt(tryGenerate, floor, z).WayEast) && CellAt(tryGenerate, floor, z).WaySouth && !(CellAt(tryGenerate, floor, z).WayWest))
							{
								CellAt(tryGenerate, floor, z).prefab = StiarDown;
								CellAt(tryGenerate, floor, z).Angle = 180;
							}
							else if (!(CellAt(tryGenerate, floor, z).WayNorth) && !(CellAt(tryGenerate, floor, z).WayEast) && !(CellAt(tryGenerate, floor, z).WaySouth) && CellAt(tryGenerate, floor, z).WayWest)
							{
								CellAt(tryGenerate, floor, z).prefab = StiarDown;
								CellAt(tryGenerate, floor, z).Angle = -90;
							}
						}
						else if ((CellAt(tryGenerate, floor, z).IsHugeRoom))if (CellAt(tryGenerate, floor, z).IsHugeRoomFloor)
							{
								CellAt(tryGenerate, floor, z).prefab = HugeRoomFloor;
							}
							else if (CellAt(tryGenerate, floor, z).WayNorth && !(CellAt(tryGenerate, floor, z).WayEast) && CellAt(tryGenerate, floor, z).WaySouth && !(CellAt(tryGenerate, floor, z).WayWest))
							{
								CellAt(tryGenerate, floor, z).prefab = HugeRoomBridge;
								CellAt(tryGenerate, floor, z).Angle = 0;
							}
							else if (!(CellAt(tryGenerate, floor, z).WayNorth) && CellAt(tryGenerate, floor, z).WayEast && !(CellAt(tryGenerate, floor, z).WaySouth) && CellAt(tryGenerate, floor, z).WayWest)
							{
								CellAt(tryGenerate, floor, z).prefab = HugeRoomBridge;
								CellAt(tryGenerate, floor, z).Angle = 90;
							}
							else {
								CellAt(tryGenerate, floor, z).prefab = HugeRoomCatWalk;
								CellAt(tryGenerate, floor, z).Angle = 0;
							}
						else if ((CellAt(tryGenerate, floor, z).IsRoom))CellAt(tryGenerate, floor, z).prefab = BigRoom;
						else if (CellAt(tryGenerate, floor, z).WayNorth && !(CellAt(tryGenerate, floor, z).WayEast) && !(CellAt(tryGenerate, floor, z).WaySouth) && !(CellAt(tryGenerate, floor, z).WayWest))
						{
							CellAt(tryGenerate, floor, z).prefab = stop;
							CellAt(tryGenerate, floor, z).Angle = 0;
						}
						else if (!(CellAt(tryGenerate, floor, z).WayNorth) && CellAt(tryGenerate, floor, z).WayEast && !(CellAt(tryGenerate, floor, z).WaySouth) && !(CellAt(tryGenerate, floor, z).WayWest))
						{
							CellAt(tryGenerate, floor, z).prefab = stop;
							CellAt(tryGenerate, floor, z).Angle = 90;
						}
						else if (!(CellAt(tryGenerate, floor, z).WayNorth) && !(CellAt(tryGenerate, floor, z).WayEast) && CellAt(tryGenerate, floor, z).WaySouth && !(CellAt(tryGenerate, floor, z).WayWest))
						{
							CellAt(tryGenerate, floor, z).prefab = stop;
							CellAt(tryGenerate, floor, z).Angle = 180;
						}
						else if (!(CellAt(tryGenerate, floor, z).WayNorth) && !(CellAt(tryGenerate, floor, z).WayEast) && !(CellAt(tryGenerate, floor, z).WaySouth) && CellAt(tryGenerate, floor, z).WayWest)
						{
							CellAt(tryGenerate, floor, z).prefab = stop;
							CellAt(tryGenerate, floor, z).Angle = -90;
						}
						else if (CellAt(tryGenerate, floor, z).WayNorth && CellAt(tryGenerate, floor, z).WayEast && !(CellAt(tryGenerate, floor, z).WaySouth) && !(CellAt(tryGenerate, floor, z).WayWest))
						{
							CellAt(tryGenerate, floor, z).prefab = curve;
							CellAt(tryGenerate, floor, z).Angle = 90;
						}
						else if (CellAt(tryGenerate, floor, z).WayNorth && !(CellAt(tryGenerate, floor, z).WayEast) && CellAt(tryGenerate, floor, z).WaySouth && !(CellAt(tryGenerate, floor, z).WayWest))
						{
							CellAt(tryGenerate, floor, z).prefab = straight;
							CellAt(tryGenerate, floor, z).Angle = 0;
						}
						else if (CellAt(tryGenerate, floor, z).WayNorth && !(CellAt(tryGenerate, floor, z).WayEast) && !(CellAt(tryGenerate, floor, z).WaySouth) && CellAt(tryGenerate, floor, z).WayWest)
						{
							CellAt(tryGenerate, floor, z).prefab = curve;
							CellAt(tryGenerate, floor, z).Angle = 0;
						}
						else if (!(CellAt(tryGenerate, floor, z).WayNorth) && CellAt(tryGenerate, floor, z).WayEast && CellAt(tryGenerate, floor, z).WaySouth && !(CellAt(tryGenerate, floor, z).WayWest))
						{
							CellAt(tryGenerate, floor, z).prefab = curve;
							CellAt(tryGenerate, floor, z).Angle = 180;
						}
						else if (!(CellAt(tryGenerate, floor, z).WayNorth) && CellAt(tryGenerate, floor, z).WayEast && !(CellAt(tryGenerate, floor, z).WaySouth) && CellAt(tryGenerate, floor, z).WayWest)
						{
							CellAt(tryGenerate, floor, z).prefab = straight;
							CellAt(tryGenerate, floor, z).Angle = 90;
						}
						else if (!(CellAt(tryGenerate, floor, z).WayNorth) && !(CellAt(tryGenerate, floor, z).WayEast) && CellAt(tryGenerate, floor, z).WaySouth && CellAt(tryGenerate, floor, z).WayWest)
						{
							CellAt(tryGenerate, floor, z).prefab = curve;
							CellAt(tryGenerate, floor, z).Angle = -90;
						}
						else if (!(CellAt(tryGenerate, floor, z).WayNorth) && CellAt(tryGenerate, floor, z).WayEast && CellAt(tryGenerate, floor, z).WaySouth && CellAt(tryGenerate, floor, z).WayWest)
						{
							CellAt(tryGenerate, floor, z).prefab = threeWay;
							CellAt(tryGenerate, floor, z).Angle = -90;
						}
						else if (CellAt(tryGenerate, floor, z).WayNorth && !(CellAt(tryGenerate, floor, z).WayEast) && CellAt(tryGenerate, floor, z).WaySouth && CellAt(tryGenerate, floor, z).WayWest)
						{
							CellAt(tryGenerate, floor, z).prefab = threeWay;
							CellAt(tryGenerate, floor, z).Angle = 0;
						}
						else if (CellAt(tryGenerate, floor, z).WayNorth && CellAt(tryGenerate, floor, z).WayEast && !(CellAt(tryGenerate, floor, z).WaySouth) && CellAt(tryGenerate, floor, z).WayWest)
						{
							CellAt(tryGenerate, floor, z).prefab = threeWay;
							CellAt(tryGenerate, floor, z).Angle = 90;
						}
						else if (CellAt(tryGenerate, floor, z).WayNorth && CellAt(tryGenerate, floor, z).WayEast && CellAt(tryGenerate, floor, z).WaySouth && !(CellAt(tryGenerate, floor, z).WayWest))
						{
							CellAt(tryGenerate, floor, z).prefab = threeWay;
							CellAt(tryGenerate, floor, z).Angle = 180;
						}
						else if (CellAt(tryGenerate, floor, z).WayNorth && CellAt(tryGenerate, floor, z).WayEast && CellAt(tryGenerate, floor, z).WaySouth && CellAt(tryGenerate, floor, z).WayWest)
						{
							CellAt(tryGenerate, floor, z).prefab = fourWay;
							CellAt(tryGenerate, floor, z).Angle = 0;
						}
						else {
							CellAt(tryGenerate, floor, z).prefab = null;
							CellAt(tryGenerate, floor, z).Angle = 0;
						}
						instObj = null;
						if ((CellAt(tryGenerate, floor, z).prefab))
{
							if (CellAt(tryGenerate, floor, z).IsHugeRoom)
							{
								instObj = (GameObject)Instantiate(CellAt(tryGenerate, floor, z).prefab, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, CellAt(tryGenerate, floor, z).Angle, 0));
								GameObject partObj;
								partObj = null;
								if (CellAt(tryGenerate, floor, z).IsHugeRoomRoof)
								{
									partObj = (GameObject)Instantiate(HugeRoomRoof, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, 180, 0));
									partObj.transform.parent = instObj.transform;
									if (CellAt(tryGenerate, floor, z).WayNorth)
									{
										partObj = (GameObject)Instantiate(BigRoomDoor, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, 180, 0));
										partObj.transform.parent = instObj.transform;
									}
									else
{
										partObj = (GameObject)Instantiate(BigRoomWall, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, 180, 0));
										partObj.transform.parent = instObj.transform;
									}
									if (CellAt(tryGenerate, floor, z).WayEast)
									{
										partObj = (GameObject)Instantiate(BigRoomDoor, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, -90, 0));
										partObj.transform.parent = instObj.transform;
									}
									else
{
										partObj = (GameObject)Instantiate(BigRoomWall, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, -90, 0));
										partObj.transform.parent = instObj.transform;
									}
									if (CellAt(tryGenerate, floor, z).WayWest)
									{
										partObj = (GameObject)Instantiate(BigRoomDoor, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, 90, 0));
										partObj.transform.parent = instObj.transform;
									}
									else
{
										partObj = (GameObject)Instantiate(BigRoomWall, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, 90, 0));
										partObj.transform.parent = instObj.transform;
									}
									if (CellAt(tryGenerate, floor, z).WaySouth)
									{
										partObj = (GameObject)Instantiate(BigRoomDoor, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, 0, 0));
										partObj.transform.parent = instObj.transform;
									}
									else
{
										partObj = (GameObject)Instantiate(BigRoomWall, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, 0, 0));
										partObj.transform.parent = instObj.transform;
									}
								}
								else
{
									if (CellAt(tryGenerate, floor, z).WayNorth)
									{
										partObj = (GameObject)Instantiate(HugeRoomDoor, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, 180, 0));
										partObj.transform.parent = instObj.transform;
									}
									else
{
										partObj = (GameObject)Instantiate(HugeRoomWall, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, 180, 0));
										partObj.transform.parent = instObj.transform;
									}
									if (CellAt(tryGenerate, floor, z).WayEast)
									{
										partObj = (GameObject)Instantiate(HugeRoomDoor, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, -90, 0));
										partObj.transform.parent = instObj.transform;
									}
									else
{
										partObj = (GameObject)Instantiate(HugeRoomWall, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, -90, 0));
										partObj.transform.parent = instObj.transform;
									}
									if (CellAt(tryGenerate, floor, z).WayWest)
									{
										partObj = (GameObject)Instantiate(HugeRoomDoor, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, 90, 0));
										partObj.transform.parent = instObj.transform;
									}
									else
{
										partObj = (GameObject)Instantiate(HugeRoomWall, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, 90, 0));
										partObj.transform.parent = instObj.transform;
									}
									if (CellAt(tryGenerate, floor, z).WaySouth)
									{
										partObj = (GameObject)Instantiate(HugeRoomDoor, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, 0, 0));
										partObj.transform.parent = instObj.transform;
									}
									else
{
										partObj = (GameObject)Instantiate(HugeRoomWall, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, 0, 0));
										partObj.transform.parent = instObj.transform;
									}
								}
							}
							else if (CellAt(tryGenerate, floor, z).IsRoom)
{
								instObj = (GameObject)Instantiate(CellAt(tryGenerate, floor, z).prefab, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, CellAt(tryGenerate, floor, z).Angle, 0));
								GameObject partObj;
								partObj = null;
								partObj = (GameObject)Instantiate(HugeRoomRoof, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, 180, 0));
								partObj.transform.parent = instObj.transform;
								if (CellAt(tryGenerate, floor, z).WayNorth)
								{
									partObj = (GameObject)Instantiate(BigRoomDoor, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, 180, 0));
									partObj.transform.parent = instObj.transform;
								}
								else
{
									partObj = (GameObject)Instantiate(BigRoomWall, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, 180, 0));
									partObj.transform.parent = instObj.transform;
								}
								if (CellAt(tryGenerate, floor, z).WayEast)
								{
									partObj = (GameObject)Instantiate(BigRoomDoor, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, -90, 0));
									partObj.transform.parent = instObj.transform;
								}
								else
{
									partObj = (GameObject)Instantiate(BigRoomWall, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, -90, 0));
									partObj.transform.parent = instObj.transform;
								}
								if (CellAt(tryGenerate, floor, z).WayWest)
								{
									partObj = (GameObject)Instantiate(BigRoomDoor, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, 90, 0));
									partObj.transform.parent = instObj.transform;
								}
								else
{
									partObj = (GameObject)Instantiate(BigRoomWall, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, 90, 0));
									partObj.transform.parent = instObj.transform;
								}
								if (CellAt(tryGenerate, floor, z).WaySouth)
								{
									partObj = (GameObject)Instantiate(BigRoomDoor, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, 0, 0));
									partObj.transform.parent = instObj.transform;
								}
								else
{
									partObj = (GameObject)Instantiate(BigRoomWall, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, 0, 0));
									partObj.transform.parent = instObj.transform;
								}
							}
							else {
								instObj = (GameObject)Instantiate(CellAt(tryGenerate, floor, z).prefab, transform.position + CellAt(tryGenerate, floor, z).pos, Quaternion.Euler(0, CellAt(tryGenerate, floor, z).Angle, 0));
							}
							instObj.transform.parent = floorObject.transform;
							CellAt(tryGenerate, floor, z).GeneratedGameObject = instObj;
							if (!string.IsNullOrEmpty(CellAt(tryGenerate, floor, z).title))instObj.name = CellAt(tryGenerate, floor, z).title;
						}
					}
				}
			}
			Vector3 posTmp;
			float headTmp;
			posTmp = default(Vector3);
			headTmp = 0;
			posTmp.x = (floorStartPos.x) * partsWidth;
			posTmp.y = (floorStartPos.y) * partsHeight + 0.5f;
			posTmp.z = (floorStartPos.z) * partsWidth;
			headTmp = (Mathf.Round(UnityEngine.Random.Range(0, 4)) * 90);
			player.transform.position = transform.position + posTmp;
			player.SendMessage("SetHeading", headTmp);
			Debug.Log("Generate Time " + (Time.realtimeSinceStartup - time));
		}
		else if (WhenThisNotActive){
			instObj = (GameObject)Instantiate(WhenThisNotActive, transform.position, Quaternion.Euler(0, 0, 0));
			instObj.transform.parent = transform;
		}
	}
}
