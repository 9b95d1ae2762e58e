// Stand-in for Unity's Light (UnityEngine): a data holder; nothing is lit.
namespace UnityEngine
{
	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
	public enum LightRenderMode { Auto = 0, ForcePixel = 1, ForceVertex = 2 }

	public sealed class Light : Behaviour
	{
		LightType _type = LightType.Point;
		Color _color = new Color(1f, 1f, 1f, 1f);
		float _intensity = 1f, _range = 10f;
		LightShadows _shadows;
		LightRenderMode _renderMode;

		public LightType type { get { return _type; } set { _type = value; } }
		public Color color { get { return _color; } set { _color = value; } }
		public float intensity { get { return _intensity; } set { _intensity = value; } }
		public float range { get { return _range; } set { _range = value; } }
		public LightShadows shadows { get { return _shadows; } set { _shadows = value; } }
		public LightRenderMode renderMode { get { return _renderMode; } set { _renderMode = value; } }
	}
}
