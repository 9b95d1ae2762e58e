/*
 * Immediate-mode GUI helpers called from OnGUI each frame: a picker that steps an index with < and
 * > buttons and wraps at both ends, in a fixed-rect form and a layout form, and a box-in-box
 * progress bar labelled in percent. The picker returns the index, which may have changed, and the
 * caller keeps it and passes it back on the next frame.
 */
using UnityEngine;
using System;

public class VellatiaGUI {
	public static int Selecter (Rect rect, GUIContent[] contents, int selected){
		// Square arrow buttons, as wide as the rect is tall; the label takes the width between
		// them.
		float arrow = rect.height;
		if(GUI.Button(new Rect(rect.x, rect.y, arrow, rect.height), "<")){
			selected = selected <= 0 ? contents.Length - 1 : selected - 1;
		}
		GUI.Label(new Rect(rect.x + arrow, rect.y, rect.width - arrow * 2, rect.height), contents[selected]);
		if(GUI.Button(new Rect(rect.xMax - arrow, rect.y, arrow, rect.height), ">")){
			selected = selected >= contents.Length - 1 ? 0 : selected + 1;
		}
		return selected;
	}

	public static int Selecter (Rect rect, string[] texts, int selected){
		return Selecter(rect, Array.ConvertAll(texts, t => new GUIContent(t)), selected);
	}

	public static void ProgressBar (Rect rect, float value){
		value = Mathf.Clamp01(value);
		GUI.Box(rect, "");
		GUI.Box(new Rect(rect.x, rect.y, rect.width * value, rect.height), Mathf.RoundToInt(value * 100) + "%");
	}
}

public class VellatiaGUILayout {
	public static int Selecter (GUIContent[] contents, int selected){
		GUILayout.BeginHorizontal();
		if(GUILayout.Button("<", GUILayout.ExpandWidth(false))){
			selected = selected <= 0 ? contents.Length - 1 : selected - 1;
		}
		GUILayout.Label(contents[selected]);
		if(GUILayout.Button(">", GUILayout.ExpandWidth(false))){
			selected = selected >= contents.Length - 1 ? 0 : selected + 1;
		}
		GUILayout.EndHorizontal();
		return selected;
	}
}
