/*
 * Turns a collision of this body into melee damage sent to whatever it hit, but only while the
 * body moves faster than 3.
 */
using UnityEngine;

public class FreeFallDamager : MonoBehaviour
{
	public void OnCollisionEnter(Collision collision)
	{
		Vector3 hitNormal = Vector3.zero;
		foreach(ContactPoint contact in collision.contacts)
		{
			hitNormal += contact.normal;
		}
		hitNormal /= collision.contacts.Length;
		if(rigidbody.velocity.magnitude > 3)
		
		{
			// Speed 10, mass 2 and an average normal that lines up with the relative velocity give
			// 20; a glancing hit lowers this, and a reversed normal gives zero or less, which the
			// next check skips.
			float damage = collision.relativeVelocity.magnitude*rigidbody.mass*Vector3.Dot(hitNormal,collision.relativeVelocity.normalized);
			if(damage > 0)
			{
				DamageData damageData = new DamageData(damage,0,transform.position,DamageType.Melee,null);
				collision.gameObject.SendMessage("HitBullet",damageData,SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
