/*
 * Saves a PNG screenshot under persistentDataPath/ScreenShots on the ScreenShot input, naming it
 * by date and a counter that skips existing files.
 */
using System;
using UnityEngine;

[Serializable]
public class TakeScreenShots : MonoBehaviour
{
	private System.DateTime date;
	private int count;
	
	public virtual void Awake()
	{
		// Turned off when the web security sandbox is on, since it writes to the file system.
		if (UnityEngine.Application.webSecurityEnabled == true) enabled = false;
	}
	
	public virtual void Update()
	{
		if (VellatiaInput.GetKeyDown("ScreenShot")){
			if (!System.IO.Directory.Exists(Application.persistentDataPath + "/ScreenShots")){
				System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/ScreenShots");
			}
			date = System.DateTime.Now;
			string fileName = "ScreenShot_" + string.Format("{0:yyyy}{0:MM}{0:dd}", date) + "_" + count;
			// If _0 and _1 already exist the counter settles on _2; past 5000 the search stops and
			// that name is written anyway.
			while (System.IO.File.Exists(Application.persistentDataPath + "/ScreenShots/" + fileName + ".png")){
				if (count > 5000) {
					break;
				}
				
				count ++;
				fileName = "ScreenShot_" + string.Format("{0:yyyy}{0:MM}{0:dd}", date) + "_" + count;
			}
			Application.CaptureScreenshot(Application.persistentDataPath + "/ScreenShots/" + fileName + ".png");
			count++;
		}
	}
}
