// Stand-in for Unity's Application, Debug, PlayerPrefs, Screen, QualitySettings, SystemInfo, Resources, TextAsset, WWW and AsyncOperation (UnityEngine):
// the persistent data folder (overridden by the environment variable UNITY_PERSISTENT_DATA_PATH), scenes registered by name, preferences kept in a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WindowsEditor = 7, LinuxPlayer = 13 }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown = 42 }

	public sealed class Application
	{
		public const string DataPathVariable = "UNITY_PERSISTENT_DATA_PATH";
		internal static bool quitRequested;

		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable(DataPathVariable);
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "Vellatia", "Alicia");
				Directory.CreateDirectory(p);
				return p.Replace('\\', '/');
			}
		}
		public static bool isWebPlayer { get { return false; } }
		public static bool webSecurityEnabled { get { return false; } }
		/// <summary>
		/// This stub always returns LinuxPlayer, whatever the host system is. Unity reports the
		/// platform the game actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static SystemLanguage systemLanguage
		{
			// This stub returns only Japanese (when LANG starts with "ja") or English. Unity reads
			// the operating system's language and can return any member of the enum.
			get { return (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ja") ? SystemLanguage.Japanese : SystemLanguage.English; }
		}
		public static string loadedLevelName { get { return Engine.loadedLevelName; } }

		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			if (Engine.LevelIndex(name) < 0) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); return new AsyncOperation { isDone = true }; }
			return Engine.pendingAsync = new AsyncOperation { level = name };
		}
		public static bool CanStreamedLevelBeLoaded(string levelName) { return Engine.LevelIndex(levelName) >= 0; }
		public static float GetStreamProgressForLevel(string levelName) { return Engine.LevelIndex(levelName) >= 0 ? 1f : 0f; }
		public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
		/// <summary>
		/// This stub only prints the address. Unity opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Driver.Print("OpenURL: " + url); }
		public static void CaptureScreenshot(string filename)
		{
			string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Directory.GetCurrentDirectory(), filename);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			// Saves the PNG of a new Texture2D the size of the screen, not the rendered frame that
			// Unity captures.
			File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
		}
	}

	public sealed class Debug
	{
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Driver.Print("" + message); }
		public static void LogWarning(object message) { Driver.Print("Warning: " + message); }
		public static void LogError(object message) { Driver.Print("Error: " + message); }
		public static void LogException(Exception exception) { Driver.Print("Exception: " + exception); }
		/// <summary>
		/// The Draw methods draw nothing in this stub. In Unity they show lines in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}

	public sealed class PlayerPrefs
	{
		static Dictionary<string, string> prefs;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		static string loadedFrom;

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					prefs = new Dictionary<string, string>();
					if (File.Exists(loadedFrom))
						foreach (string line in File.ReadAllLines(loadedFrom))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) prefs[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
						}
				}
				return prefs;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }
		/// <summary>
		/// Each set rewrites the whole file at once in this stub. Unity keeps changes in memory
		/// until PlayerPrefs.Save or quitting writes them out.
		/// </summary>
		static void Set(string key, string value)
		{
			Prefs[key] = value;
			File.WriteAllLines(FilePath, Prefs.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
		}
		static string Get(string key, char type)
		{
			string v;
			return Prefs.TryGetValue(key, out v) && v.Length > 0 && v[0] == type ? v.Substring(1) : null;
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void SetInt(string key, int value) { Set(key, "i" + value); }
		public static void SetFloat(string key, float value) { Set(key, "f" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s" + value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { string v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public sealed class Screen
	{
		static int _width = 1280, _height = 720;
		static bool _fullScreen;
		static readonly Resolution[] _resolutions = new[] { R(800, 600), R(1024, 768), R(1280, 720), R(1280, 1024), R(1366, 768), R(1600, 900), R(1920, 1080) };
		static Resolution R(int w, int h) { return new Resolution { width = w, height = h, refreshRate = 60 }; }

		public static int width { get { return _width; } }
		public static int height { get { return _height; } }
		public static bool fullScreen { get { return _fullScreen; } set { _fullScreen = value; } }
		public static Resolution[] resolutions { get { return (Resolution[])_resolutions.Clone(); } }
		/// <summary>
		/// Always returns the largest listed mode (1920 x 1080 at 60 Hz), whatever SetResolution
		/// was given. Unity reports the desktop's current mode.
		/// </summary>
		public static Resolution currentResolution { get { return _resolutions[_resolutions.Length - 1]; } }
		public static bool lockCursor { get; set; }
		public static int sleepTimeout { get; set; }
		public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen, 0); }
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			// In this stub the size changes at once and preferredRefreshRate is ignored. Unity
			// applies a new resolution when the current frame ends.
			_width = width; _height = height; _fullScreen = fullscreen;
		}
	}

	public sealed class QualitySettings
	{
		static readonly string[] _names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int level = 3;
		public static string[] names { get { return (string[])_names.Clone(); } }
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Mathf.Clamp(index, 0, _names.Length - 1); }
		public static int vSyncCount { get; set; }
	}

	public sealed class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
				using (SHA1 sha = SHA1.Create()) return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(id)).Select(b => b.ToString("x2")));
			}
		}
	}

	public class TextAsset : Object
	{
		byte[] _bytes = new byte[0];
		public TextAsset() { }
		internal TextAsset(string name, byte[] bytes) { this.name = name; _bytes = bytes; }
		public byte[] bytes { get { return _bytes; } }
		public string text { get { return Encoding.UTF8.GetString(_bytes); } }
	}

	// Resources.Load reads the files that ship in a Resources folder beside the program (copied there from src/**/Resources).
	public sealed class Resources
	{
		internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
			// The first matching file always comes back as a TextAsset, whatever
			// systemTypeInstance asks for. Unity returns only an asset of the requested type.
			return file == null ? null : new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
		}
		/// <summary>
		/// This stub finishes at once without unloading anything. Unity frees unreferenced assets
		/// asynchronously.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string level;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	// Fetches file:// and http(s):// addresses for real; isDone turns true when the answer is in.
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<byte[]> task;
		public readonly string url;

		public WWW(string url)
		{
			this.url = url;
			if (url.StartsWith("file://")) task = Task.Run(() => File.ReadAllBytes(new Uri(url).LocalPath));
			else task = client.GetByteArrayAsync(url);
			// The constructor waits up to ten seconds for the answer. Unity's WWW returns at once
			// and fills in while frames run.
			try { task.Wait(TimeSpan.FromSeconds(10)); } catch (AggregateException) { }
		}
		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return task.IsFaulted ? task.Exception.InnerException.Message : task.IsCompleted ? null : ""; } }
		public byte[] bytes { get { return task.IsCompletedSuccessfully ? task.Result : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public void Dispose() { }
	}
}
