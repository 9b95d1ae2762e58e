/*
 * Sets the attached light's render mode and shadows once at Awake from the dynamic-light option,
 * so later option changes do not reach lights that are already awake.
 */
using UnityEngine;

/// ダイナミックライトは、設定に応じてレンダーモードを設定する。
[System.Serializable]
public class DynamicLight : MonoBehaviour
{
    public DynamicLight()
    {
    }
    public virtual void Awake()
    {
        /// フォースは常時強制的にライトを入れる設定。
        if(OptionManager.DynamicsLights == DynamicLightMode.Force){
            light.renderMode = LightRenderMode.ForcePixel;
            light.shadows = LightShadows.Hard;
        }else if(OptionManager.DynamicsLights == DynamicLightMode.Auto){
            light.renderMode = LightRenderMode.Auto;
            light.shadows = LightShadows.Hard;
        }else if(OptionManager.DynamicsLights == DynamicLightMode.Cheap){
            light.renderMode = LightRenderMode.ForceVertex;
            light.shadows = LightShadows.None;
        }else{
            // Any mode other than Force, Auto or Cheap deactivates the whole light object.
            gameObject.SetActive(false);
        }
    }
}
