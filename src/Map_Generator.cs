/*
 * Builds a multi-floor grid dungeon from a seeded random sequence and turns it into scene objects.
 * Awake first fills the jagged mapdata array with one celldata per grid position. It then grows
 * corridors floor by floor from a shared list of open cells by calling DigCheck, and links each
 * floor to the next through a stair at its furthest dug cell; the top floor's furthest cell
 * becomes the goal. Save points are scored from each floor's dug cells, single and stacked rooms
 * are placed by random picks, and each cell's way flags then choose a prefab and yaw that are
 * instantiated under a per-floor container. Every stage reads and writes the same celldata objects
 * through CellAt, so the stages depend on running in this order.
 */
using UnityEngine;
using System;
using JsArray = UnityScript.Lang.Array;

public partial class Map_Generator : MonoBehaviour
{
	/// <summary>
	/// Reads one cell from the jagged mapdata array, indexed as [x][floor][z] to match how Awake
	/// builds it. Arguments arrive boxed as ints, as floats from Vector3 components, or as entries
	/// of a DigCheck result, and Convert.ToInt32 rounds floats to the nearest integer, so
	/// whole-number coordinates map exactly. Nothing here checks range, so callers must stay within
	/// 0..mapWidth-1 horizontally and 0..mapHeight-1 vertically.
	/// </summary>
	private celldata CellAt(object x, object y, object z)
	{
		return (celldata)((JsArray)((JsArray)((JsArray)mapdata)[Convert.ToInt32(x)])[Convert.ToInt32(y)])[Convert.ToInt32(z)];
	}

	/// <summary>
	/// Same lookup for a grid position held in a Vector3, with its x, y and z used as x, floor and
	/// z.
	/// </summary>
	private celldata CellAt(Vector3 grid)
	{
		return CellAt(grid.x, grid.y, grid.z);
	}

