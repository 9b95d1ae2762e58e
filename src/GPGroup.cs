using System;
using Boo.Lang.Runtime;
[Serializable]
public class GPGroup
{
	public int[] gps;
	public GPGroup(int[] c)
	{
		gps = c;
	}
	public virtual void AddGP(int c)
	{
		gps = (int[])RuntimeServices.AddArrays(typeof(int), gps, new int[] { c });
	}
	public virtual bool HasGP(int c)
	{
		int num = 0;
		int[] array = gps;
		for (int length = array.Length; num < length; num++)
		{
			if (array[num] == c)
			{
				return true;
			}
		}
		return false;
	}
	public virtual void RemoveGP(int c)
	{
		int[] array = new int[0];
		int num = 0;
		int[] array2 = gps;
		for (int length = array2.Length; num < length; num++)
		{
			if (array2[num] != c)
			{
				array = (int[])RuntimeServices.AddArrays(typeof(int), array, new int[] { array2[num] });
			}
		}
		gps = array;
	}
}
