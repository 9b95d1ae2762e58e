/*
 * Pressing B flips the night vision effect; the light is then set opposite to the effect, or
 * simply flipped when no effect is assigned.
 */
using UnityEngine;

[System.Serializable]
public class NightVisionToggle : MonoBehaviour {
	//使用中の夜間ビジョン
	public NightVisionEffect activeWhenOn;
	public Light activeWhenOff;
	
	public NightVisionToggle () {
	}
	public void Update () {
		if (Input.GetKeyDown ("b")) ToggleVision ();
	}
	
	//夜間視野ゴーグルを付け外しするン
	public void ToggleVision () {
		if (activeWhenOn) activeWhenOn.enabled = !activeWhenOn.enabled;
		if (activeWhenOff) activeWhenOff.enabled = activeWhenOn ? !activeWhenOn.enabled : !activeWhenOff.enabled;
	}
}
