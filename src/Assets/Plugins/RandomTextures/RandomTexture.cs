/*
 * Packs a set of textures into one atlas when the object wakes, and assigns the atlas to the
 * material. Each time the object becomes visible, it shows one randomly chosen tile.
 */
using UnityEngine;

[System.Serializable]
public class RandomTexture : MonoBehaviour {

	public Texture2D[] texs;
	Material _mat;
	public Texture2D newPackTex;
	Rect[] rects;
	int nowsel;
	
	void  Awake (){
		// `renderer.material` gives this renderer its own material instance, so the offset changes
		// below affect only this object.
		_mat = renderer.material;
		// Returns one UV rect per input texture, in the same order, with zero padding between
		// tiles.
		rects = newPackTex.PackTextures(texs ,0);
		_mat.SetTexture("_MainTex",newPackTex);
		RandomTex();
	}
	
	void  OnBecameVisible (){
		RandomTex();
	}
		
	void  RandomTex (){
		// The upper bound is exclusive, so the index runs from 0 to `Length - 1`.
		nowsel = Random.Range(0 , rects.Length);
		// A tile at (0.5, 0) with size 0.5×0.5 gives offset (0.5, 0) and scale (0.5, 0.5), so UVs
		// from 0 to 1 cover only that quarter of the atlas.
		_mat.SetTextureOffset  ("_MainTex", new Vector2 (rects [nowsel].xMin, rects [nowsel].yMin));
		_mat.SetTextureScale  ("_MainTex", new Vector2 (rects [nowsel].width, rects [nowsel].height));
	}
}
