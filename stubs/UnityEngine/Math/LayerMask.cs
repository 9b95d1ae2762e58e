// Stand-in for Unity's LayerMask (UnityEngine): 32-bit layer mask with implicit int conversion.
using System;

namespace UnityEngine
{
	[System.Serializable]
	public struct LayerMask
	{
		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }
	}
}
