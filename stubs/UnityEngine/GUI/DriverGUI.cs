// Stand-in host driver, GUI and input part (UnityEngine): press/hold/release keys, set axes, click and type into the controls recorded on the last frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GUIControl
	{
		public string Kind { get; internal set; }
		public string Text { get; internal set; }
		public string Tooltip { get; internal set; }
		public string Name { get; internal set; }
		public bool Enabled { get; internal set; }
		public string Window { get; internal set; }
		public int WindowId { get; internal set; }
		public string Value { get; internal set; }
		public override string ToString()
		{
			return Kind + " \"" + Text + "\"" + (Name != null ? " #" + Name : "") + (Value != null && Value != Text ? " = " + Value : "")
				+ (Enabled ? "" : " [disabled]") + (Window != null ? " (in window \"" + Window + "\")" : "");
		}
	}

	public static partial class Driver
	{
		public static void Press(KeyCode key) { Input.Press(key); }
		public static void Hold(KeyCode key) { Input.Hold(key); }
		public static void Release(KeyCode key) { Input.Release(key); }
		public static void SetAxis(string name, float value) { Input.SetAxis(name, value); }
		public static bool Click(string text) { return IMGUI.Queue(text, null, false); }
		public static bool Click(string text, int occurrence) { return IMGUI.Queue(text, null, false, occurrence); }
		public static bool Type(string fieldTextOrName, string newText) { return IMGUI.Queue(fieldTextOrName, newText, true); }
		public static IReadOnlyList<GUIControl> Controls { get { return IMGUI.last; } }
	}
}
