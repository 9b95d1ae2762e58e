// Stand-in for Unity's GUIStyle, GUISkin and GUIContent (UnityEngine): plain holders; a style named by a string comes from GUI.skin.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public sealed class GUIStyle
	{
		/// <summary>
		/// Only a name is kept, with none of the font, colour, padding or other settings that
		/// Unity's GUIStyle carries.
		/// </summary>
		public string name { get; set; } = "";

		public GUIStyle() { }
		public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }
		public override string ToString() { return name; }
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle box { get; set; } = new GUIStyle { name = "box" };
		public GUIStyle button { get; set; } = new GUIStyle { name = "button" };
		public GUIStyle toggle { get; set; } = new GUIStyle { name = "toggle" };
		public GUIStyle label { get; set; } = new GUIStyle { name = "label" };
		public GUIStyle textField { get; set; } = new GUIStyle { name = "textfield" };
		public GUIStyle textArea { get; set; } = new GUIStyle { name = "textarea" };
		public GUIStyle window { get; set; } = new GUIStyle { name = "window" };
		public GUIStyle[] customStyles { get; set; } = new GUIStyle[0];

		public GUIStyle FindStyle(string styleName)
		{
			foreach (GUIStyle s in new[] { box, button, toggle, label, textField, textArea, window })
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			foreach (GUIStyle s in customStyles ?? new GUIStyle[0])
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			return null;
		}

		// The placeholder skins hold no custom styles, so an unknown name gives a blank style of that name.
		public GUIStyle GetStyle(string styleName) { return FindStyle(styleName) ?? new GUIStyle { name = styleName }; }
	}

	[Serializable]
	public class GUIContent
	{
		public string text { get; set; } = "";
		public string tooltip { get; set; } = "";

		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
		internal static GUIContent[] Temp(string[] texts)
		{
			GUIContent[] r = new GUIContent[texts == null ? 0 : texts.Length];
			for (int i = 0; i < r.Length; i++) r[i] = new GUIContent(texts[i]);
			return r;
		}
	}
}
