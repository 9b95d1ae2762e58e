/*
 * Serializable data that pairs a movement clip with a target angle and a base playback speed,
 * which defaults to 1.
 */
using UnityEngine;

/// AI用モーション設定データ。

/// Animationクリップの情報を保持する。
[System.Serializable]
public class moveAnim{
    public AnimationClip anim;
    /// 再生中の向かうべき角度。
    public Vector3 bestAngle;
    /// テンプレート制作時点での、当該アニメクリップの再生速度(ベーススピード)
    public float maxAnimSpeed;
	
	public moveAnim()
	{
		maxAnimSpeed =1;
	}
}
