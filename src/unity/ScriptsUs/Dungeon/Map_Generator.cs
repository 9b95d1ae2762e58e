/*
 * Carves passages through a three-dimensional grid of cells in mapdata, indexed [x][y][z].
 * DigCheck looks at a cell's four same-level neighbours and picks one at random among those inside
 * the grid that have no way yet. It then calls the matching Dig method. Each Dig method opens both
 * facing walls, marks both cells HasWay and gives the new cell a distanceFromStart one higher.
 */
using UnityEngine;

public partial class Map_Generator : MonoBehaviour
{
	public virtual UnityScript.Lang.Array DigCheck(dynamic x, dynamic y, dynamic z)
	{
		// The coordinates are converted to int before they serve as indexes and in bounds tests.
		x = (int)x; y = (int)y; z = (int)z;
		dynamic map = mapdata;
		var directions = new UnityScript.Lang.Array();
		// Codes 0 to 3 mean +z, +x, -z and -x; both x and z are limited by mapWidth.
		if (z < mapWidth-1 && !(map[x][y][z+1].HasWay))
			directions.push(0);
		if (x < mapWidth-1 && !(map[x+1][y][z].HasWay))
			directions.push(1);
		if (z > 0 && !(map[x][y][z-1].HasWay))
			directions.push(2);
		if (x > 0 && !(map[x-1][y][z].HasWay))
			directions.push(3);
    
		if (directions.length>0)
		{
			// With int arguments Random.Range excludes the upper bound, so the index runs from 0
			// to length-1.
			dynamic direction = directions[Random.Range(0, directions.length)];
			if (direction == 0)
			{
				DigNorth(x, y, z);
				z++;
			}
			else if (direction == 1)
			{
				DigEast(x, y, z);
				x++;
			}
			else if (direction == 2)
			{
				DigSouth(x, y, z);
				z--;
			}
			else if (direction == 3)
			{
				DigWest(x, y, z);
				x--;
			}
			// Element 0 says whether a step was dug; the rest give the position after it, e.g.
			// east from (2,0,5) yields {true,3,0,5}.
			return new UnityScript.Lang.Array(new object[] {true, x, y, z});
		}
		else return new UnityScript.Lang.Array(new object[] {false, x, y, z});
	}


	public virtual void DigNorth(dynamic x, dynamic y, dynamic z)
	{
		dynamic map = mapdata;
		map[x][y][z].WayNorth = true;
		map[x][y][z+1].WaySouth = true;
		map[x][y][z].HasWay = true;
		map[x][y][z+1].HasWay = true;
		// The neighbour's distance overwrites any earlier value, e.g. 4 here gives 5 there.
		map[x][y][z+1].distanceFromStart = map[x][y][z].distanceFromStart + 1;
	}

	public virtual void DigEast(dynamic x, dynamic y, dynamic z)
	{
		dynamic map = mapdata;
		map[x][y][z].WayEast = true;
		map[x+1][y][z].WayWest = true;
		map[x][y][z].HasWay = true;
		map[x+1][y][z].HasWay = true;
		map[x+1][y][z].distanceFromStart = map[x][y][z].distanceFromStart + 1;
	}
	public virtual void DigSouth(dynamic x, dynamic y, dynamic z)
	{
		dynamic map = mapdata;
		map[x][y][z].WaySouth = true;
		map[x][y][z-1].WayNorth = true;
		map[x][y][z].HasWay = true;
		map[x][y][z-1].HasWay = true;
		map[x][y][z-1].distanceFromStart = map[x][y][z].distanceFromStart + 1;
	}
	public virtual void DigWest(dynamic x, dynamic y, dynamic z)
	{
		dynamic map = mapdata;
		map[x][y][z].WayWest = true;
		map[x-1][y][z].WayEast = true;
		map[x][y][z].HasWay = true;
		map[x-1][y][z].HasWay = true;
		map[x-1][y][z].distanceFromStart = map[x][y][z].distanceFromStart + 1;
	}

	public virtual void DigUp(dynamic x, dynamic y, dynamic z)
	{
		dynamic map = mapdata;
		map[x][y][z].WayUp = true;
		// Nothing here checks bounds, so y+1 must already be a valid level.
		map[x][y+1][z].WayDown = true;
		map[x][y][z].HasWay = true;
		map[x][y+1][z].HasWay = true;
		map[x][y+1][z].distanceFromStart = map[x][y][z].distanceFromStart + 1;
	}

	public virtual void DigDown(dynamic x, dynamic y, dynamic z)
	{
		dynamic map = mapdata;
		map[x][y][z].WayDown = true;
		map[x][y-1][z].WayUp = true;
		map[x][y][z].HasWay = true;
		map[x][y-1][z].HasWay = true;
		map[x][y-1][z].distanceFromStart = map[x][y][z].distanceFromStart + 1;
	}
}
