/*
 * Each frame chooses single or dual lightmaps and the matching light probes for the whole scene
 * from the current quality level, when isUseLightMap is set.
 */
using UnityEngine;

/// 実行中、実行した時点のQualityで自身のLightmap設定を変更する。
[System.Serializable]
public class LightMapSelector : MonoBehaviour{
    public LightMapSelector()
    {
    }
    public bool isUseLightMap;

    public int WhenQualityLevel;
    /// シングルタイプ
    public LightProbes SingleProbe;
    /// デュアルタイプ
    public LightProbes DualProbe;
    public virtual void Update(){

        /// 指定Quality以下ならシングル
        if(QualitySettings.GetQualityLevel() <= WhenQualityLevel){
            // With isUseLightMap false, both branches leave the global lightmap settings as they
            // are.
            if(isUseLightMap){
                LightmapSettings.lightmapsMode   = LightmapsMode.Single;
                LightmapSettings.lightProbes    = SingleProbe;
            }
        }
        /// 以外ならデュアル
        else{
            if(isUseLightMap){
                LightmapSettings.lightmapsMode   = LightmapsMode.Dual;
                LightmapSettings.lightProbes    = DualProbe;
            }
        }
    }
}
