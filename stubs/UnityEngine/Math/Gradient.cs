// Stand-in for Unity's Gradient (UnityEngine): color/alpha key gradient evaluated with linear interpolation (defaults to opaque white).
using System;

namespace UnityEngine
{
	[System.Serializable]
	public class Gradient
	{
		GradientColorKey[] m_ColorKeys = new GradientColorKey[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		GradientAlphaKey[] m_AlphaKeys = new GradientAlphaKey[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public Gradient() { }

		public GradientColorKey[] colorKeys
		{
			get { return (GradientColorKey[])m_ColorKeys.Clone(); }
			set
			{
				m_ColorKeys = value == null ? new GradientColorKey[0] : (GradientColorKey[])value.Clone();
				Array.Sort(m_ColorKeys, (a, b) => a.time.CompareTo(b.time));
			}
		}
		public GradientAlphaKey[] alphaKeys
		{
			get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
			set
			{
				m_AlphaKeys = value == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])value.Clone();
				Array.Sort(m_AlphaKeys, (a, b) => a.time.CompareTo(b.time));
			}
		}
		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			this.colorKeys = colorKeys;
			this.alphaKeys = alphaKeys;
		}

		public Color Evaluate(float time)
		{
			Color c = Color.white;
			int n = m_ColorKeys.Length;
			if (n > 0)
			{
				if (time <= m_ColorKeys[0].time) c = m_ColorKeys[0].color;
				else if (time >= m_ColorKeys[n - 1].time) c = m_ColorKeys[n - 1].color;
				else
					for (int i = 0; i < n - 1; i++)
						if (time <= m_ColorKeys[i + 1].time)
						{
							float dt = m_ColorKeys[i + 1].time - m_ColorKeys[i].time;
							c = Color.Lerp(m_ColorKeys[i].color, m_ColorKeys[i + 1].color, dt > 0f ? (time - m_ColorKeys[i].time) / dt : 1f);
							break;
						}
			}
			float a = 1f;
			int m = m_AlphaKeys.Length;
			if (m > 0)
			{
				if (time <= m_AlphaKeys[0].time) a = m_AlphaKeys[0].alpha;
				else if (time >= m_AlphaKeys[m - 1].time) a = m_AlphaKeys[m - 1].alpha;
				else
					for (int i = 0; i < m - 1; i++)
						if (time <= m_AlphaKeys[i + 1].time)
						{
							float dt = m_AlphaKeys[i + 1].time - m_AlphaKeys[i].time;
							a = Mathf.Lerp(m_AlphaKeys[i].alpha, m_AlphaKeys[i + 1].alpha, dt > 0f ? (time - m_AlphaKeys[i].time) / dt : 1f);
							break;
						}
			}
			c.a = a;
			return c;
		}
	}
}
