/*
 * Reloads the currently loaded level whenever the 2 key is pressed.
 */
using System;
using UnityEngine;

[Serializable]
public class Reloadlevel : MonoBehaviour
{
	public virtual void Update()
	{
		if (Input.GetKeyDown("2")){
			Application.LoadLevel(Application.loadedLevelName);
		}
	}
}
