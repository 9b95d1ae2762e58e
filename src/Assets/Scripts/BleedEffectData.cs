/*
 * Plain data: the bleed effect starts at pos, local to from, and points along fwd.
 */
using UnityEngine;

/**
 * 出血エフェクトを出す場所 (fromのローカル座標のposから、ローカル方向fwdへ)
 */
[System.Serializable]
public class BleedEffectData
{
	public Transform from;
	public Vector3 pos;
	public Vector3 fwd = Vector3.forward;
}
