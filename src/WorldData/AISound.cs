/*
 * Plays sounds through an AudioSource and reports how loud they are at a distance. Awake falls
 * back to the object's own AudioSource and to the root's FPSRoleManager. StartEffect copies a
 * clip, volume and distance range into the source and plays it, and GetCurrentNoise reads those
 * settings only while the source is playing.
 */
using UnityEngine;

/**
 * AIに聞こえる音。sounderを鳴らしている間、距離に応じた騒音を出す
 * (Voice, FootStepSound, 銃のSoundObjectの基底)
 */
[System.Serializable]
public class AISound : MonoBehaviour
{
	// 鳴らす音源
	public AudioSource sounder;
	// 音を出しているキャラクター
	public FPSRoleManager fpsRoler;

	public virtual void OnDrawGizmosSelected()
	{
		if (sounder)
			Gizmos.DrawWireSphere(sounder.transform.position, sounder.maxDistance);
	}

	public virtual void Awake()
	{
		if (!sounder)
			sounder = audio;
		if (!fpsRoler)
			fpsRoler = (FPSRoleManager)transform.root.GetComponent(typeof(FPSRoleManager));
	}

	public virtual void Start()
	{
	}

	public virtual void CreateFootStep()
	{
	}

	public virtual void StartEffect(audioData newData)
	{
		if (sounder && enabled)
		{
			sounder.clip = newData.clip;
			sounder.volume = newData.volume;
			sounder.minDistance = newData.minDistance;
			sounder.maxDistance = newData.maxDistance;
			StartSendingAISoundWithPlay();
		}
	}

	// FireGun.CreateSoundから: 音を出した者を設定
	public virtual void SetSounder(GameObject root)
	{
		fpsRoler = (FPSRoleManager)root.GetComponent(typeof(FPSRoleManager));
	}

	// 音を鳴らし、鳴っている間AIに聞こえるようにする
	public virtual void StartSendingAISoundWithPlay()
	{
		if (sounder)
			sounder.Play();
	}

	// 音源からdistance離れた所で聞こえる騒音 0..volume (鳴っていなければ0)
	public virtual float GetCurrentNoise(float distance)
	{
		if (!sounder || !sounder.isPlaying)
			return 0;
		if (distance <= sounder.minDistance)
			return sounder.volume;
		// Linear falloff: with min 2, max 12 and volume 0.8, a distance of 7 gives 0.8 × (1 − 0.5)
		// = 0.4; InverseLerp clamps, so the result is 0 at or beyond max.
		return sounder.volume * (1 - Mathf.InverseLerp(sounder.minDistance, sounder.maxDistance, distance));
	}
}
