// Stand-in for Unity's message dispatch (UnityEngine): SendMessage, BroadcastMessage, SendMessageUpwards and the engine's own messages by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

		static MethodInfo[] Find(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo[] found;
			if (!cache.TryGetValue(key, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(Flags | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition() && x.GetParameters().Length == m.GetParameters().Length)) list.Add(m);
				cache[key] = found = list.ToArray();
			}
			return found;
		}

		// Calls the method; a returned IEnumerator starts as a coroutine. Returns whether a receiver was found.
		internal static bool Deliver(Component c, string name, object arg, bool hasArg)
		{
			if (!(c is MonoBehaviour) || c.destroyed) return false;
			MethodInfo[] ms = Find(c.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo m = null;
			if (hasArg) m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && Fits(x.GetParameters()[0].ParameterType, arg));
			if (m == null) m = ms.FirstOrDefault(x => x.GetParameters().Length == 0);
			if (m == null)
			{
				Debug.LogError("Failed to call function " + name + " of class " + c.GetType().Name + "\n" + (hasArg
					? "Calling function " + name + " with the wrong type of parameter"
					: "Calling function " + name + " with no parameters but the function requires 1."));
				return true;
			}
			object r;
			try { r = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
			if (r is IEnumerator) Engine.StartCoroutine((MonoBehaviour)c, (IEnumerator)r, name);
			return true;
		}

		static bool Fits(Type p, object arg) { return arg == null ? !p.IsValueType : p.IsInstanceOfType(arg); }

		internal static object Call(Component c, string name, object arg, bool hasArg)
		{
			MethodInfo[] ms = Find(c.GetType(), name);
			MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == (hasArg ? 1 : 0)) ?? ms.FirstOrDefault();
			if (m == null) { Debug.LogError("Coroutine '" + name + "' couldn't be started!"); return null; }
			try { return m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		internal static void CallIfExists(Component c, string name) { Deliver(c, name, null, false); }
		internal static void CallIfExists(Component c, string name, object arg) { Deliver(c, name, arg, true); }

		static void Report(bool any, string name, SendMessageOptions options)
		{
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void Send(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options)
		{
			bool any = false;
			foreach (Component c in go.components.ToArray()) any |= Deliver(c, name, arg, hasArg);
			Report(any, name, options);
		}
		internal static void Broadcast(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options)
		{
			bool any = false;
			foreach (Component c in go.Descendants(false).ToArray()) any |= Deliver(c, name, arg, hasArg);
			Report(any, name, options);
		}
		internal static void Upwards(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options)
		{
			bool any = false;
			for (Transform t = go.transform; t != null; t = t.parent)
				foreach (Component c in t.gameObject.components.ToArray()) any |= Deliver(c, name, arg, hasArg);
			Report(any, name, options);
		}
	}
}
