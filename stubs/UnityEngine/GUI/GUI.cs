// Stand-in for Unity's GUI (UnityEngine): immediate-mode controls that record themselves for the frame and answer the host driver's clicks and typing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	public static class GUI
	{
		public delegate void WindowFunction(int id);

		static GUISkin _skin;
		public static GUISkin skin { get { return _skin ? _skin : IMGUI.DefaultSkin; } set { _skin = value; } }
		public static bool enabled { get; set; } = true;
		public static bool changed { get; set; }
		public static Color color { get; set; } = Color.white;
		public static int depth { get; set; }
		/// <summary>
		/// The color and the matrix are only stored and reset for each OnGUI call, and no control
		/// uses them, whereas Unity applies them to what it draws.
		/// </summary>
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static string tooltip { get; set; } = "";

		public static void SetNextControlName(string name) { IMGUI.nextName = name; }
		public static void FocusWindow(int windowID) { }
		public static void BringWindowToFront(int windowID) { }
		/// <summary>
		/// Groups do nothing here, so there is no clipping and none of the offset Unity applies to
		/// controls inside a group, and every Rect passed to a control is ignored.
		/// </summary>
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }

		public static void Label(Rect position, string text) { IMGUI.Record("Label", text, null, null, false); }
		public static void Label(Rect position, GUIContent content) { IMGUI.Record("Label", content.text, content.tooltip, null, false); }
		/// <summary>
		/// The style is ignored, so the control is recorded exactly like the unstyled overload.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) { IMGUI.Record("Label", text, null, null, false); }
		public static void Box(Rect position, string text) { IMGUI.Record("Box", text, null, null, false); }
		public static void Box(Rect position, string text, GUIStyle style) { IMGUI.Record("Box", text, null, null, false); }
		/// <summary>
		/// DrawTexture neither draws nor records anything here.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }

		public static bool Button(Rect position, string text) { return IMGUI.Button(new GUIContent(text)); }
		public static bool Button(Rect position, GUIContent content) { return IMGUI.Button(content); }
		public static bool Toggle(Rect position, bool value, string text) { return IMGUI.Toggle(value, new GUIContent(text)); }
		public static bool Toggle(Rect position, bool value, GUIContent content) { return IMGUI.Toggle(value, content); }
		public static int Toolbar(Rect position, int selected, string[] texts) { return IMGUI.Cells("Toolbar", selected, GUIContent.Temp(texts)); }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return IMGUI.Slider(value, leftValue, rightValue); }

		// ---------------------------------------------------------------- engine side
		internal static void BeginFrame() { IMGUI.BeginFrame(); }
		internal static void CallOnGUI(MonoBehaviour mb) { IMGUI.CallOnGUI(mb); }
		internal static void EndFrame() { IMGUI.EndFrame(); }
	}

	// The recorder behind GUI and GUILayout: this frame's controls, the last frame's, and the driver's clicks and typing waiting for them.
	internal static class IMGUI
	{
		internal class Pending { public int mode; public string key, newText; public bool input; public int ordinal, seen; public bool done; }

		static GUISkin defaultSkin;
		internal static GUISkin DefaultSkin { get { return defaultSkin ?? (defaultSkin = new GUISkin { name = "GameSkin" }); } }
		static List<GUIControl> current = new List<GUIControl>();
		internal static IReadOnlyList<GUIControl> last = new List<GUIControl>().AsReadOnly();
		static List<Pending> queued = new List<Pending>(), active = new List<Pending>();
		static readonly Dictionary<Type, MethodInfo> onGUI = new Dictionary<Type, MethodInfo>();
		static readonly List<KeyValuePair<int, string>> windows = new List<KeyValuePair<int, string>>();
		static bool recording;
		static string hoverText, hoverName;
		internal static string nextName;

		static readonly string[] clickKinds = { "Button", "Toggle", "Toolbar", "SelectionGrid" }, inputKinds = { "TextField", "TextArea", "Slider" };

		static string Key(GUIControl c, int mode) { return mode == 0 ? c.Text : mode == 1 ? c.Name : c.Value; }
		static bool Fits(GUIControl c, int mode, string key, bool input)
		{
			if (Array.IndexOf(input ? inputKinds : clickKinds, c.Kind) < 0) return false;
			if (input && mode == 0 && c.Kind == "Slider") return false;
			if (input && mode == 2 && c.Kind != "Slider") return false;
			return Key(c, mode) == key;
		}

		// The driver: finds the control on the last frame (by text, then by name; sliders also by value) and queues the input for the next frame.
		internal static bool Queue(string key, string newText, bool input) { return Queue(key, newText, input, 1); }
		internal static bool Queue(string key, string newText, bool input, int occurrence)
		{
			for (int mode = 0; mode < (input ? 3 : 2); mode++)
			{
				List<GUIControl> found = new List<GUIControl>();
				foreach (GUIControl c in last) if (Fits(c, mode, key, input)) found.Add(c);
				if (found.Count == 0) continue;
				int i = -1;
				for (int n = 0; n < occurrence; n++)
					if ((i = i + 1 < found.Count ? found.FindIndex(i + 1, c => c.Enabled) : -1) < 0) return false;
				queued.Add(new Pending { mode = mode, key = key, newText = newText, input = input, ordinal = i });
				return true;
			}
			return false;
		}

		internal static GUIControl Record(string kind, string text, string tip, string value, bool takesName)
		{
			string name = null;
			if (takesName) { name = nextName; nextName = null; }
			if (!recording) return null;
			GUIControl c = new GUIControl
			{
				Kind = kind, Text = text ?? "", Tooltip = tip ?? "", Name = name, Enabled = GUI.enabled, Value = value,
				Window = windows.Count > 0 ? windows[windows.Count - 1].Value : null, WindowId = windows.Count > 0 ? windows[windows.Count - 1].Key : -1
			};
			current.Add(c);
			if (c.Tooltip != "" && ((hoverName != null && c.Name == hoverName) || (!string.IsNullOrEmpty(hoverText) && c.Text == hoverText))) GUI.tooltip = c.Tooltip;
			return c;
		}

		static Pending Hit(GUIControl c, bool input)
		{
			if (c == null) return null;
			foreach (Pending p in active)
			{
				if (p.done || p.input != input || !Fits(c, p.mode, p.key, input) || p.seen++ != p.ordinal) continue;
				p.done = true;
				if (!c.Enabled) return null;
				hoverText = c.Text; hoverName = c.Name;
				if (c.Tooltip != "") GUI.tooltip = c.Tooltip;
				GUI.changed = true;
				return p;
			}
			return null;
		}

		internal static bool Button(GUIContent content) { return Hit(Record("Button", content.text, content.tooltip, null, true), false) != null; }

		internal static bool Toggle(bool value, GUIContent content)
		{
			GUIControl c = Record("Toggle", content.text, content.tooltip, value.ToString(), true);
			if (Hit(c, false) == null) return value;
			c.Value = (!value).ToString();
			return !value;
		}

		internal static int Cells(string kind, int selected, GUIContent[] cells)
		{
			string name = nextName; nextName = null;
			int result = selected;
			GUIControl[] recs = new GUIControl[cells.Length];
			for (int i = 0; i < cells.Length; i++)
			{
				nextName = name;
				if (Hit(recs[i] = Record(kind, cells[i].text, cells[i].tooltip, (i == selected).ToString(), true), false) != null) result = i;
			}
			nextName = null;
			for (int i = 0; i < recs.Length; i++) if (recs[i] != null) recs[i].Value = (i == result).ToString();
			return result;
		}

		internal static float Slider(float value, float left, float right)
		{
			GUIControl c = Record("Slider", "", null, value.ToString(CultureInfo.InvariantCulture), true);
			Pending p = Hit(c, true);
			float v;
			if (p == null || !float.TryParse(p.newText, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) return value;
			v = Mathf.Clamp(v, Mathf.Min(left, right), Mathf.Max(left, right));
			c.Value = v.ToString(CultureInfo.InvariantCulture);
			return v;
		}

		internal static string Text(string kind, string text, int maxLength)
		{
			GUIControl c = Record(kind, text, null, text, true);
			Pending p = Hit(c, true);
			if (p == null) return text;
			string t = p.newText ?? "";
			if (maxLength >= 0 && t.Length > maxLength) t = t.Substring(0, maxLength);
			c.Text = c.Value = t;
			return t;
		}

		internal static Rect Window(int id, Rect rect, GUI.WindowFunction func, GUIContent title)
		{
			Record("Window", title.text, title.tooltip, null, false);
			windows.Add(new KeyValuePair<int, string>(id, title.text ?? ""));
			bool enabled = GUI.enabled; Color color = GUI.color;
			// The window function runs at once inside the caller's OnGUI, and the rect comes back
			// unchanged, so windows never move, whereas Unity calls window functions later and
			// returns the rect after any dragging.
			try { if (func != null) func(id); }
			finally { windows.RemoveAt(windows.Count - 1); GUI.enabled = enabled; GUI.color = color; }
			return rect;
		}

		// ---------------------------------------------------------------- the frame
		internal static void BeginFrame()
		{
			current = new List<GUIControl>();
			active = queued; queued = new List<Pending>();
		}

		internal static void EndFrame()
		{
			last = current.AsReadOnly();
			active = new List<Pending>();
		}

		static MethodInfo FindOnGUI(Type type)
		{
			MethodInfo m;
			if (onGUI.TryGetValue(type, out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
				m = t.GetMethod("OnGUI", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			return onGUI[type] = m;
		}

		// A key the driver pressed this frame reaches OnGUI first as its own KeyDown event; then the repaint pass records the controls.
		internal static void CallOnGUI(MonoBehaviour mb)
		{
			MethodInfo m = FindOnGUI(mb.GetType());
			if (m == null) return;
			foreach (Event e in Input.frameEvents.ToArray())
				if (e.type != EventType.Used && mb) Invoke(mb, m, e, false);
			// Unity also sends a Layout event before each other event, but here OnGUI sees only
			// the driver's key events and one Repaint, so code that runs only on EventType.Layout
			// never runs.
			if (mb) Invoke(mb, m, new Event { type = EventType.Repaint }, true);
		}

		static void Invoke(MonoBehaviour mb, MethodInfo m, Event e, bool record)
		{
			GUI.skin = null; GUI.enabled = true; GUI.changed = false; GUI.color = Color.white; GUI.matrix = Matrix4x4.identity; GUI.tooltip = "";
			Event.current = e; recording = record; nextName = null;
			try { m.Invoke(mb, null); }
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
			finally { Event.current = null; recording = false; windows.Clear(); nextName = null; }
		}
	}
}
