/*
 * Fades a GUI texture's alpha toward a random target scaled by Initial, and re-rolls that target
 * every one to two seconds. Once EndEffect has run and the alpha falls below 0.01, it destroys its
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class BloodLossEffect : MonoBehaviour
{

	private float nowTarget = 0;
	public float Initial  = 1.0f;
	private bool enableEffect;
	
	public virtual void  Start (){
		enableEffect = true;
		StartCoroutine(StartEffect());
		StartCoroutine(StartRandomizer());
	}
	
	public virtual void  SetInitial ( float initial  ){
		Initial = Mathf.Clamp01(initial);

	}
	
	public virtual void  EndEffect (){
		enableEffect = false;
		Initial = 0;
	}
	
	public virtual IEnumerator StartEffect (){
		while (true){
			yield return null;
			var color = guiTexture.color;
			// Lerping by deltaTime closes a fraction of the remaining gap each frame, so after
			// EndEffect sets Initial to 0 the alpha decays toward 0.
			color.a = Mathf.Lerp ( guiTexture.color.a , nowTarget * Initial , Time.deltaTime );
			guiTexture.color = color;
		    if ( guiTexture.color.a < 0.01f && !enableEffect)
			
			Destroy (gameObject);
	   }
		
	}
	
	public virtual IEnumerator StartRandomizer (){
		while (enableEffect){
			yield return new WaitForSeconds( Random.Range(1f,2f) );
		   	nowTarget = Random.value;
		}
		
	}
}
