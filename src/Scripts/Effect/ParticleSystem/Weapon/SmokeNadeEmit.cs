/*
 * Runs a smoke grenade's timed emission: emission starts off, turns on after startTime seconds,
 * and turns off after a further endTime seconds. At that point the model is hidden, and the object
 * is destroyed once no particles remain.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SmokeNadeEmit : MonoBehaviour {
	public ParticleSystem _emitter;
	public float startTime;
	public float endTime;
	
	private Renderer thisModel;

	public SmokeNadeEmit () {
		startTime = 0.1f;
		endTime = 10.0f;
	}
	
	public void Start () {
		thisModel = renderer;
		_emitter.enableEmission = false;
		SendMessage ("StartEmitSim");
	}
	
	public IEnumerator StartEmitSim () {
		yield return new WaitForSeconds (startTime);
		_emitter.enableEmission = true;
		yield return new WaitForSeconds (endTime);
		_emitter.enableEmission = false;
		thisModel.enabled = false;
		while (_emitter.particleCount != 0) yield return null;
		Destroy (gameObject);
	}
}
