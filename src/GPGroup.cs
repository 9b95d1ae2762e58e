/*
 * Keeps a group of integer ids in a plain array that is replaced rather than resized on each
 * change: AddGP appends, HasGP scans linearly, and RemoveGP rebuilds the array without any
 * matching entries.
 */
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
		// Appends even when the id is already present, so duplicates can occur.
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
		int[] remaining = new int[0];
		int num = 0;
		int[] current = gps;
		for (int length = current.Length; num < length; num++)
		{
			if (current[num] != id)
			{
				remaining = (int[])RuntimeServices.AddArrays(typeof(int), remaining, new int[] { current[num] });
			}
		}
		gps = remaining;
	}
}
