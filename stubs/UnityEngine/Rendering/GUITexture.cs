// Stand-in for Unity's GUITexture (UnityEngine): a data holder for a screen-space image; nothing is drawn.
namespace UnityEngine
{
	public sealed class GUITexture : Behaviour
	{
		Texture _texture;
		Color _color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		Rect _pixelInset;

		public Texture texture { get { return _texture; } set { _texture = value; } }
		public Color color { get { return _color; } set { _color = value; } }
		public Rect pixelInset { get { return _pixelInset; } set { _pixelInset = value; } }
	}
}
