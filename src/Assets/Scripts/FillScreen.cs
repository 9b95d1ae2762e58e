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
        currentRate = (Screen.height/defaultRect.height);
        _guiTexture.pixelInset = defaultRect;
        var td = this._guiTexture.pixelInset;
        td.height =  defaultRect.height * currentRate;
        _guiTexture.pixelInset = td;
        var ts = _guiTexture.pixelInset;
        ts.width = defaultRect.width * currentRate;
        this._guiTexture.pixelInset = ts;
       
        var tt = _guiTexture.pixelInset;
        tt.x = defaultRect.x * currentRate;
        _guiTexture.pixelInset = tt;
        var tux = _guiTexture.pixelInset;
        tux.y = defaultRect.y * currentRate;
        _guiTexture.pixelInset = tux;
    }
}
