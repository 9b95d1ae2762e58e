// Stand-in for Unity's GUILayout and GUILayoutOption (UnityEngine): the same recorded controls as GUI, with layout groups that only keep their shape.
namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal readonly string kind;
		internal readonly object value;
		internal GUILayoutOption(string kind, object value) { this.kind = kind; this.value = value; }
	}

	public static class GUILayout
	{
		/// <summary>
		/// Options are built but nothing reads them, so sizes and expansion have no effect, unlike
		/// in Unity's layout.
		/// </summary>
		public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption("Height", height); }
		public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption("MaxHeight", maxHeight); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("ExpandWidth", expand); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption("ExpandHeight", expand); }

		/// <summary>
		/// Layout groups do nothing, so controls are not arranged as Unity would arrange them.
		/// </summary>
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		/// <summary>
		/// The scroll position is returned unchanged, so a scroll view never scrolls.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void FlexibleSpace() { }

		public static void Label(string text, params GUILayoutOption[] options) { IMGUI.Record("Label", text, null, null, false); }
		public static void Label(GUIContent content, params GUILayoutOption[] options) { IMGUI.Record("Label", content.text, content.tooltip, null, false); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { IMGUI.Record("Label", text, null, null, false); }
		public static bool Button(string text, params GUILayoutOption[] options) { return IMGUI.Button(new GUIContent(text)); }
		public static bool Button(GUIContent content, params GUILayoutOption[] options) { return IMGUI.Button(content); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return IMGUI.Toggle(value, new GUIContent(text)); }
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return IMGUI.Slider(value, leftValue, rightValue); }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return IMGUI.Text("TextField", text, maxLength); }
		public static string TextArea(string text, params GUILayoutOption[] options) { return IMGUI.Text("TextArea", text, -1); }

		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) { return IMGUI.Window(id, screenRect, func, new GUIContent(text)); }
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, GUIStyle style, params GUILayoutOption[] options) { return IMGUI.Window(id, screenRect, func, new GUIContent(text)); }
	}
}
