/*
 * Asks an ancestor to spawn soundPrefab at this object's pose when a non-kinematic body hits
 * something outside its own root hierarchy faster than minimumVelocity.
 */
using UnityEngine;

[System.Serializable]
public class RagdollCollisionDetector : MonoBehaviour {
	
	public float minimumVelocity = 0.5f;
	public GameObject soundPrefab;
	public float createSpan = 1.0f;
	private float lastCreate;
	

	public virtual void OnCollisionEnter ( Collision collision   ){
		if (collision.relativeVelocity.magnitude > minimumVelocity )
	   	   if( !rigidbody.isKinematic)
	   	   if ( collision.transform.root != transform.root )
	       	SendMessageUpwards("CreateCollideSound",new SoundEffectData(transform.position , transform.rotation , soundPrefab));
	}	
}
