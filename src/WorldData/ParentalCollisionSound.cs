/*
 * On a collision faster than minimumVelocity, from a layer in targetLayer, while this body is not
 * kinematic, broadcasts PlayCollisionSound to this object and its children.
 */
using UnityEngine;

[System.Serializable]
public class ParentalCollisionSound : MonoBehaviour
{
	
	public float minimumVelocity = 0.5f;
	public AudioSource[] audioSources;
	
	public LayerMask targetLayer = 0;
	
   
	public virtual void OnCollisionEnter ( Collision collision   ){
	
		var bitshift = 1 << collision.gameObject.layer ;
	
	   if ( collision.relativeVelocity.magnitude > minimumVelocity )
	   	   if( !rigidbody.isKinematic)
	   	   if (audioSources != null)
	       if ((targetLayer.value & bitshift)>0) BroadcastMessage("PlayCollisionSound" ,SendMessageOptions.DontRequireReceiver);



	}	
}
