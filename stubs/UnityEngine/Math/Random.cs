// Stand-in for Unity's Random (UnityEngine): seedable deterministic random numbers (int Range exclusive max, float Range inclusive).
using System;

namespace UnityEngine
{
	public sealed class Random
	{
		static int s_Seed = Environment.TickCount;
		/// <summary>
		/// Numbers come from System.Random, so a given seed yields different sequences than Unity's
		/// own generator.
		/// </summary>
		static System.Random s_Rng = new System.Random(s_Seed);

		public static int seed
		{
			get { return s_Seed; }
			set { s_Seed = value; s_Rng = new System.Random(value); }
		}
		public static float value { get { return s_Rng.Next(0, 16777217) / 16777216f; } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max)
		{
			if (min < max) return (int)(min + (long)(s_Rng.NextDouble() * ((long)max - min)));
			if (min > max) return (int)(min - (long)(s_Rng.NextDouble() * ((long)min - max)));
			return min;
		}
		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f), a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(Mathf.Max(0f, 1f - z * z));
				return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
			}
		}
		public static Vector3 insideUnitSphere { get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); } }
	}
}
