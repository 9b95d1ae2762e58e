/*
 * Hides its object once more than EndTime seconds pass after InitiateEffect zeroes the timer, if
 * autoDestroy is set; FinishEffect hides it at once.
 */
using System;
using UnityEngine;

[Serializable]
public class EffectActvateManager : MonoBehaviour {
	public bool autoDestroy = true;
	private float timer;
	public float EndTime = 10;

	public void Update () {
		timer += Time.deltaTime;
		if (timer > EndTime && autoDestroy)
			gameObject.SetActive (false);
	}

	public void FinishEffect () {
		gameObject.SetActive (false);
	}

	public void InitiateEffect () {
		timer = 0;
	}
}
