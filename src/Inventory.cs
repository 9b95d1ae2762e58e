/*
 * Holds only a static gearing flag, shared by all instances.
 */
using UnityEngine;

public class Inventory : MonoBehaviour
{
	[System.NonSerialized]
	public static bool gearing;
}
