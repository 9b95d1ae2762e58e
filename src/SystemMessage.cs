/*
 * Keeps a static, capped log of messages that any code can append through AddSystemMessage. Each
 * new message makes the log show as a scrollable text area with a hide button.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class SystemMessage : MonoBehaviour
{
	[NonSerialized] public static int maxLength = 100;
	[NonSerialized] public static string[] systemMessageString;
	[NonSerialized] public static bool isShow;
	private Vector2 scrollPos;

	public virtual void Awake()
	{
		// AddSystemMessage reads this array's Length, so it needs an instance to have woken first.
		systemMessageString = new string[0];
	}
	
	public virtual void OnGUI()
	{
		if (isShow){
			string message = null;
			// Joins the lines with newlines; message stays null when the log is empty.
			foreach(string msg in systemMessageString)message += msg + "\n";
			if (systemMessageString != null){
				scrollPos = GUILayout.BeginScrollView(scrollPos, GUILayout.MaxHeight(Screen.height / 2));
				GUILayout.TextArea(message);
				GUILayout.EndScrollView();
				if (GUILayout.Button("hide")){
					isShow = false;
				}
			}
		}
	}
	
	public static void AddSystemMessage(string message)
	{
		// Once the log passes maxLength, each new message drops the oldest, so with 100 it stays
		// at 101 entries.
		if (systemMessageString.Length > maxLength){
			string[] tempArray = new string[0];
			for (int i = 1; i < systemMessageString.Length; i ++){
				tempArray = tempArray.Concat(new string[]{systemMessageString[i]}).ToArray();
			}
			tempArray = tempArray.Concat(new string[]{message}).ToArray();
			systemMessageString = tempArray;
		}else{
			systemMessageString = systemMessageString.Concat(new string[]{message}).ToArray();
		}
		isShow = true;
	}
}
