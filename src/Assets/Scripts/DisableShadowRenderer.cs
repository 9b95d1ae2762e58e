/*
 * Turns a light's shadows off while the quality level is at or below a threshold, and otherwise
 * restores the shadow mode the light had at Start.
 */
using UnityEngine;
/// <summary>
/// Disable有効化されたらShadow Castタイプを変え、
/// 描画負荷を下げる処理を行う。
/// </summary>
[System.Serializable]
public class DisableShadowRenderer : MonoBehaviour
{
    public DisableShadowRenderer()
    {
    }
    public int WhenQualityLevel;
    Light _light;
    UnityEngine.LightShadows defaultShadowMode;
    public virtual void Start()
    {
        _light = (Light)gameObject.GetComponent(typeof(Light));
        defaultShadowMode = _light.shadows;
    }
    public virtual void Update()
    {
        /// Qualityが指定値以下ならLightのShadow CastModeを
        /// NoShadowに設定する。
        if (QualitySettings.GetQualityLevel() <= WhenQualityLevel)
        {
            // This is checked every frame, so quality changes at runtime take effect; with
            // WhenQualityLevel 1, levels 0 and 1 lose shadows.
            _light.shadows = LightShadows.None;
        }
        else
        {
            _light.shadows = defaultShadowMode;
        }
    }
}
