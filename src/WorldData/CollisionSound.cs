/*
 * Plays the source when a collision from a layer in targetLayer exceeds minimumVelocity, this body
 * is not kinematic, and the source is idle.
 */
using UnityEngine;

[System.Serializable]
public class CollisionSound : MonoBehaviour {
	
	public float 		 minimumVelocity =0.5f;
	public AudioSource 	 audioSource;
	public LayerMask	 targetLayer = 0;
	

	public virtual void OnCollisionEnter ( Collision collision   ){
	
		// The layer index becomes a one-bit mask, so layer 8 gives 256.
		var bitshift = 1 << collision.gameObject.layer ;
 
	   if ( audioSource && 
	        (targetLayer.value & bitshift)>0 )
	   if ( collision.relativeVelocity.magnitude > minimumVelocity )

	   if( !rigidbody.isKinematic )
	   if(!audioSource.isPlaying)

	   audioSource.Play();



	}	
}
