/*
 * Answers PlayCollisionSound by playing its source unless it is already playing.
 */
using UnityEngine;

[System.Serializable]
public class ParentalCollisionSoundDetector : MonoBehaviour
{
	
   public AudioSource audioSource;
  
	public virtual void  PlayCollisionSound (){
		if (!audioSource.isPlaying)
		audioSource.Play();
	}
 }
