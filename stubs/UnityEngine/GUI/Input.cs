// Stand-in for Unity's Input (UnityEngine): keys by KeyCode and by Unity's key names, mouse buttons, axes by name; all set by the host driver.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> holding = new HashSet<KeyCode>(), tapped = new HashSet<KeyCode>(), releasedAtEnd = new HashSet<KeyCode>();
		static readonly List<KeyValuePair<KeyCode, int>> pending = new List<KeyValuePair<KeyCode, int>>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly Dictionary<string, KeyCode> names = new Dictionary<string, KeyCode>();
		internal static readonly List<Event> frameEvents = new List<Event>();
		const int PressKey = 0, HoldKey = 1, ReleaseKey = 2;

		static Input()
		{
			foreach (KeyCode k in Enum.GetValues(typeof(KeyCode))) names[KeyName(k)] = k;
		}

		static string KeyName(KeyCode k)
		{
			int v = (int)k;
			if (k >= KeyCode.A && k <= KeyCode.Z) return ((char)v).ToString();
			if (v >= 33 && v <= 96) return ((char)v).ToString();
			if (k >= KeyCode.Keypad0 && k <= KeyCode.Keypad9) return "[" + (v - 256) + "]";
			if (k >= KeyCode.F1 && k <= KeyCode.F15) return "f" + (v - 281);
			if (k >= KeyCode.Mouse0 && k <= KeyCode.Mouse6) return "mouse " + (v - 323);
			if (k >= KeyCode.JoystickButton0 && k <= KeyCode.Joystick4Button19)
				return v < 350 ? "joystick button " + (v - 330) : "joystick " + ((v - 330) / 20) + " button " + ((v - 330) % 20);
			switch (k)
			{
				case KeyCode.None: return "none";
				case KeyCode.Backspace: return "backspace";
				case KeyCode.Delete: return "delete";
				case KeyCode.Tab: return "tab";
				case KeyCode.Clear: return "clear";
				case KeyCode.Return: return "return";
				case KeyCode.Pause: return "pause";
				case KeyCode.Escape: return "escape";
				case KeyCode.Space: return "space";
				case KeyCode.KeypadPeriod: return "[.]";
				case KeyCode.KeypadDivide: return "[/]";
				case KeyCode.KeypadMultiply: return "[*]";
				case KeyCode.KeypadMinus: return "[-]";
				case KeyCode.KeypadPlus: return "[+]";
				case KeyCode.KeypadEnter: return "enter";
				case KeyCode.KeypadEquals: return "[equals]";
				case KeyCode.UpArrow: return "up";
				case KeyCode.DownArrow: return "down";
				case KeyCode.RightArrow: return "right";
				case KeyCode.LeftArrow: return "left";
				case KeyCode.Insert: return "insert";
				case KeyCode.Home: return "home";
				case KeyCode.End: return "end";
				case KeyCode.PageUp: return "page up";
				case KeyCode.PageDown: return "page down";
				case KeyCode.Numlock: return "numlock";
				case KeyCode.CapsLock: return "caps lock";
				case KeyCode.ScrollLock: return "scroll lock";
				case KeyCode.RightShift: return "right shift";
				case KeyCode.LeftShift: return "left shift";
				case KeyCode.RightControl: return "right ctrl";
				case KeyCode.LeftControl: return "left ctrl";
				case KeyCode.RightAlt: return "right alt";
				case KeyCode.LeftAlt: return "left alt";
				case KeyCode.RightCommand: return "right cmd";
				case KeyCode.LeftCommand: return "left cmd";
				case KeyCode.LeftWindows: return "left super";
				case KeyCode.RightWindows: return "right super";
				case KeyCode.AltGr: return "alt gr";
				case KeyCode.Help: return "help";
				case KeyCode.Print: return "print screen";
				case KeyCode.SysReq: return "sys req";
				case KeyCode.Break: return "break";
				case KeyCode.Menu: return "menu";
			}
			return k.ToString().ToLowerInvariant();
		}

		static KeyCode ByName(string name)
		{
			KeyCode k;
			if (name == null || !names.TryGetValue(name, out k)) throw new ArgumentException("Input Key named: " + name + " is unknown");
			return k;
		}

		// A "joystick button N" key answers for button N of any joystick.
		static bool In(HashSet<KeyCode> set, KeyCode key)
		{
			if (set.Contains(key)) return true;
			if (key < KeyCode.JoystickButton0 || key > KeyCode.JoystickButton19) return false;
			for (int j = 1; j <= 4; j++) if (set.Contains(key + 20 * j)) return true;
			return false;
		}

		public static bool GetKey(KeyCode key) { return In(held, key); }
		public static bool GetKey(string name) { return GetKey(ByName(name)); }
		public static bool GetKeyDown(KeyCode key) { return In(down, key); }
		public static bool GetKeyDown(string name) { return GetKeyDown(ByName(name)); }
		public static bool GetKeyUp(KeyCode key) { return In(up, key); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		/// <summary>
		/// An axis the driver never set gives 0 in this stub, unlike Unity, which throws an
		/// ArgumentException for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
		/// <summary>
		/// Unlike Unity, where GetAxis smooths keyboard and joystick input and GetAxisRaw does not,
		/// this stub returns the same value from both: the value the driver last set.
		/// </summary>
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
		public static bool anyKey { get { return held.Count > 0; } }
		public static bool anyKeyDown { get { return down.Count > 0; } }

		// ---------------------------------------------------------------- driver side
		internal static void Press(KeyCode key) { pending.Add(new KeyValuePair<KeyCode, int>(key, PressKey)); }
		internal static void Hold(KeyCode key) { pending.Add(new KeyValuePair<KeyCode, int>(key, HoldKey)); }
		internal static void Release(KeyCode key) { pending.Add(new KeyValuePair<KeyCode, int>(key, ReleaseKey)); }
		internal static void SetAxis(string name, float value) { axes[name] = value; }

		internal static void BeginFrame()
		{
			down.Clear(); up.Clear(); frameEvents.Clear();
			up.UnionWith(releasedAtEnd); releasedAtEnd.Clear();
			foreach (KeyValuePair<KeyCode, int> p in pending)
			{
				KeyCode k = p.Key;
				if (p.Value == ReleaseKey)
				{
					holding.Remove(k); tapped.Remove(k);
					if (held.Remove(k)) up.Add(k);
					continue;
				}
				held.Add(k); down.Add(k);
				if (p.Value == HoldKey) { holding.Add(k); tapped.Remove(k); }
				else if (!holding.Contains(k)) tapped.Add(k);
				if (k > KeyCode.None && k < KeyCode.Mouse0)
					frameEvents.Add(new Event { type = EventType.KeyDown, keyCode = k, character = (int)k >= 32 && (int)k < 127 ? (char)k : '\0' });
			}
			pending.Clear();
		}

		internal static void EndFrame()
		{
			// A key sent by Press stays held only for its own frame unless Hold is keeping it
			// down. It is dropped here, and GetKeyUp reports it after the next BeginFrame.
			foreach (KeyCode k in tapped) { held.Remove(k); releasedAtEnd.Add(k); }
			tapped.Clear(); down.Clear(); up.Clear(); frameEvents.Clear();
		}
	}
}
