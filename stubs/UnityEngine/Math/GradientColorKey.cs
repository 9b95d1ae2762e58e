// Stand-in for Unity's GradientColorKey (UnityEngine): a color key (color, time) of a Gradient.
using System;

namespace UnityEngine
{
	[System.Serializable]
	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}
}
