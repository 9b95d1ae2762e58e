/*
 * Keeps an AudioSource's volume at a captured base volume times finalRate times the option volume
 * for its audio type. It reapplies this every frame, so option changes and finalRate edits take
 * effect at once.
 */
using UnityEngine;

[System.Serializable]
public class AudioVolumer : MonoBehaviour
{
	// 音量にかける割合 (EarSimが耳鳴りの音量を入れる)
	public float finalRate = 1;
	// 音の種類 (オプションのどの音量をかけるか)
	public AudioTypes audioType = AudioTypes.SE;
	// 元の音量 (AudioSourceに入っていた音量)
	public float baseVolume = 1;

	private AudioSource _audioSource;

	public virtual void Awake()
	{
		_audioSource = audio;
		// Captures the inspector volume before the first ApplyVolume overwrites it; reading the
		// volume after that would scale an already scaled value.
		if (_audioSource) baseVolume = _audioSource.volume;
		ApplyVolume();
	}

	// AudioSourceの音量を変えた後に送られる (AIVoices): それを元の音量にする
	public virtual void InitiateAudioVolumer()
	{
		if (_audioSource) baseVolume = _audioSource.volume;
		ApplyVolume();
	}

	public virtual void Update()
	{
		ApplyVolume();
	}

	// 音量 = 元の音量 × finalRate × オプションの音量
	public virtual void ApplyVolume()
	{
		if (_audioSource) _audioSource.volume = baseVolume * finalRate * GetOptionVolume();
	}

	public virtual float GetOptionVolume()
	{
		switch (audioType)
		{
			case AudioTypes.BGM: return OptionManager.BGMVolume;
			case AudioTypes.SE:
			case AudioTypes.SESpecial: return OptionManager.SEVolume;
			case AudioTypes.Voice: return OptionManager.VoiceVolume;
		}
		return 1;
	}
}
