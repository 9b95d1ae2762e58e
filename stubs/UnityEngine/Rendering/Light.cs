// Stand-in for Unity's Light (UnityEngine): a data holder; nothing is lit.
namespace UnityEngine
{
	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
	public enum LightRenderMode { Auto = 0, ForcePixel = 1, ForceVertex = 2 }

	public sealed class Light : Behaviour
	{
		LightShadows _shadows;
		LightRenderMode _renderMode;

		public LightShadows shadows { get { return _shadows; } set { _shadows = value; } }
		public LightRenderMode renderMode { get { return _renderMode; } set { _renderMode = value; } }
	}
}
