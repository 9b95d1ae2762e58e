/*
 * Fades a GUITexture in and loads nextLevel once its alpha reaches 0.6; in debug mode with effects
 * forced off it destroys itself instead.
 */
using UnityEngine;

[System.Serializable]
public class FadeEffect : FPSComponent {
    public GUITexture _guiTexture;//GUITextureキャッシュ用
    public string nextLevel;

    public FadeEffect()
    {
    }

    public override void Awake()
    {
        _guiTexture = guiTexture;
    }

    public override void Update()
    {
        if(GameManager.debugMode){
            if(GameManager.effectForceOff){
                Destroy(gameObject);
            }
        }

        // Alpha rises by 0.05 per second, so starting from 0 it reaches the 0.6 threshold after 12
        // seconds.
        guiTexture.color = new Color(_guiTexture.color.r,
                                     _guiTexture.color.g,
                                     _guiTexture.color.b,
                                     _guiTexture.color.a+(0.05f*Time.deltaTime));
        if(_guiTexture.color.a >= 0.6f){
            Application.LoadLevel(nextLevel);
        }
    }
}
