/*
 * Shows every effect whose name equals the requested one and hides the rest, so an unknown name
 * hides all of them; on disable it broadcasts DeactivateEffects to each effect, then hides it.
 */
using System;
using UnityEngine;

[Serializable]
public class EffectData {
	public string name;
	public GameObject @object;
}

[Serializable]
public class EffectSwitcher : MonoBehaviour {
	public EffectData[] Effects;

	public void SetEffect (string effectName) {
		var effectData = Effects;
		
		foreach (EffectData effect in effectData) {
			effect.@object.SetActive( false );
		}
			
		for ( int i = 0; i < effectData.Length; i++ )
			effectData[i].@object.SetActive (effectData[i].name == effectName);
	}

	public void OnDisable () {
		var effectData = Effects;
		
		for ( int i = 0; i < effectData.Length; i++ ) {
			// Effects lacking a DeactivateEffects handler raise no error.
			effectData[i].@object.BroadcastMessage( "DeactivateEffects", SendMessageOptions.DontRequireReceiver );
			effectData[i].@object.SetActive( false );
		}
	}
}
