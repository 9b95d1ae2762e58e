/*
 * Serializable clip entry with volume, 3D distance range and subtitle, used by the voice and
 * footstep components.
 */
using UnityEngine;

[System.Serializable]
public class audioData
{
	public AudioClip clip;
	public float minDistance;
	public float maxDistance;
	public float volume = 1;
	public string subtitle;
}
