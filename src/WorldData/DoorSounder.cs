/*
 * Receives the door sound messages broadcast by DoorManager and plays the matching clip on one
 * shared audio source. A request is dropped when its clip is unassigned or the source is already
 * playing, so a new cue never cuts off the current one.
 */
using UnityEngine;

[System.Serializable]
public class DoorSounder  : MonoBehaviour {

    public AudioClip OpenSound;
	public AudioClip ClosingSound;
	public AudioClip ClosedSound;
	public AudioClip LockedSound;
	
	public AudioSource audioSource;

    public virtual void PlayOpenSound(){
    	if (OpenSound && !audioSource.isPlaying)
    	{
    		audioSource.clip = OpenSound;
    		audioSource.Play();
    	}
        
    }
    
    public virtual void PlayClosedSound(){
        if (ClosedSound && !audioSource.isPlaying)
    	{
    		audioSource.clip = ClosedSound;
    		audioSource.Play();
    	}
    }
    
    public virtual void PlayClosingSound(){
         if (ClosingSound && !audioSource.isPlaying)
    	{
    		audioSource.clip = ClosingSound;
    		audioSource.Play();
    	}
    }
    
    public virtual void PlayLockedSound(){
        if (LockedSound && !audioSource.isPlaying)
    	{
    		audioSource.clip = LockedSound;
    		audioSource.Play();
    	}
    }
}
