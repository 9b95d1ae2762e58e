/*
 * Scales a GUITexture's pixel inset so its height matches the screen while its aspect ratio is
 * kept, recomputing on every OnGUI call from the rectangle recorded at Start.
 */
using UnityEngine;

[System.Serializable]
public class FillScreen : MonoBehaviour
{

	private GUITexture _guiTexture;
	// 親キャンバスから見た自身のRect
	private Rect defaultRect;
	// 最初に配置したサイズでScreen全体に表示可能にする倍率
	private float currentRate;


    public FillScreen()
    {
    }



	public virtual void Start () {
	
		_guiTexture = guiTexture;
		// 親キャンバスから見た自身のRect
		defaultRect = _guiTexture.pixelInset;
		UpdateFill();
	}

	public virtual void OnGUI()
	{	// 指定サイズ全体表示にするアスペクト比保持BG
		UpdateFill();
	}
    public virtual void UpdateFill()
    {
        // A 1024×768 inset on a screen 1080 pixels high gives a rate of 1.40625 and so 1440×1080;
        // the position scales the same way.
        currentRate = (Screen.height/defaultRect.height);
        // Each field is taken from defaultRect, so repeated calls never compound the scaling.
        _guiTexture.pixelInset = defaultRect;
        var heightInset = this._guiTexture.pixelInset;
        heightInset.height =  defaultRect.height * currentRate;
        _guiTexture.pixelInset = heightInset;
        var widthInset = _guiTexture.pixelInset;
        widthInset.width = defaultRect.width * currentRate;
        this._guiTexture.pixelInset = widthInset;
       
        var xInset = _guiTexture.pixelInset;
        xInset.x = defaultRect.x * currentRate;
        _guiTexture.pixelInset = xInset;
        var yInset = _guiTexture.pixelInset;
        yInset.y = defaultRect.y * currentRate;
        _guiTexture.pixelInset = yInset;
    }
}
