// Working replacement of the UnityScript runtime's late-bound member lookup, overload choice and numeric coercion (Boo.Lang): shared by RuntimeServices and UnityScript.Lang.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	internal static class Reflect
	{
		const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;

		internal static bool IsNumeric(Type t) { if (t.IsEnum) return false; TypeCode c = Type.GetTypeCode(t); return c >= TypeCode.Char && c <= TypeCode.Decimal; }
		static bool IsFloating(TypeCode c) { return c == TypeCode.Single || c == TypeCode.Double || c == TypeCode.Decimal; }

		internal static object Coerce(object value, Type type)
		{
			if (type == typeof(object) || type.IsByRef) return value;
			if (value == null) return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(value)) return value;
			Type under = Nullable.GetUnderlyingType(type) ?? type;
			Type vt = value.GetType();
			if (value is char ch && vt != under) { value = (int)ch; vt = typeof(int); }
			if (under.IsEnum && (IsNumeric(vt) || vt.IsEnum)) return Enum.ToObject(under, Convert.ToInt64(value, CultureInfo.InvariantCulture));
			if (vt.IsEnum && IsNumeric(under)) value = Convert.ChangeType(value, Enum.GetUnderlyingType(vt), CultureInfo.InvariantCulture);
			if (IsNumeric(under) && (IsNumeric(value.GetType()) || value is bool))
			{
				if (!IsFloating(Type.GetTypeCode(under)) && IsFloating(Type.GetTypeCode(value.GetType()))) value = Math.Truncate(Convert.ToDouble(value, CultureInfo.InvariantCulture));
				if (under == typeof(char)) return (char)Convert.ToInt32(value, CultureInfo.InvariantCulture);
				return Convert.ChangeType(value, under, CultureInfo.InvariantCulture);
			}
			foreach (MethodInfo m in under.GetMethods(BindingFlags.Public | BindingFlags.Static))
				if ((m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == under && m.GetParameters()[0].ParameterType.IsInstanceOfType(value)) return m.Invoke(null, new object[] { value });
			throw new InvalidCastException("Cannot convert " + vt + " to " + type + ".");
		}

		internal static int ToIndex(object index)
		{
			if (index is int i) return i;
			if (index == null || !IsNumeric(index.GetType())) throw new ArgumentException("Index must be a number, not " + (index == null ? "null" : index.GetType().ToString()) + ".");
			return (int)Coerce(index, typeof(int));
		}

		static int Score(Type p, object arg)
		{
			if (p.IsByRef) p = p.GetElementType();
			if (arg == null) return !p.IsValueType || Nullable.GetUnderlyingType(p) != null ? 1 : -1;
			if (arg.GetType() == p) return 3;
			if (p.IsInstanceOfType(arg)) return 2;
			if (IsNumeric(p) && IsNumeric(arg.GetType())) return 1;
			return -1;
		}

		internal static T Select<T>(IEnumerable<T> candidates, object[] args) where T : MethodBase
		{
			T best = null; int bestScore = -1;
			foreach (T m in candidates)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length != args.Length) continue;
				int score = 0;
				for (int i = 0; i < ps.Length && score >= 0; i++) { int s = Score(ps[i].ParameterType, args[i]); score = s < 0 ? -1 : score + s; }
				if (score > bestScore) { best = m; bestScore = score; }
			}
			return best;
		}

		internal static object Call(MethodBase m, object target, object[] args)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] real = new object[args.Length];
			for (int i = 0; i < args.Length; i++) real[i] = Coerce(args[i], ps[i].ParameterType);
			return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, real, CultureInfo.InvariantCulture);
		}

		internal static List<MethodInfo> Methods(Type type, string name, bool instance)
		{
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(All))
					if (m.Name == name && !m.ContainsGenericParameters && (instance || m.IsStatic)) list.Add(m);
			return list;
		}

		static MemberInfo Member(Type type, string name, bool instance)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, All);
				if (f != null && (instance || f.IsStatic)) return f;
				foreach (PropertyInfo p in t.GetProperties(All))
					if (p.Name == name && p.GetIndexParameters().Length == 0 && (instance || (p.GetMethod ?? p.SetMethod).IsStatic)) return p;
			}
			throw new MissingMemberException(type.FullName, name);
		}

		internal static object GetMember(object target, string name)
		{
			if (target == null) throw new NullReferenceException("Cannot read '" + name + "' of null.");
			Type st = target as Type;
			MemberInfo m = Member(st ?? target.GetType(), name, st == null);
			object self = st != null ? null : target;
			return m is FieldInfo f ? f.GetValue(self) : ((PropertyInfo)m).GetValue(self);
		}

		internal static object SetMember(object target, string name, object value)
		{
			if (target == null) throw new NullReferenceException("Cannot set '" + name + "' of null.");
			Type st = target as Type;
			MemberInfo m = Member(st ?? target.GetType(), name, st == null);
			object self = st != null ? null : target;
			if (m is FieldInfo f) f.SetValue(self, Coerce(value, f.FieldType));
			else { PropertyInfo p = (PropertyInfo)m; p.SetValue(self, Coerce(value, p.PropertyType)); }
			return value;
		}

		internal static object GetIndexed(object target, object[] args)
		{
			if (target == null) throw new NullReferenceException("Cannot index null.");
			if (target is System.Array array && array.Rank == args.Length)
			{
				int[] indices = new int[args.Length];
				for (int i = 0; i < args.Length; i++) indices[i] = ToIndex(args[i]);
				return array.GetValue(indices);
			}
			if (target is IList list && args.Length == 1 && args[0] != null && IsNumeric(args[0].GetType())) return list[ToIndex(args[0])];
			Type type = target.GetType();
			DefaultMemberAttribute dm = type.GetCustomAttribute<DefaultMemberAttribute>(true);
			List<MethodInfo> getters = new List<MethodInfo>();
			for (Type t = type; t != null; t = t.BaseType)
				foreach (PropertyInfo p in t.GetProperties(All))
					if (p.GetMethod != null && p.GetIndexParameters().Length == args.Length && (dm == null || p.Name == dm.MemberName)) getters.Add(p.GetMethod);
			MethodInfo g = Select(getters, args);
			if (g == null) throw new MissingMemberException(type.FullName, dm == null ? "Item" : dm.MemberName);
			return Call(g, target, args);
		}
	}
}
