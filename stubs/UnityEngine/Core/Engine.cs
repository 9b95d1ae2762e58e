// Stand-in for Unity's player loop (UnityEngine): the scene's objects, Awake/OnEnable/Start/Update/LateUpdate/OnGUI/OnDestroy,
// fixed steps, coroutines, Destroy at the end of the frame and scene loads by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		static readonly List<GameObject> scene = new List<GameObject>();
		static readonly HashSet<Component> awoken = new HashSet<Component>();
		static readonly HashSet<Component> started = new HashSet<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		internal static bool buildingAsset;
		internal static bool inFixedStep;
		internal static string pendingLevel;
		internal static AsyncOperation pendingAsync;
		internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		internal static string loadedLevelName = "";
		internal static int loadedLevel = -1;
		internal static float fixedAccumulator;

		internal static IEnumerable<GameObject> SceneObjects() { return scene.Where(g => !g.destroyed).ToArray(); }
		internal static void Register(GameObject go) { scene.Add(go); }

		internal static void MakeAsset(GameObject go)
		{
			go.isAsset = true;
			scene.Remove(go);
			foreach (Transform c in go.transform.children) MakeAsset(c.gameObject);
		}

		// While a scene is being built, its objects wake only once the whole scene is there, as Unity loads a scene.
		static bool building;

		internal static void ComponentAdded(Component c)
		{
			if (!building && c.gameObject.activeInHierarchy) Wake(c);
		}

		static void Wake(Component c)
		{
			if (c.destroyed || !awoken.Add(c)) return;
			Messages.CallIfExists(c, "Awake");
			if (!(c is Behaviour) || ((Behaviour)c).enabled && !c.destroyed) Enable(c, true);
		}

		static void Enable(Component c, bool on)
		{
			c.EngineEnabledChanged(on);
			if (c is MonoBehaviour) Messages.CallIfExists(c, on ? "OnEnable" : "OnDisable");
		}

		internal static void EnabledChanged(Behaviour b, bool on)
		{
			if (building) return;
			if (!awoken.Contains(b)) { if (on) Wake(b); return; }
			Enable(b, on);
		}

		internal static void ActivationChanged(GameObject go, bool on)
		{
			if (building) return;
			foreach (Component c in go.Descendants(true).ToArray())
			{
				if (c.gameObject.isAsset) continue;
				if (on)
				{
					if (!c.gameObject.activeInHierarchy) continue;
					if (!awoken.Contains(c)) Wake(c);
					else if (!(c is Behaviour) || ((Behaviour)c).enabled) Enable(c, true);
				}
				else if (awoken.Contains(c) && c is Behaviour && ((Behaviour)c).enabled)
				{
					Enable(c, false);
					StopCoroutines(c as MonoBehaviour, null, true);
				}
			}
		}

		// ---------------------------------------------------------------- destroy
		internal static void ScheduleDestroy(Object obj, float t) { toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject)
			{
				GameObject go = (GameObject)obj;
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray().Reverse()) DestroyComponent(c);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				go.destroyed = true;
				scene.Remove(go);
			}
			else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
			else if (obj is Component)
			{
				DestroyComponent((Component)obj);
				((Component)obj).gameObject.components.Remove((Component)obj);
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (awoken.Contains(c))
			{
				if (c is Behaviour && ((Behaviour)c).enabled && c.gameObject.activeInHierarchy) Enable(c, false);
				Messages.CallIfExists(c, "OnDestroy");
			}
			StopCoroutines(c as MonoBehaviour, null, true);
			awoken.Remove(c); started.Remove(c);
			c.destroyed = true;
		}

		// ---------------------------------------------------------------- the frame
		static IEnumerable<Component> Live()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in scene.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components) if (!c.destroyed) list.Add(c);
			return list;
		}
		static void ForEachScript(string message)
		{
			foreach (Component c in Live())
				if (c is MonoBehaviour && started.Contains(c) && c.EngineActive) Messages.CallIfExists(c, message);
		}

		internal static void Frame()
		{
			Time.BeginFrame();
			foreach (Component c in Live())
				if (c is MonoBehaviour && c.EngineActive && awoken.Contains(c) && started.Add(c))
				{
					// This stub sends Main ahead of Start. Unity sends no message named Main.
					Messages.CallIfExists(c, "Main");
					Messages.CallIfExists(c, "Start");
				}
			Input.BeginFrame();
			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				inFixedStep = true;
				Time.BeginFixed();
				ForEachScript("FixedUpdate");
				foreach (Component c in Live()) if (c.EngineActive) c.EngineFixedUpdate();
				Physics.Simulate();
				inFixedStep = false;
				Time.EndFixed();
				StepCoroutines(typeof(WaitForFixedUpdate));
			}
			ForEachScript("Update");
			StepCoroutines(null);
			foreach (Component c in Live()) if (c.EngineActive) c.EngineUpdate();
			ForEachScript("LateUpdate");
			GUI.BeginFrame();
			foreach (Component c in Live())
				if (c is MonoBehaviour && started.Contains(c) && c.EngineActive) GUI.CallOnGUI((MonoBehaviour)c);
			GUI.EndFrame();
			Input.EndFrame();
			StepCoroutines(typeof(WaitForEndOfFrame));
			EndOfFrame();
		}

		static void EndOfFrame()
		{
			foreach (KeyValuePair<Object, float> d in toDestroy.ToArray())
				if (d.Value <= Time.time) { toDestroy.Remove(d); DestroyNow(d.Key); }
			if (pendingAsync != null)
			{
				AsyncOperation op = pendingAsync;
				// Progress moves at a fixed 0.3 a frame up to 0.9, not with real loading work as
				// in Unity. It reads 0.3, 0.6, then 0.9, so with allowSceneActivation true the
				// level loads on the third end of frame after the request.
				op.progress = Mathf.Min(0.9f, op.progress + 0.3f);
				if (op.progress >= 0.9f && op.allowSceneActivation) { pendingAsync = null; LoadNow(op.level); op.progress = 1f; op.isDone = true; }
			}
			if (pendingLevel != null) { string l = pendingLevel; pendingLevel = null; LoadNow(l); }
			if (Application.quitRequested) Shutdown();
		}

		// Quitting: every script hears OnApplicationQuit, then every object is destroyed.
		internal static void Shutdown()
		{
			foreach (Component c in Live()) if (c is MonoBehaviour) Messages.CallIfExists(c, "OnApplicationQuit");
			foreach (GameObject go in scene.ToArray()) if (go.transform.parent == null) DestroyNow(go);
		}

		internal static int LevelIndex(string name) { return scenes.FindIndex(s => s.Key == name); }

		internal static void LoadNow(string name)
		{
			int index = LevelIndex(name);
			if (index < 0) { Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings."); return; }
			foreach (GameObject go in scene.ToArray())
				if (go.transform.parent == null) DestroyNow(go);
			toDestroy.RemoveAll(d => d.Key.destroyed);
			loadedLevelName = name; loadedLevel = index;
			Time.LevelLoaded();
			building = true;
			try { scenes[index].Value(); }
			finally { building = false; }
			foreach (GameObject go in scene.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray()) Wake(c);
			foreach (Component c in Live()) if (c is MonoBehaviour) Messages.CallIfExists(c, "OnLevelWasLoaded", index);
		}

		// ---------------------------------------------------------------- coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine co = new Coroutine { owner = owner, methodName = name };
			if (routine == null) return co;
			co.stack.Add(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			while (!co.stopped && co.stack.Count > 0)
			{
				IEnumerator top = co.stack[co.stack.Count - 1];
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.stopped = true; break; }
				if (!more) { co.stack.RemoveAt(co.stack.Count - 1); continue; }
				object y = top.Current;
				if (y is IEnumerator) { co.stack.Add((IEnumerator)y); continue; }
				if (y is WaitForSeconds) co.waitingOn = Time.time + ((WaitForSeconds)y).seconds;
				else co.waitingOn = y;
				return;
			}
			co.done = true;
			coroutines.Remove(co);
		}

		static void StepCoroutines(Type phase)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.stopped || co.owner == null) { coroutines.Remove(co); co.done = true; continue; }
				object w = co.waitingOn;
				bool ready;
				if (phase != null) ready = w != null && w.GetType() == phase;
				else if (w is float) ready = Time.time >= (float)w;
				else if (w is WaitForFixedUpdate || w is WaitForEndOfFrame) ready = false;
				else if (w is Coroutine) ready = ((Coroutine)w).done || ((Coroutine)w).stopped;
				else if (w is AsyncOperation) ready = ((AsyncOperation)w).isDone;
				else if (w is WWW) ready = ((WWW)w).isDone;
				else ready = true;
				if (ready) { co.waitingOn = null; Advance(co); }
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name) { StopCoroutines(owner, name, false); }
		internal static void StopCoroutines(MonoBehaviour owner, string name, bool invokesToo)
		{
			if (owner == null && !ReferenceEquals(owner, null) == false) return;
			foreach (Coroutine co in coroutines.ToArray())
				if (ReferenceEquals(co.owner, owner) && (name == null ? (invokesToo || co.methodName == null || !co.methodName.StartsWith("Invoke:")) : co.methodName == name))
				{ co.stopped = true; coroutines.Remove(co); }
		}

		// ---------------------------------------------------------------- types by name
		internal static bool HasTypeName(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType) if (t.Name == name) return true;
			return false;
		}
	}
}
