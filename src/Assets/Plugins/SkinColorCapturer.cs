using UnityEngine;

[System.Serializable]
public class SkinColorCapturer : MonoBehaviour {

	public int SkinMatIndex;

	void SkinColorIs (Color color) {
		if (renderer.sharedMaterials[SkinMatIndex].HasProperty("_Color"))
			renderer.sharedMaterials[SkinMatIndex].SetColor("_Color", color);
	}
}
