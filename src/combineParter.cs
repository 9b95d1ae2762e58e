/*
 * Plain data with four public fields and no logic; the arrays hold whatever the caller assigns.
 */
using UnityEngine;

/**
 * CharactorCustomize.FinalizeModel の作業用: 同じマテリアルの組でまとめるメッシュ、そのボーン、設定を写す元のレンダラー
 */
[System.Serializable]
public class combineParter
{
	public CombineInstance[] combine;
	public Material[] materials;
	public Transform[] bones;
	public SkinnedMeshRenderer prot;
}
