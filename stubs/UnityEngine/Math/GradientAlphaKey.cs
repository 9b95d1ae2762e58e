// Stand-in for Unity's GradientAlphaKey (UnityEngine): an alpha key (alpha, time) of a Gradient.
using System;

namespace UnityEngine
{
	[System.Serializable]
	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;

		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}
}
