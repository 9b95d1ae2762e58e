/*
 * SetBool stores the on flag and shows or hides the whole GameObject to match.
 */
using UnityEngine;

/**
 * 銃のレーザーサイト。プレイヤーが持ったときだけ点く (FireGun.ActiveGun/DeactiveGun)
 */
[System.Serializable]
public class Laser : MonoBehaviour {
	public bool isOn;

	public virtual void SetBool(bool on){
		isOn = on;
		gameObject.SetActive(on);
	}
}
