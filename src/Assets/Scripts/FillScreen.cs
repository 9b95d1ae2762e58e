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
        float tsw = defaultRect.width * currentRate;
        var ts = _guiTexture.pixelInset;
        ts.width = tsw;
        this._guiTexture.pixelInset = ts;
       
        float tx = defaultRect.x * currentRate;
        var tt = _guiTexture.pixelInset;
        tt.x = tx;
        _guiTexture.pixelInset = tt;
        float ty = defaultRect.y * currentRate;
        var tux = _guiTexture.pixelInset;
        tux.y = ty;
        _guiTexture.pixelInset = tux;
    }
}
