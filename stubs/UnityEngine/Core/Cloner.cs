// Stand-in for Unity's Instantiate (UnityEngine): clones a hierarchy and its components' serialized fields; references into the clone point at the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal class Cloner
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		readonly Dictionary<Object, Object> map = new Dictionary<Object, Object>(new RefEq());

		class RefEq : IEqualityComparer<Object>
		{
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return RuntimeHelpers.GetHashCode(o); }
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (go == null)
			{
				// Objects that are neither a GameObject nor a Component get a shallow memberwise
				// copy here, so their reference fields stay shared with the original. Unity copies
				// their serialized data deeply.
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.ResetIdentity();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Cloner c = new Cloner();
			GameObject root = c.Shell(go, null);
			root.name = go.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> p in c.map.ToArray())
				if (p.Key is Component && !(p.Key is Transform)) c.CopyFields((Component)p.Key, (Component)p.Value);
			Transform t = root.transform;
			t.localPosition = position ?? go.transform.position;
			t.localRotation = rotation ?? go.transform.rotation;
			c.Activate(root);
			return c.map[original];
		}

		GameObject Shell(GameObject src, Transform parent)
		{
			bool was = Engine.buildingAsset;
			Engine.buildingAsset = true;
			GameObject dst = new GameObject(src.name);
			Engine.buildingAsset = was;
			dst.layer = src.layer; dst.tag = src.tag;
			if (!src.activeSelf) dst.SetActive(false);
			map[src] = dst;
			Transform st = src.transform, dt = dst.transform;
			map[st] = dt;
			if (parent != null) dt.SetParent(parent, false);
			dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
			foreach (Component sc in src.components)
			{
				if (sc is Transform || sc.destroyed) continue;
				Component dc = (Component)Activator.CreateInstance(sc.GetType(), true);
				dc.gameObject = dst;
				dst.components.Add(dc);
				if (sc is Behaviour) ((Behaviour)dc).SetEnabledSilently(((Behaviour)sc).enabled);
				map[sc] = dc;
			}
			foreach (Transform child in st.children) Shell(child.gameObject, dt);
			return dst;
		}

		void Activate(GameObject go)
		{
			go.isAsset = false;
			Engine.Register(go);
			foreach (Transform child in go.transform.children) Activate(child.gameObject);
			if (go.transform.parent == null)
				foreach (Component c in go.Descendants(true).ToArray()) if (!(c is Transform)) Engine.ComponentAdded(c);
		}

		static bool Builtin(Type t) { return t.Assembly == typeof(Object).Assembly; }

		void CopyFields(Component src, Component dst)
		{
			for (Type t = src.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Flags))
				{
					if (f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(CompilerGeneratedAttribute), false)) continue;
					// This stub copies only the public fields of script classes. Unity also copies
					// private fields marked with SerializeField.
					if (!Builtin(t) && !f.IsPublic) continue;
					object v = f.GetValue(src);
					if (!Builtin(t) && v != null && !Serializable(f.FieldType)) continue;
					f.SetValue(dst, Copy(v, 0));
				}
		}

		// As Unity's serializer does for a new script: serialized fields left null get an empty string, array or list,
		// or a new instance of their [Serializable] class.
		internal static void FillDefaults(object o, int depth)
		{
			if (depth > 7 || Builtin(o.GetType())) return;
			for (Type t = o.GetType(); t != null && t != typeof(object) && !Builtin(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Flags))
				{
					if (!f.IsPublic || f.IsInitOnly || f.IsNotSerialized) continue;
					Type ft = f.FieldType;
					object v = f.GetValue(o);
					bool plainClass = ft.IsClass && ft.IsSerializable && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && !Builtin(ft);
					if (v == null)
					{
						if (ft == typeof(string)) v = "";
						else if (ft.IsArray && ft.GetArrayRank() == 1 && Serializable(ft)) v = Array.CreateInstance(ft.GetElementType(), 0);
						else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && Serializable(ft)) v = Activator.CreateInstance(ft);
						else if (plainClass && ft.GetConstructor(Type.EmptyTypes) != null) v = Activator.CreateInstance(ft);
						if (v != null) f.SetValue(o, v);
					}
					if (v != null && plainClass && !(v is string)) FillDefaults(v, depth + 1);
				}
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsSerializable || t == typeof(object);
		}

		object Copy(object v, int depth)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : v; }
			if (depth > 7) return null;
			Type t = v.GetType();
			if (t.IsArray)
			{
				Array a = (Array)v, r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), depth + 1), i);
				return r;
			}
			if (v is IList && t.IsGenericType)
			{
				IList r = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) r.Add(Copy(e, depth + 1));
				return r;
			}
			// Dictionaries are copied here, whereas Unity's serializer skips dictionary fields.
			if (v is IDictionary && t.IsGenericType)
			{
				IDictionary r = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in (IDictionary)v) r[e.Key] = Copy(e.Value, depth + 1);
				return r;
			}
			if (t.IsValueType || !t.IsSerializable || Builtin(t) && !t.IsSerializable) return v;
			object copy = RuntimeHelpers.GetUninitializedObject(t);
			for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(Flags))
					f.SetValue(copy, f.IsNotSerialized ? f.GetValue(v) : Copy(f.GetValue(v), depth + 1));
			return copy;
		}
	}
}
