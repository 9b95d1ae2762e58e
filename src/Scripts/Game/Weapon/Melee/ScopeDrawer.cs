/*
 * Main sets this object's GUI texture to the scope image, stretched over the full screen.
 */
using UnityEngine;

[System.Serializable]
public class ScopeDrawer : MonoBehaviour {
	public Texture2D ScopeTexture;

	public ScopeDrawer () {}

	public void Main () {
		guiTexture.texture = ScopeTexture;
		guiTexture.pixelInset = new Rect (0, 0, Screen.width, Screen.height);
	}
}
