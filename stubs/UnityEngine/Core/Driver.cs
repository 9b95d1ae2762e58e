// The stand-in's host driver (its only API beyond Unity's): register scene builders by name, load the first scene, step frames, build prefabs,
// read the log. The input and IMGUI part is in GUI/.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static partial class Driver
	{
		public static readonly List<string> Log = new List<string>();
		public static bool Echo = true;
		public static bool QuitRequested { get { return Application.quitRequested; } }

		public static void Register(string sceneName, Action build)
		{
			Engine.scenes.RemoveAll(s => s.Key == sceneName);
			Engine.scenes.Add(new KeyValuePair<string, Action>(sceneName, build));
		}

		// Starts afresh on this scene: every object goes first.
		public static void Load(string sceneName)
		{
			foreach (GameObject go in Engine.SceneObjects().Where(g => g.transform.parent == null)) Engine.DestroyNow(go);
			Engine.pendingLevel = null; Engine.pendingAsync = null;
			Application.quitRequested = false;
			Engine.LoadNow(sceneName);
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count && !Application.quitRequested; i++) Engine.Frame();
		}

		// Ends the run as Application.Quit does.
		public static void Quit()
		{
			Application.quitRequested = true;
			Engine.Shutdown();
		}

		// A prefab: an object that is not in the scene and gets no messages until it is instantiated.
		public static GameObject Prefab(string name, params Type[] components)
		{
			Engine.buildingAsset = true;
			try { return new GameObject(name, components); }
			finally { Engine.buildingAsset = false; }
		}

		// A text or binary asset, as the inspector hands a scene its TextAssets.
		public static TextAsset MakeTextAsset(string name, byte[] bytes) { return new TextAsset(name, bytes); }

		internal static void Print(string line)
		{
			Log.Add(line);
			if (Echo) Console.WriteLine(line);
		}
	}
}
