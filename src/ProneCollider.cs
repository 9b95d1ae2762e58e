/*
 * Pushes a CharacterController away from touching surfaces along the averaged contact normal, at
 * slipSpeed units per second.
 */
using System;
using UnityEngine;

[Serializable]
public class ProneCollider : MonoBehaviour
{
	public float slipSpeed;
	public CharacterController targetController;
	private Vector3 slipVelocity;
	public ProneCollider() { slipSpeed = 0.5f; }
	
	public virtual void Update()
	{
		if(targetController && targetController.enabled)targetController.Move(slipVelocity * slipSpeed * Time.deltaTime);
		// Cleared every frame, so the push only lasts while contacts keep being reported.
		slipVelocity = Vector3.zero;
	}
	
	public virtual void OnCollisionStay(Collision collisionInfo)
	{
		foreach(ContactPoint contact in collisionInfo.contacts)
		{
			Debug.DrawRay(transform.position, contact.normal);
			slipVelocity += contact.normal;
		}
		slipVelocity.Normalize();
	}
}
