// Stand-in for Unity's ScaleMode (UnityEngine): how GUI.DrawTexture fits an image into its rect.
namespace UnityEngine
{
	public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }
}
