using UnityEngine;

[System.Serializable]
public class AudioVolumer : MonoBehaviour
{
	// 音量にかける割合 (EarSimが耳鳴りの音量を入れる)
	public float finalRate = 1;
}
