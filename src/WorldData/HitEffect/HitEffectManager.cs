/*
 * Replays a reusable hit effect. InitiateEffect clears both particle systems and hides the
 * optional objects. SetFrontPos, SetBackPos and SetSoundPos then place each part at a given pose
 * and start it. Once a side has started, Update sends FinishEffect upward when neither particle
 * system is playing. OnDisable clears the started flag and returns the parts to their local origin
 * for the next use.
 */
using UnityEngine;

[System.Serializable]
public class HitEffectManager : MonoBehaviour
{
   	public HitEffectData thisObject;
   	private bool started;
   		
	public virtual void  Start (){
		// Fetched from the sound object at start, replacing any inspector value.
		thisObject.audioVolumer = (AudioVolumer) thisObject.SoundObject.GetComponent(typeof(AudioVolumer));
	}
	
	public virtual void  Update (){
		if ( started){
		
		if (!thisObject.frontSideParticle.isPlaying && !thisObject.backSideParticle.isPlaying){
			  SendMessageUpwards("FinishEffect");
		}
		
		}
	}

	public virtual void  InitiateEffect (){
		thisObject.frontSideParticle.Clear(true);
		thisObject.backSideParticle.Clear(true);
		
		if (thisObject.frontSideObject)	thisObject.frontSideObject.SetActive(false);
		if (thisObject.backSideObject) thisObject.backSideObject.SetActive(false);
	}
	
	public virtual void  SetFrontPos ( Trnsfrm trnsfrm   ){
		thisObject.frontSideParticle.transform.position = trnsfrm.position;
		thisObject.frontSideParticle.transform.rotation = trnsfrm.rotation;
		thisObject.frontSideParticle.Play();
		
		// started is set only when a side is placed, so Update cannot report a finish before the
		// effect has begun.
		started = true;

		if (thisObject.frontSideObject) {
			thisObject.frontSideObject.SetActive(true);
			thisObject.frontSideObject.transform.position = trnsfrm.position;
			thisObject.frontSideObject.transform.rotation = trnsfrm.rotation;
		}
	}
	
	public virtual void  SetBackPos ( Trnsfrm trnsfrm  ){
			thisObject.backSideParticle.transform.position = trnsfrm.position;
			thisObject.backSideParticle.transform.rotation = trnsfrm.rotation;
			thisObject.backSideParticle.Play();
			
			started = true;

			if (thisObject.backSideObject) {
				thisObject.backSideObject.SetActive(true);
				thisObject.backSideObject.transform.position = trnsfrm.position;
				thisObject.backSideObject.transform.rotation = trnsfrm.rotation;
			}
	}
	public virtual void  SetSoundPos ( Trnsfrm trnsfrm  ){
		thisObject.SoundObject.transform.position = trnsfrm.position;
		thisObject.SoundObject.transform.rotation = trnsfrm.rotation;
	    thisObject.SoundObject.clip = thisObject.playClip;
		thisObject.SoundObject.Play();
	}
	
	public virtual void  OnDisable (){
		started=false;

		thisObject.frontSideParticle.transform.localPosition = Vector3.zero;
		thisObject.backSideParticle.transform.localPosition= Vector3.zero;
		thisObject.SoundObject.transform.localPosition = Vector3.zero;
	}
}
