/*
 * Fills distanceFromGoal across the mapdata grid, indexed as mapdata[x][y][z], with a recursive
 * flood outward from one cell. Each open way leads to a neighbour: North to z+1, East to x+1,
 * South to z-1 and West to x-1. A neighbour whose distance is still unset gets this cell's
 * distance plus one and is then expanded in turn. Cell access and arithmetic are late-bound
 * runtime calls, so types are resolved only at run time.
 */
using Boo.Lang.Runtime;
public partial class Map_Generator : UnityEngine.MonoBehaviour
{
	private object Cell(object x, object y, object z)
	{
		return RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(mapdata, string.Empty, new object[] { x }), string.Empty, new object[] { y }), string.Empty, new object[] { z });
	}
	private static object PlusOne(object value)
	{
		return RuntimeServices.InvokeBinaryOperator("op_Addition", value, 1);
	}
	private static object MinusOne(object value)
	{
		return RuntimeServices.InvokeBinaryOperator("op_Subtraction", value, 1);
	}
	private object NextDistance(object x, object y, object z)
	{
		return PlusOne(UnityScript.Lang.UnityRuntimeServices.GetProperty(Cell(x, y, z), "distanceFromGoal"));
	}
	private bool HasWay(object x, object y, object z, string way)
	{
		return RuntimeServices.ToBool(UnityScript.Lang.UnityRuntimeServices.GetProperty(Cell(x, y, z), way));
	}
	/// <summary>
	/// Returns false for 0 as well as for null, so a cell whose distance is 0 counts as unreached.
	/// </summary>
	private bool HasDistance(object x, object y, object z)
	{
		return RuntimeServices.ToBool(UnityScript.Lang.UnityRuntimeServices.GetProperty(Cell(x, y, z), "distanceFromGoal"));
	}
	public virtual void CheckDistance(object x, object y, object z)
	{
		// A neighbour is given its distance before recursing, which stops a cycle of ways from
		// looping forever; recursion depth grows with the path length.
		if (HasWay(x, y, z, "WayNorth") && !HasDistance(x, y, PlusOne(z)))
		{
			RuntimeServices.SetProperty(Cell(x, y, PlusOne(z)), "distanceFromGoal", NextDistance(x, y, z));
			CheckDistance(x, y, PlusOne(z));
		}
		if (HasWay(x, y, z, "WayEast") && !HasDistance(PlusOne(x), y, z))
		{
			RuntimeServices.SetProperty(Cell(PlusOne(x), y, z), "distanceFromGoal", NextDistance(x, y, z));
			CheckDistance(PlusOne(x), y, z);
		}
		if (HasWay(x, y, z, "WaySouth") && !HasDistance(x, y, MinusOne(z)))
		{
			RuntimeServices.SetProperty(Cell(x, y, MinusOne(z)), "distanceFromGoal", NextDistance(x, y, z));
			CheckDistance(x, y, MinusOne(z));
		}
		if (HasWay(x, y, z, "WayWest") && !HasDistance(MinusOne(x), y, z))
		{
			RuntimeServices.SetProperty(Cell(MinusOne(x), y, z), "distanceFromGoal", NextDistance(x, y, z));
			CheckDistance(MinusOne(x), y, z);
		}
	}
	public virtual void Main()
	{
	}
}
