using System;
using Boo.Lang.Runtime;
[Serializable]
public class GPGroup
{
	public int[] gps;
	public GPGroup(int[] ids)
	{
		gps = ids;
	}
	public virtual void AddGP(int id)
	{
		gps = (int[])RuntimeServices.AddArrays(typeof(int), gps, new int[] { id });
	}
	public virtual bool HasGP(int id)
	{
		int num = 0;
		int[] array = gps;
		for (int length = array.Length; num < length; num++)
		{
			if (array[num] == id)
			{
				return true;
			}
		}
		return false;
	}
	public virtual void RemoveGP(int id)
	{
		int[] array = new int[0];
		int num = 0;
		int[] array2 = gps;
		for (int length = array2.Length; num < length; num++)
		{
			if (array2[num] != id)
			{
				array = (int[])RuntimeServices.AddArrays(typeof(int), array, new int[] { array2[num] });
			}
		}
		gps = array;
	}
}
