// Stand-in for Unity's RenderSettings, LightmapSettings and LightProbes (UnityEngine): scene-wide values held as set.
namespace UnityEngine
{
	public enum LightmapsMode { Single = 0, Dual = 1, Directional = 2 }

	public sealed class LightProbes : Object { }

	public sealed class LightmapSettings
	{
		public static LightmapsMode lightmapsMode { get; set; }
		public static LightProbes lightProbes { get; set; }
	}

	public sealed class RenderSettings
	{
		static Color _fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		static float _fogDensity = 0.01f;
		/// <summary>
		/// Fog values are only stored here; Unity applies them to rendered fog.
		/// </summary>
		public static Color fogColor { get { return _fogColor; } set { _fogColor = value; } }
		public static float fogDensity { get { return _fogDensity; } set { _fogDensity = value; } }
	}
}
