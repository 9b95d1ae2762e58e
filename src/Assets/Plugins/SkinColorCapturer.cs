/*
 * Sets the `_Color` of one chosen material slot to a color received by `SkinColorIs`.
 */
using UnityEngine;

[System.Serializable]
public class SkinColorCapturer : MonoBehaviour {

	public int SkinMatIndex;

	void SkinColorIs (Color color) {
		// Materials whose shader lacks `_Color` are left unchanged.
		if (renderer.materials[SkinMatIndex].HasProperty("_Color"))
			renderer.materials[SkinMatIndex].SetColor("_Color", color);
	}
}
