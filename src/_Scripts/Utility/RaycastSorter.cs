/*
 * Non-generic IComparer that orders boxed RaycastHit values by ascending distance, nearest first;
 * any other object fails the unboxing cast.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class RaycastSorter : System.Collections.IComparer 
	{
		
	public RaycastSorter()
		{
		}
		
		public virtual int Compare( object a ,  object b )
		{
			RaycastHit ra = ( RaycastHit )a ;
			RaycastHit rb = ( RaycastHit )b ;
			
			return ( ra.distance ).CompareTo( rb.distance );
		}
		
		
		
	}
