/*
 * Totals play time: the mission's saved span plus GameManager.PlayTime plus this level's seconds.
 */
using System;
using UnityEngine;

public class ActionManager : MonoBehaviour
{
	public static TimeSpan GetPlayTime()
	{
		return GameManager.currentSingleMission.playTime + TimeSpan.FromSeconds(GameManager.PlayTime + Time.timeSinceLevelLoad);
	}
}
