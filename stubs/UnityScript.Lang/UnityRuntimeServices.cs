// Working replacement of the UnityScript runtime's UnityScript.Lang.UnityRuntimeServices (UnityScript.Lang): late-bound member reads and method calls, starting coroutines on scripts.
using System;
using System.Collections;
using System.Reflection;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static object GetProperty(object target, string name)
		{
			return Reflect.GetMember(target, name);
		}

		public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
		{
			if (target == null) throw new NullReferenceException("Cannot call '" + name + "' on null.");
			args = args ?? new object[0];
			Type type = target as Type;
			MethodInfo m = Reflect.Select(Reflect.Methods(type ?? target.GetType(), name, type == null), args);
			if (m == null) throw new MissingMethodException((type ?? target.GetType()).FullName, name);
			object result = Reflect.Call(m, m.IsStatic ? null : target, args);
			if (result is IEnumerator routine && scriptBaseType != null && scriptBaseType.IsInstanceOfType(target))
			{
				object[] start = { routine };
				MethodInfo starter = Reflect.Select(Reflect.Methods(target.GetType(), "StartCoroutine", true), start);
				if (starter != null) return Reflect.Call(starter, target, start);
			}
			return result;
		}
	}
}