	/// <summary>
	/// Unity calls Awake even when this component is disabled, so generation is gated on enabled
	/// below; when disabled, only the optional WhenThisNotActive object is spawned. The stages run
	/// in a fixed order over the shared mapdata: allocate cells, dig corridors and mark stairs,
	/// goal and save points, add rooms, choose and spawn prefabs, then place the player. Each stage
	/// reads flags written by the earlier ones.
	/// </summary>
	public virtual void Awake()
	{
		float time;
		JsArray wayLess;
		int gridX;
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
			// Seeding Unity's global Random makes the layout repeat for the same
			// GameManager.MapSeed only while the same Random calls happen in the same order.
			// Adding, removing or reordering any Random call in this method changes the map that
			// every seed produces.
			UnityEngine.Random.seed = GameManager.MapSeed;
			// This assignment replaces whatever value mapWidth held before; mapHeight is used as
			// it stands.
			mapWidth = 5;
			Debug.Log("Map Seed is " + UnityEngine.Random.seed);
			time = Time.realtimeSinceStartup;
			// wayLess holds grid positions that may still grow new corridors. It is shared across
			// floors, and the stair cell pushed at the end of each floor is what seeds the next
			// floor's digging.
			wayLess = new JsArray();
			// mapdata is built as mapWidth arrays of mapHeight floors of mapWidth cells, so the
			// loop names gridX, z and x here stand for x, floor and z. Each cell's pos is its
			// local world offset and Grid its integer index. Example: with partsWidth 4 and
			// partsHeight 3, cell [2][1][3] sits at (8, 3, 12).
			mapdata = new JsArray(mapWidth);
			gridX = 0;
			for (; gridX < mapWidth; (gridX)++) {
				((JsArray)mapdata)[gridX] = new JsArray(mapHeight);
				z = 0;
				for (; z < mapHeight; (z)++) {
					((JsArray)((JsArray)mapdata)[gridX])[z] = new JsArray(mapWidth);
					x = 0;
					for (; x < mapWidth; (x)++) {
						((JsArray)((JsArray)((JsArray)mapdata)[gridX])[z])[x] = new celldata();
						CellAt(gridX, z, x).pos = new Vector3((gridX) * partsWidth, (z) * partsHeight, (x) * partsWidth);
						CellAt(gridX, z, x).Grid = new Vector3(gridX, z, x);
						// Every cell starts flagged as a huge-room floor. Only the room stage
						// clears this flag, and only on a cell stacked above another, so the
						// bottom cell of a stack keeps it.
						CellAt(gridX, z, x).IsHugeRoomFloor = true;
					}
				}
			}
			// Integer Random.Range excludes its upper bound, so the start x and z fall in
			// 0..mapWidth-1 on the ground floor.
			floorStartPos = new Vector3(UnityEngine.Random.Range(0, mapWidth), 0, UnityEngine.Random.Range(0, mapWidth));
			CellAt(floorStartPos.x, floorStartPos.y, floorStartPos.z).IsStart = true;
			CellAt(floorStartPos.x, floorStartPos.y, floorStartPos.z).distanceFromStart = 0;
			wayLess.push(new Vector3(floorStartPos.x, floorStartPos.y, floorStartPos.z));
			floor = 0;
			// Each pass digs until wayLess is empty, so a floor is finished before its stair to
			// the next floor is placed.
			for (; floor < mapHeight; (floor)++) {
				// furthArea tracks the dug cell with the largest distanceFromStart as (x, floor,
				// z, distance). Because the comparison uses <=, a later cell with an equal
				// distance replaces an earlier one.
				furthArea = new Vector4(-1, -1, -1, 0);
				// passed collects one position for each digging walk that moved at least once.
				// These positions are the only save-point candidates on this floor.
				passed = new JsArray();
				while (wayLess.length > 0)
{
					// Integer Random.Range excludes its maximum, so this picks an index from 0 to
					// length-2, and Range(0, 0) returns 0 when only one entry is left. Example:
					// with four open cells, index 3 is not picked in this draw.
					growIndex = UnityEngine.Random.Range(0, wayLess.length - 1);
					// digResult has the shape DigCheck returns: a success flag followed by x,
					// floor and z. Seeding it with true starts the walk at the chosen open cell.
					digResult = new JsArray(new object[]{true, ((Vector3)wayLess[growIndex]).x, ((Vector3)wayLess[growIndex]).y, ((Vector3)wayLess[growIndex]).z});
					digCount = 0;
					while (Convert.ToBoolean(digResult[0]))
{
						// Each call continues from the position in the previous result, so one
						// walk extends a single corridor step by step until DigCheck returns a
						// false flag. Every new cell is pushed onto wayLess, so later draws can
						// branch from anywhere along the walk.
						digResult = DigCheck(digResult[1], digResult[2], digResult[3]);
						if (Convert.ToBoolean(digResult[0]))
{
							wayLess.push(new Vector3(Convert.ToSingle(digResult[1]), Convert.ToSingle(digResult[2]), Convert.ToSingle(digResult[3])));
							(digCount)++;
							if (furthArea.w <= CellAt(digResult[1], digResult[2], digResult[3]).distanceFromStart) furthArea = new Vector4(Convert.ToSingle(digResult[1]), Convert.ToSingle(digResult[2]), Convert.ToSingle(digResult[3]), CellAt(digResult[1], digResult[2], digResult[3]).distanceFromStart);
						}
					}
					// The seed cell is dropped when it could not grow. The start cell and a down
					// stair are also dropped after any use, so each of them seeds at most one
					// walk. Because push only appends, growIndex still points at the same entry
					// here.
					if (digCount == 0 || CellAt((Vector3)wayLess[growIndex]).IsStart || CellAt((Vector3)wayLess[growIndex]).WayDown) wayLess.splice(growIndex, 1);
					// After the loop, digResult holds the last DigCheck result, whose flag was
					// false. The position recorded is whatever coordinates that result carries.
					if (digCount > 0) passed.push(new Vector3(Convert.ToSingle(digResult[1]), Convert.ToSingle(digResult[2]), Convert.ToSingle(digResult[3])));
				}
				// The furthest cell becomes the zero point for distanceFromGoal, and CheckDistance
				// is given its position. The save-point scores below read distanceFromGoal.
				CellAt(furthArea.x, furthArea.y, furthArea.z).distanceFromGoal = 0;
				CheckDistance(furthArea.x, furthArea.y, furthArea.z);
				// On every floor below the top, the furthest dug cell becomes an up stair and the
				// cell directly above it a down stair. That cell is pushed onto wayLess so the
				// next floor's digging starts there. On the top floor the furthest cell becomes
				// the goal instead; with mapHeight 1, floor 0 takes the goal branch.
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
				// Only floors above the ground floor get this save point. The score furthArea.w -
				// distanceFromStart is largest for the passed cell with the smallest
				// distanceFromStart. Example: with furthArea.w 12, candidates at distance 3 and 8
				// score 9 and 4, so the distance-3 cell wins. Ties keep the earlier cell because
				// the comparison is strict.
				if (floor > 0)
{
					// savePointLog stores the best candidate as (x, floor, z, score). Starting w
					// at -1 lets any candidate scoring 0 or more win, and a w still negative
					// afterwards means no cell qualified.
					savePointLog = new Vector4(-1, -1, -1, -1);
					z = 0;
					for (; z < passed.length; (z)++){
						// Cells that are stairs, goal or already a save point are skipped, so each
						// cell keeps at most one of these roles.
						if (!(CellAt((Vector3)passed[z]).WayUp) && !(CellAt((Vector3)passed[z]).WayDown) && !(CellAt((Vector3)passed[z]).IsGoal) && !(CellAt((Vector3)passed[z]).IsSavePoint))
						{
							scoreTerms = new JsArray();
							// scoreTerms is summed by the loop below; with one term, the score is
							// that term.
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
				// Two more save points are chosen only when mapWidth exceeds 5. Each search skips
				// cells already marked, so a later pick cannot reuse an earlier one.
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
							// Summing the three terms gives 3W - dS - dG - |dS - dG|, which
							// favours cells close to both ends and balanced between them. Example:
							// W 10, dS 4, dG 5 gives 6 + 5 + 9 = 20, while dS 2, dG 8 gives 8 + 2
							// + 4 = 14.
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
						// The title records both distances and later becomes the spawned object's
						// name.
						CellAt(savePointLog.x, savePointLog.y, savePointLog.z).title = "intermediate point S" + (CellAt(savePointLog.x, savePointLog.y, savePointLog.z).distanceFromStart) + " G" + (CellAt(savePointLog.x, savePointLog.y, savePointLog.z).distanceFromGoal);
					}
					// The third save point depends on how the floor's furthest distance compares
					// with half the floor's cell count. Example: with mapWidth 6 the threshold is
					// 18, so a furthest distance of 15 takes the first branch and 20 takes the
					// second.
					if (!(furthArea.w >= mapWidth * mapWidth * 0.5f))
{
						savePointLog = new Vector4(-1, -1, -1, -1);
						z = 0;
						for (; z < passed.length; (z)++){
							if (!(CellAt((Vector3)passed[z]).WayUp) && !(CellAt((Vector3)passed[z]).WayDown) && !(CellAt((Vector3)passed[z]).IsGoal) && !(CellAt((Vector3)passed[z]).IsSavePoint))
							{
								scoreTerms = new JsArray();
								// This score is dS + dG, so the eligible cell farthest from both
								// the start and the furthest cell wins.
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
								// The multiplication binds before the subtraction, so the third
								// term penalises |dS - 2*dG|. It favours cells whose distance from
								// start is about twice their distance to the goal, nearer the goal
								// end. Example: W 12, dS 8, dG 4 gives 4 + 8 + 12 = 24.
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
				// Room attempts per floor come from Random.Range(1, mapWidth / 2), with integer
				// division and an exclusive maximum. With mapWidth 5 that is Range(1, 2), which
				// always yields one attempt. A rejected position is not retried.
				y = UnityEngine.Random.Range(1, (mapWidth) / 2);
				z = 0;
				for (; z < y; (z)++) {
					// Positions are drawn from 1..mapWidth-2 on both axes, so the four neighbour
					// lookups in the test below stay inside the grid.
					roomCell = new Vector3(UnityEngine.Random.Range(1, mapWidth - 1), floor, UnityEngine.Random.Range(1, mapWidth - 1));
					// A room may not replace a start, goal, save point or stair cell, nor sit next
					// to an existing single room. The braceless ifs bind as follows. Above the
					// ground floor, a cell over a room or huge room joins it as a stacked huge
					// room; otherwise it becomes a new single room. On the ground floor it always
					// becomes a single room.
					if (!(CellAt(roomCell.x, roomCell.y, roomCell.z).IsStart) && !(CellAt(roomCell.x, roomCell.y, roomCell.z).IsGoal) && !(CellAt(roomCell.x, roomCell.y, roomCell.z).IsSavePoint) && !(CellAt(roomCell.x, roomCell.y, roomCell.z).WayUp) && !(CellAt(roomCell.x, roomCell.y, roomCell.z).WayDown) && !(CellAt(roomCell.x + 1, roomCell.y, roomCell.z).IsRoom) && !(CellAt(roomCell.x - 1, roomCell.y, roomCell.z).IsRoom) && !(CellAt(roomCell.x, roomCell.y, roomCell.z + 1).IsRoom) && !(CellAt(roomCell.x, roomCell.y, roomCell.z - 1).IsRoom))if (!(roomCell.y <= 0)) if (CellAt(roomCell.x, roomCell.y - 1, roomCell.z).IsRoom || CellAt(roomCell.x, roomCell.y - 1, roomCell.z).IsHugeRoom)
{
						// Stacking turns both cells into huge-room parts: the lower cell loses its
						// roof flag, and the upper one loses its floor flag and becomes the roof.
						// If the lower cell was already a stack's roof, it becomes a middle level,
						// so stacks grow one floor at a time. FloorOfThis is copied upward so
						// every level names the bottom cell.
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
						// A new single room names itself as its own bottom cell, which a room
						// stacked above it on a later floor will copy.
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
				// Each floor gets its own container, instantiated from FloorContainer at that
				// floor's height and parented to this object. Every tile spawned for the floor is
				// parented to it.
				floorObject = (GameObject)Instantiate(FloorContainer, new Vector3(0, (floor) * partsHeight, 0), Quaternion.Euler(0, 0, 0));
				floorObject.transform.parent = transform;
				floorObject.name = "Floor" + (floor);
				gridX = 0;
				for (; gridX < mapWidth; (gridX)++) {
					z = 0;
					for (; z < mapWidth; (z)++) {
						// Prefab choice runs through a priority chain: start, save point, goal, up
						// stair, down stair, huge room, single room, then plain corridor. For
						// special cells, only a single opening is handled, rotated by its
						// direction: north 0, east 90, south 180, west -90. Other opening sets
						// leave prefab and Angle unchanged, except an up stair, which gets no
						// prefab.
						if (CellAt(gridX, floor, z).IsStart)
{
							if (CellAt(gridX, floor, z).WayNorth && !(CellAt(gridX, floor, z).WayEast) && !(CellAt(gridX, floor, z).WaySouth) && !(CellAt(gridX, floor, z).WayWest))
							{
								CellAt(gridX, floor, z).prefab = start;
								CellAt(gridX, floor, z).Angle = 0;
							}
							else if (!(CellAt(gridX, floor, z).WayNorth) && CellAt(gridX, floor, z).WayEast && !(CellAt(gridX, floor, z).WaySouth) && !(CellAt(gridX, floor, z).WayWest))
							{
								CellAt(gridX, floor, z).prefab = start;
								CellAt(gridX, floor, z).Angle = 90;
							}
							else if (!(CellAt(gridX, floor, z).WayNorth) && !(CellAt(gridX, floor, z).WayEast) && CellAt(gridX, floor, z).WaySouth && !(CellAt(gridX, floor, z).WayWest))
							{
								CellAt(gridX, floor, z).prefab = start;
								CellAt(gridX, floor, z).Angle = 180;
							}
							else if (!(CellAt(gridX, floor, z).WayNorth) && !(CellAt(gridX, floor, z).WayEast) && !(CellAt(gridX, floor, z).WaySouth) && CellAt(gridX, floor, z).WayWest)
							{
								CellAt(gridX, floor, z).prefab = start;
								CellAt(gridX, floor, z).Angle = -90;
							}
						}
						else if ((CellAt(gridX, floor, z).IsSavePoint))
{
							if (CellAt(gridX, floor, z).WayNorth && !(CellAt(gridX, floor, z).WayEast) && !(CellAt(gridX, floor, z).WaySouth) && !(CellAt(gridX, floor, z).WayWest))
							{
								CellAt(gridX, floor, z).prefab = savePoint;
								CellAt(gridX, floor, z).Angle = 0;
							}
							else if (!(CellAt(gridX, floor, z).WayNorth) && CellAt(gridX, floor, z).WayEast && !(CellAt(gridX, floor, z).WaySouth) && !(CellAt(gridX, floor, z).WayWest))
							{
								CellAt(gridX, floor, z).prefab = savePoint;
								CellAt(gridX, floor, z).Angle = 90;
							}
							else if (!(CellAt(gridX, floor, z).WayNorth) && !(CellAt(gridX, floor, z).WayEast) && CellAt(gridX, floor, z).WaySouth && !(CellAt(gridX, floor, z).WayWest))
							{
								CellAt(gridX, floor, z).prefab = savePoint;
								CellAt(gridX, floor, z).Angle = 180;
							}
							else if (!(CellAt(gridX, floor, z).WayNorth) && !(CellAt(gridX, floor, z).WayEast) && !(CellAt(gridX, floor, z).WaySouth) && CellAt(gridX, floor, z).WayWest)
							{
								CellAt(gridX, floor, z).prefab = savePoint;
								CellAt(gridX, floor, z).Angle = -90;
							}
						}
						else if ((CellAt(gridX, floor, z).IsGoal))
{
							if (CellAt(gridX, floor, z).WayNorth && !(CellAt(gridX, floor, z).WayEast) && !(CellAt(gridX, floor, z).WaySouth) && !(CellAt(gridX, floor, z).WayWest))
							{
								CellAt(gridX, floor, z).prefab = goal;
								CellAt(gridX, floor, z).Angle = 0;
							}
							else if (!(CellAt(gridX, floor, z).WayNorth) && CellAt(gridX, floor, z).WayEast && !(CellAt(gridX, floor, z).WaySouth) && !(CellAt(gridX, floor, z).WayWest))
							{
								CellAt(gridX, floor, z).prefab = goal;
								CellAt(gridX, floor, z).Angle = 90;
							}
							else if (!(CellAt(gridX, floor, z).WayNorth) && !(CellAt(gridX, floor, z).WayEast) && CellAt(gridX, floor, z).WaySouth && !(CellAt(gridX, floor, z).WayWest))
							{
								CellAt(gridX, floor, z).prefab = goal;
								CellAt(gridX, floor, z).Angle = 180;
							}
							else if (!(CellAt(gridX, floor, z).WayNorth) && !(CellAt(gridX, floor, z).WayEast) && !(CellAt(gridX, floor, z).WaySouth) && CellAt(gridX, floor, z).WayWest)
							{
								CellAt(gridX, floor, z).prefab = goal;
								CellAt(gridX, floor, z).Angle = -90;
							}
						}
						else if ((CellAt(gridX, floor, z).WayUp))if (CellAt(gridX, floor, z).WayNorth && !(CellAt(gridX, floor, z).WayEast) && !(CellAt(gridX, floor, z).WaySouth) && !(CellAt(gridX, floor, z).WayWest))
							{
								CellAt(gridX, floor, z).prefab = StiarUp;
								CellAt(gridX, floor, z).Angle = 0;
							}
							else if (!(CellAt(gridX, floor, z).WayNorth) && CellAt(gridX, floor, z).WayEast && !(CellAt(gridX, floor, z).WaySouth) && !(CellAt(gridX, floor, z).WayWest))
							{
								CellAt(gridX, floor, z).prefab = StiarUp;
								CellAt(gridX, floor, z).Angle = 90;
							}
							else if (!(CellAt(gridX, floor, z).WayNorth) && !(CellAt(gridX, floor, z).WayEast) && CellAt(gridX, floor, z).WaySouth && !(CellAt(gridX, floor, z).WayWest))
							{
								CellAt(gridX, floor, z).prefab = StiarUp;
								CellAt(gridX, floor, z).Angle = 180;
							}
							else if (!(CellAt(gridX, floor, z).WayNorth) && !(CellAt(gridX, floor, z).WayEast) && !(CellAt(gridX, floor, z).WaySouth) && CellAt(gridX, floor, z).WayWest)
							{
								CellAt(gridX, floor, z).prefab = StiarUp;
								CellAt(gridX, floor, z).Angle = -90;
							}
							else {
								CellAt(gridX, floor, z).prefab = null;
								CellAt(gridX, floor, z).Angle = 0;
							}
						else if ((CellAt(gridX, floor, z).WayDown))
{
							if (CellAt(gridX, floor, z).WayNorth && !(CellAt(gridX, floor, z).WayEast) && !(CellAt(gridX, floor, z).WaySouth) && !(CellAt(gridX, floor, z).WayWest))
							{
								CellAt(gridX, floor, z).prefab = StiarDown;
								CellAt(gridX, floor, z).Angle = 0;
							}
							else if (!(CellAt(gridX, floor, z).WayNorth) && CellAt(gridX, floor, z).WayEast && !(CellAt(gridX, floor, z).WaySouth) && !(CellAt(gridX, floor, z).WayWest))
							{
								CellAt(gridX, floor, z).prefab = StiarDown;
								CellAt(gridX, floor, z).Angle = 90;
							}
							else if (!(CellAt(gridX, floor, z).WayNorth) && !(CellAt(gridX, floor, z).WayEast) && CellAt(gridX, floor, z).WaySouth && !(CellAt(gridX, floor, z).WayWest))
							{
								CellAt(gridX, floor, z).prefab = StiarDown;
								CellAt(gridX, floor, z).Angle = 180;
							}
							else if (!(CellAt(gridX, floor, z).WayNorth) && !(CellAt(gridX, floor, z).WayEast) && !(CellAt(gridX, floor, z).WaySouth) && CellAt(gridX, floor, z).WayWest)
							{
								CellAt(gridX, floor, z).prefab = StiarDown;
								CellAt(gridX, floor, z).Angle = -90;
							}
						}
						else if ((CellAt(gridX, floor, z).IsHugeRoom))if (CellAt(gridX, floor, z).IsHugeRoomFloor)
							{
								// The bottom level of a stack uses the floor prefab and keeps its
								// existing Angle.
								CellAt(gridX, floor, z).prefab = HugeRoomFloor;
							}
							else if (CellAt(gridX, floor, z).WayNorth && !(CellAt(gridX, floor, z).WayEast) && CellAt(gridX, floor, z).WaySouth && !(CellAt(gridX, floor, z).WayWest))
							{
								// Upper levels become a bridge when the openings run straight
								// through: north-south at 0, east-west at 90. Any other set of
								// openings gets a catwalk.
								CellAt(gridX, floor, z).prefab = HugeRoomBridge;
								CellAt(gridX, floor, z).Angle = 0;
							}
							else if (!(CellAt(gridX, floor, z).WayNorth) && CellAt(gridX, floor, z).WayEast && !(CellAt(gridX, floor, z).WaySouth) && CellAt(gridX, floor, z).WayWest)
							{
								CellAt(gridX, floor, z).prefab = HugeRoomBridge;
								CellAt(gridX, floor, z).Angle = 90;
							}
							else {
								CellAt(gridX, floor, z).prefab = HugeRoomCatWalk;
								CellAt(gridX, floor, z).Angle = 0;
							}
						else if ((CellAt(gridX, floor, z).IsRoom))CellAt(gridX, floor, z).prefab = BigRoom;
						else if (CellAt(gridX, floor, z).WayNorth && !(CellAt(gridX, floor, z).WayEast) && !(CellAt(gridX, floor, z).WaySouth) && !(CellAt(gridX, floor, z).WayWest))
						{
							// A single room takes BigRoom with Angle unchanged. The remaining
							// cells are corridors: one opening gives a stop, two opposite openings
							// a straight, two adjacent openings a curve, three a threeWay and four
							// a fourWay. Example: openings north and west select curve at 0, while
							// east and south select curve at 180.
							CellAt(gridX, floor, z).prefab = stop;
							CellAt(gridX, floor, z).Angle = 0;
						}
						else if (!(CellAt(gridX, floor, z).WayNorth) && CellAt(gridX, floor, z).WayEast && !(CellAt(gridX, floor, z).WaySouth) && !(CellAt(gridX, floor, z).WayWest))
						{
							CellAt(gridX, floor, z).prefab = stop;
							CellAt(gridX, floor, z).Angle = 90;
						}
						else if (!(CellAt(gridX, floor, z).WayNorth) && !(CellAt(gridX, floor, z).WayEast) && CellAt(gridX, floor, z).WaySouth && !(CellAt(gridX, floor, z).WayWest))
						{
							CellAt(gridX, floor, z).prefab = stop;
							CellAt(gridX, floor, z).Angle = 180;
						}
						else if (!(CellAt(gridX, floor, z).WayNorth) && !(CellAt(gridX, floor, z).WayEast) && !(CellAt(gridX, floor, z).WaySouth) && CellAt(gridX, floor, z).WayWest)
						{
							CellAt(gridX, floor, z).prefab = stop;
							CellAt(gridX, floor, z).Angle = -90;
						}
						else if (CellAt(gridX, floor, z).WayNorth && CellAt(gridX, floor, z).WayEast && !(CellAt(gridX, floor, z).WaySouth) && !(CellAt(gridX, floor, z).WayWest))
						{
							CellAt(gridX, floor, z).prefab = curve;
							CellAt(gridX, floor, z).Angle = 90;
						}
						else if (CellAt(gridX, floor, z).WayNorth && !(CellAt(gridX, floor, z).WayEast) && CellAt(gridX, floor, z).WaySouth && !(CellAt(gridX, floor, z).WayWest))
						{
							CellAt(gridX, floor, z).prefab = straight;
							CellAt(gridX, floor, z).Angle = 0;
						}
						else if (CellAt(gridX, floor, z).WayNorth && !(CellAt(gridX, floor, z).WayEast) && !(CellAt(gridX, floor, z).WaySouth) && CellAt(gridX, floor, z).WayWest)
						{
							CellAt(gridX, floor, z).prefab = curve;
							CellAt(gridX, floor, z).Angle = 0;
						}
						else if (!(CellAt(gridX, floor, z).WayNorth) && CellAt(gridX, floor, z).WayEast && CellAt(gridX, floor, z).WaySouth && !(CellAt(gridX, floor, z).WayWest))
						{
							CellAt(gridX, floor, z).prefab = curve;
							CellAt(gridX, floor, z).Angle = 180;
						}
						else if (!(CellAt(gridX, floor, z).WayNorth) && CellAt(gridX, floor, z).WayEast && !(CellAt(gridX, floor, z).WaySouth) && CellAt(gridX, floor, z).WayWest)
						{
							CellAt(gridX, floor, z).prefab = straight;
							CellAt(gridX, floor, z).Angle = 90;
						}
						else if (!(CellAt(gridX, floor, z).WayNorth) && !(CellAt(gridX, floor, z).WayEast) && CellAt(gridX, floor, z).WaySouth && CellAt(gridX, floor, z).WayWest)
						{
							CellAt(gridX, floor, z).prefab = curve;
							CellAt(gridX, floor, z).Angle = -90;
						}
						else if (!(CellAt(gridX, floor, z).WayNorth) && CellAt(gridX, floor, z).WayEast && CellAt(gridX, floor, z).WaySouth && CellAt(gridX, floor, z).WayWest)
						{
							// The threeWay angle follows the side without an opening: missing
							// north -90, missing east 0, missing south 90, missing west 180.
							CellAt(gridX, floor, z).prefab = threeWay;
							CellAt(gridX, floor, z).Angle = -90;
						}
						else if (CellAt(gridX, floor, z).WayNorth && !(CellAt(gridX, floor, z).WayEast) && CellAt(gridX, floor, z).WaySouth && CellAt(gridX, floor, z).WayWest)
						{
							CellAt(gridX, floor, z).prefab = threeWay;
							CellAt(gridX, floor, z).Angle = 0;
						}
						else if (CellAt(gridX, floor, z).WayNorth && CellAt(gridX, floor, z).WayEast && !(CellAt(gridX, floor, z).WaySouth) && CellAt(gridX, floor, z).WayWest)
						{
							CellAt(gridX, floor, z).prefab = threeWay;
							CellAt(gridX, floor, z).Angle = 90;
						}
						else if (CellAt(gridX, floor, z).WayNorth && CellAt(gridX, floor, z).WayEast && CellAt(gridX, floor, z).WaySouth && !(CellAt(gridX, floor, z).WayWest))
						{
							CellAt(gridX, floor, z).prefab = threeWay;
							CellAt(gridX, floor, z).Angle = 180;
						}
						else if (CellAt(gridX, floor, z).WayNorth && CellAt(gridX, floor, z).WayEast && CellAt(gridX, floor, z).WaySouth && CellAt(gridX, floor, z).WayWest)
						{
							CellAt(gridX, floor, z).prefab = fourWay;
							CellAt(gridX, floor, z).Angle = 0;
						}
						else {
							// A cell with no openings gets no prefab, so nothing is spawned for
							// it.
							CellAt(gridX, floor, z).prefab = null;
							CellAt(gridX, floor, z).Angle = 0;
						}
						instObj = null;
						// The bool test on a Unity object is false for a null or destroyed
						// reference. Cells without a prefab therefore spawn nothing and are not
						// assigned a GeneratedGameObject here.
						if ((CellAt(gridX, floor, z).prefab))
{
							if (CellAt(gridX, floor, z).IsHugeRoom)
							{
								// Huge-room and room tiles are assembled from several parts: the
								// chosen prefab plus one door or wall per side. Every part is
								// placed at the cell's position and parented to the tile, so the
								// parts move with it and are destroyed with it.
								instObj = (GameObject)Instantiate(CellAt(gridX, floor, z).prefab, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, CellAt(gridX, floor, z).Angle, 0));
								GameObject partObj;
								partObj = null;
								// A stack's roof level is dressed like a single room, with the
								// roof piece and a BigRoomDoor or BigRoomWall on each side. Lower
								// levels use HugeRoomDoor or HugeRoomWall instead and get no roof
								// piece.
								if (CellAt(gridX, floor, z).IsHugeRoomRoof)
								{
									partObj = (GameObject)Instantiate(HugeRoomRoof, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, 180, 0));
									partObj.transform.parent = instObj.transform;
									// Side pieces use their own yaw per direction, independent of
									// the tile's Angle: north 180, east -90, west 90, south 0.
									// Each side gets a door where its way flag is set and a wall
									// otherwise.
									if (CellAt(gridX, floor, z).WayNorth)
									{
										partObj = (GameObject)Instantiate(BigRoomDoor, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, 180, 0));
										partObj.transform.parent = instObj.transform;
									}
									else
{
										partObj = (GameObject)Instantiate(BigRoomWall, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, 180, 0));
										partObj.transform.parent = instObj.transform;
									}
									if (CellAt(gridX, floor, z).WayEast)
									{
										partObj = (GameObject)Instantiate(BigRoomDoor, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, -90, 0));
										partObj.transform.parent = instObj.transform;
									}
									else
{
										partObj = (GameObject)Instantiate(BigRoomWall, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, -90, 0));
										partObj.transform.parent = instObj.transform;
									}
									if (CellAt(gridX, floor, z).WayWest)
									{
										partObj = (GameObject)Instantiate(BigRoomDoor, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, 90, 0));
										partObj.transform.parent = instObj.transform;
									}
									else
{
										partObj = (GameObject)Instantiate(BigRoomWall, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, 90, 0));
										partObj.transform.parent = instObj.transform;
									}
									if (CellAt(gridX, floor, z).WaySouth)
									{
										partObj = (GameObject)Instantiate(BigRoomDoor, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, 0, 0));
										partObj.transform.parent = instObj.transform;
									}
									else
{
										partObj = (GameObject)Instantiate(BigRoomWall, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, 0, 0));
										partObj.transform.parent = instObj.transform;
									}
								}
								else
{
									if (CellAt(gridX, floor, z).WayNorth)
									{
										partObj = (GameObject)Instantiate(HugeRoomDoor, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, 180, 0));
										partObj.transform.parent = instObj.transform;
									}
									else
{
										partObj = (GameObject)Instantiate(HugeRoomWall, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, 180, 0));
										partObj.transform.parent = instObj.transform;
									}
									if (CellAt(gridX, floor, z).WayEast)
									{
										partObj = (GameObject)Instantiate(HugeRoomDoor, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, -90, 0));
										partObj.transform.parent = instObj.transform;
									}
									else
{
										partObj = (GameObject)Instantiate(HugeRoomWall, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, -90, 0));
										partObj.transform.parent = instObj.transform;
									}
									if (CellAt(gridX, floor, z).WayWest)
									{
										partObj = (GameObject)Instantiate(HugeRoomDoor, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, 90, 0));
										partObj.transform.parent = instObj.transform;
									}
									else
{
										partObj = (GameObject)Instantiate(HugeRoomWall, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, 90, 0));
										partObj.transform.parent = instObj.transform;
									}
									if (CellAt(gridX, floor, z).WaySouth)
									{
										partObj = (GameObject)Instantiate(HugeRoomDoor, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, 0, 0));
										partObj.transform.parent = instObj.transform;
									}
									else
{
										partObj = (GameObject)Instantiate(HugeRoomWall, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, 0, 0));
										partObj.transform.parent = instObj.transform;
									}
								}
							}
							else if (CellAt(gridX, floor, z).IsRoom)
{
								// Single rooms get the same dressing as a stack's roof: the
								// HugeRoomRoof piece plus a BigRoomDoor or BigRoomWall on each
								// side.
								instObj = (GameObject)Instantiate(CellAt(gridX, floor, z).prefab, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, CellAt(gridX, floor, z).Angle, 0));
								GameObject partObj;
								partObj = null;
								partObj = (GameObject)Instantiate(HugeRoomRoof, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, 180, 0));
								partObj.transform.parent = instObj.transform;
								if (CellAt(gridX, floor, z).WayNorth)
								{
									partObj = (GameObject)Instantiate(BigRoomDoor, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, 180, 0));
									partObj.transform.parent = instObj.transform;
								}
								else
{
									partObj = (GameObject)Instantiate(BigRoomWall, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, 180, 0));
									partObj.transform.parent = instObj.transform;
								}
								if (CellAt(gridX, floor, z).WayEast)
								{
									partObj = (GameObject)Instantiate(BigRoomDoor, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, -90, 0));
									partObj.transform.parent = instObj.transform;
								}
								else
{
									partObj = (GameObject)Instantiate(BigRoomWall, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, -90, 0));
									partObj.transform.parent = instObj.transform;
								}
								if (CellAt(gridX, floor, z).WayWest)
								{
									partObj = (GameObject)Instantiate(BigRoomDoor, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, 90, 0));
									partObj.transform.parent = instObj.transform;
								}
								else
{
									partObj = (GameObject)Instantiate(BigRoomWall, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, 90, 0));
									partObj.transform.parent = instObj.transform;
								}
								if (CellAt(gridX, floor, z).WaySouth)
								{
									partObj = (GameObject)Instantiate(BigRoomDoor, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, 0, 0));
									partObj.transform.parent = instObj.transform;
								}
								else
{
									partObj = (GameObject)Instantiate(BigRoomWall, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, 0, 0));
									partObj.transform.parent = instObj.transform;
								}
							}
							else {
								// Ordinary tiles are a single instance rotated about Y by Angle.
								instObj = (GameObject)Instantiate(CellAt(gridX, floor, z).prefab, transform.position + CellAt(gridX, floor, z).pos, Quaternion.Euler(0, CellAt(gridX, floor, z).Angle, 0));
							}
							// Parenting under the floor container groups tiles by floor.
							// GeneratedGameObject keeps the instance reachable from its cell data.
							instObj.transform.parent = floorObject.transform;
							CellAt(gridX, floor, z).GeneratedGameObject = instObj;
							// Titles set during generation, for save points and rooms, become
							// object names; other tiles keep the name Instantiate gives them.
							if (!string.IsNullOrEmpty(CellAt(gridX, floor, z).title))instObj.name = CellAt(gridX, floor, z).title;
						}
					}
				}
			}
			Vector3 posTmp;
			float headTmp;
			posTmp = default(Vector3);
			headTmp = 0;
			// The player is placed on the start cell using the same spacing as cell pos, lifted
			// 0.5 above the floor height, and offset by this object's position.
			posTmp.x = (floorStartPos.x) * partsWidth;
			posTmp.y = (floorStartPos.y) * partsHeight + 0.5f;
			posTmp.z = (floorStartPos.z) * partsWidth;
			// Integer Random.Range(0, 4) yields 0 to 3, so the heading is 0, 90, 180 or 270
			// degrees; Mathf.Round leaves these whole numbers unchanged.
			headTmp = (Mathf.Round(UnityEngine.Random.Range(0, 4)) * 90);
			player.transform.position = transform.position + posTmp;
			// SendMessage calls a method named SetHeading on the player object's scripts, passing
			// the heading as its argument.
			player.SendMessage("SetHeading", headTmp);
			// The logged time covers generation and instantiation, in real seconds since the
			// sample taken when generation began.
			Debug.Log("Generate Time " + (Time.realtimeSinceStartup - time));
		}
		else if (WhenThisNotActive){
			// When generation is disabled, the optional WhenThisNotActive prefab is spawned at
			// this object's position and parented to it. The bool test skips this when the prefab
			// is unassigned.
			instObj = (GameObject)Instantiate(WhenThisNotActive, transform.position, Quaternion.Euler(0, 0, 0));
			instObj.transform.parent = transform;
		}
	}
}
