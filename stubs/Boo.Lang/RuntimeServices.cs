// Working replacement of the UnityScript runtime's Boo.Lang.Runtime.RuntimeServices (Boo.Lang): late-bound operators, truthiness, equality, slicing, property setting and array concatenation.
using System;
using System.Globalization;
using System.Numerics;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static Array AddArrays(Type resultingElementType, Array lhs, Array rhs)
		{
			int l = lhs == null ? 0 : lhs.Length, r = rhs == null ? 0 : rhs.Length;
			Array result = Array.CreateInstance(resultingElementType, l + r);
			if (l > 0) Array.Copy(lhs, 0, result, 0, l);
			if (r > 0) Array.Copy(rhs, 0, result, l, r);
			return result;
		}

		public static bool ToBool(object value)
		{
			if (value == null) return false;
			if (value is bool b) return b;
			if (value is string s) return s.Length != 0;
			Type t = value.GetType();
			if (Reflect.IsNumeric(t)) return !value.Equals(Convert.ChangeType(0, t, CultureInfo.InvariantCulture));
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
				if (m.Name == "op_Implicit" && m.ReturnType == typeof(bool) && m.GetParameters()[0].ParameterType.IsInstanceOfType(value)) return (bool)m.Invoke(null, new object[] { value });
			return true;
		}

		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (ReferenceEquals(lhs, rhs)) return true;
			if (lhs == null || rhs == null) return UserOperator("op_Equality", lhs, rhs, out object u) ? (bool)u : false;
			if (Reflect.IsNumeric(lhs.GetType()) && Reflect.IsNumeric(rhs.GetType())) return (bool)Arithmetic("op_Equality", lhs, rhs);
			if (lhs is Array a && rhs is Array b)
			{
				if (a.Length != b.Length || a.Rank != 1 || b.Rank != 1) return false;
				for (int i = 0; i < a.Length; i++) if (!EqualityOperator(a.GetValue(i), b.GetValue(i))) return false;
				return true;
			}
			if (UserOperator("op_Equality", lhs, rhs, out object result)) return (bool)result;
			return lhs.Equals(rhs);
		}

		public static object GetSlice(object target, string name, object[] args)
		{
			return Reflect.GetIndexed(string.IsNullOrEmpty(name) ? target : Reflect.GetMember(target, name), args);
		}

		public static object SetProperty(object target, string name, object value)
		{
			return Reflect.SetMember(target, name, value);
		}

		public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs)
		{
			if (operatorName == "op_Addition" && (lhs is string || rhs is string)) return string.Concat(lhs, rhs);
			if (lhs != null && rhs != null && Reflect.IsNumeric(lhs.GetType()) && Reflect.IsNumeric(rhs.GetType())) return Arithmetic(operatorName, lhs, rhs);
			if (operatorName == "op_Equality") return EqualityOperator(lhs, rhs);
			if (operatorName == "op_Inequality") return !EqualityOperator(lhs, rhs);
			if (UserOperator(operatorName, lhs, rhs, out object result)) return result;
			if (lhs is IComparable c && rhs != null && lhs.GetType() == rhs.GetType())
				switch (operatorName)
				{
					case "op_LessThan": return c.CompareTo(rhs) < 0;
					case "op_LessThanOrEqual": return c.CompareTo(rhs) <= 0;
					case "op_GreaterThan": return c.CompareTo(rhs) > 0;
					case "op_GreaterThanOrEqual": return c.CompareTo(rhs) >= 0;
				}
			throw new MissingMethodException("No operator " + operatorName + " for " + (lhs == null ? "null" : lhs.GetType().FullName) + " and " + (rhs == null ? "null" : rhs.GetType().FullName) + ".");
		}

		public static string op_Addition(string lhs, string rhs) { return string.Concat(lhs, rhs); }

		static bool UserOperator(string name, object lhs, object rhs, out object result)
		{
			object[] args = { lhs, rhs };
			foreach (object side in args)
			{
				if (side == null) continue;
				MethodInfo m = Reflect.Select(Reflect.Methods(side.GetType(), name, false), args);
				if (m != null) { result = Reflect.Call(m, null, args); return true; }
			}
			result = null;
			return false;
		}

		static object Arithmetic(string op, object lhs, object rhs)
		{
			if (lhs is char a) lhs = (int)a;
			if (rhs is char b) rhs = (int)b;
			TypeCode l = Type.GetTypeCode(lhs.GetType()), r = Type.GetTypeCode(rhs.GetType());
			if (l == TypeCode.Decimal || r == TypeCode.Decimal) return Apply<decimal>(op, lhs, rhs);
			if (l == TypeCode.Double || r == TypeCode.Double) return Apply<double>(op, lhs, rhs);
			if (l == TypeCode.Single || r == TypeCode.Single) return Apply<float>(op, lhs, rhs);
			if (l == TypeCode.UInt64 || r == TypeCode.UInt64) return Apply<ulong>(op, lhs, rhs);
			if (l == TypeCode.Int64 || r == TypeCode.Int64) return Apply<long>(op, lhs, rhs);
			if (l == TypeCode.UInt32 || r == TypeCode.UInt32)
				return IsUnsigned(l) && IsUnsigned(r) ? Apply<uint>(op, lhs, rhs) : Apply<long>(op, lhs, rhs);
			return Apply<int>(op, lhs, rhs);
		}

		static bool IsUnsigned(TypeCode c) { return c == TypeCode.Byte || c == TypeCode.UInt16 || c == TypeCode.UInt32; }

		static object Apply<T>(string op, object lhs, object rhs) where T : INumber<T>
		{
			T x = (T)Convert.ChangeType(lhs, typeof(T), CultureInfo.InvariantCulture), y = (T)Convert.ChangeType(rhs, typeof(T), CultureInfo.InvariantCulture);
			switch (op)
			{
				case "op_Addition": return x + y;
				case "op_Subtraction": return x - y;
				case "op_Multiply": return x * y;
				case "op_Division": return x / y;
				case "op_Modulus": return x % y;
				case "op_Equality": return x == y;
				case "op_Inequality": return x != y;
				case "op_LessThan": return x < y;
				case "op_LessThanOrEqual": return x <= y;
				case "op_GreaterThan": return x > y;
				case "op_GreaterThanOrEqual": return x >= y;
			}
			throw new MissingMethodException("No operator " + op + " for " + typeof(T).FullName + ".");
		}
	}
}
