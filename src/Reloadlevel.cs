using System;
using UnityEngine;

[Serializable]
public class Reloadlevel : MonoBehaviour
{
	public virtual void Update()
	{
		if (Input.GetKey("2")){
			Application.LoadLevel(Application.loadedLevelName);
		}
	}
}
