// Working replacement of the UnityScript runtime's UnityScript.Lang.Array (UnityScript.Lang): JavaScript-style dynamic array of objects.
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		readonly List<object> items;

		public Array() { items = new List<object>(); }

		public Array(int length)
		{
			if (length < 0) throw new ArgumentOutOfRangeException(nameof(length), "Invalid array length.");
			items = new List<object>(new object[length]);
		}

		public Array(params object[] items) { this.items = items == null ? new List<object>() : new List<object>(items); }

		public static implicit operator Array(System.Array array)
		{
			if (array == null) return null;
			Array result = new Array();
			foreach (object item in array) result.items.Add(item);
			return result;
		}

		public object this[int index]
		{
			get { return items[index]; }
			set { if (index >= items.Count) length = index + 1; items[index] = value; }
		}

		public int length
		{
			get { return items.Count; }
			set
			{
				if (value < 0) throw new ArgumentOutOfRangeException(nameof(value), "Invalid array length.");
				if (value < items.Count) items.RemoveRange(value, items.Count - value);
				else while (items.Count < value) items.Add(null);
			}
		}

		public int push(object value) { items.Add(value); return items.Count; }

		public void Add(object value) { items.Add(value); }

		public Array splice(int index, int howMany, params object[] insert)
		{
			int count = items.Count;
			int start = index < 0 ? Math.Max(count + index, 0) : Math.Min(index, count);
			int remove = Math.Max(0, Math.Min(howMany, count - start));
			Array removed = new Array(items.GetRange(start, remove).ToArray());
			items.RemoveRange(start, remove);
			if (insert != null) items.InsertRange(start, insert);
			return removed;
		}

		public System.Array ToBuiltin(Type type)
		{
			System.Array result = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++) result.SetValue(Reflect.Coerce(items[i], type), i);
			return result;
		}

		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
	}
}
