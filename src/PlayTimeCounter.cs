/*
 * Adds the time since the level loaded to GameManager.PlayTime on destroy, and saves the running
 * total per slot.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayTimeCounter : MonoBehaviour
{
	public virtual void OnDestroy()
	{
		GameManager.PlayTime += Time.timeSinceLevelLoad;
	}
	
	public virtual void SaveAll(int slotnum)
	{
		PlayerPrefs.SetFloat("Slot" + slotnum + "_" + "PlayTime", GameManager.PlayTime + Time.timeSinceLevelLoad);
	}
}
