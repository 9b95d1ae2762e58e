/*
 * Serializable entry pairing a named clip with a playback volume that defaults to full.
 */
using UnityEngine;

[System.Serializable]
public class SEData
{
	public string name;
	public AudioClip Source;
	public float volume = 1;
}
