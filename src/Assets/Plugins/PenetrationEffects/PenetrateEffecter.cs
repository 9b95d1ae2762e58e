/*
 * A serializable MonoBehaviour whose `Start` and `Update` bodies are empty.
 */
using UnityEngine;

[System.Serializable]
public class PenetrateEffecter : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
