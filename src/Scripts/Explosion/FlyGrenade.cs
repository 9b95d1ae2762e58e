/*
 * Detonates this projectile when it collides by spawning HitEffect and destroying itself, except
 * within minFlyTime of spawning; if it never detonates, it is destroyed after 50 seconds. Seeker
 * mode detonates only on contacts that are near head-on and fast enough.
 */
using UnityEngine;

public class FlyGrenade : MonoBehaviour
{
	public GameObject HitEffect;
	public float minFlyTime = 0.5f;
	public bool seekerSim = false;
	public float seekAngle = 20;
	public float seekVelocity = 10;
	public Vector3 centerOfMass;
	public bool createdBlast;
	float flyTime;
	Vector3 pos;
	Quaternion rot;
	GameObject createdHitEffect;
	Vector3 lastPos;

	public void OnDrawGizmosSelected()
	{
		Gizmos.DrawIcon(transform.position+transform.rotation*centerOfMass,"");
	}

	public void Awake()
	{
		Destroy(gameObject,50);
		flyTime = Time.time;
		rigidbody.centerOfMass = centerOfMass;
		createdBlast = false;
		lastPos = transform.position;
	}

	public void CreateBlast()
	{
		// The flag keeps the several contacts of one collision from spawning more than one effect.
		if(!createdBlast){
			if(collider)collider.enabled = false;
			Instantiate(HitEffect, transform.position, transform.rotation);
			createdBlast = true;
			Destroy(gameObject);
		}
	}

	public void FixedUpdate()
	{
		Debug.DrawLine(lastPos,transform.position,Color.red,2);
		lastPos = transform.position;
	}

	public void OnCollisionEnter(Collision collision)
	{
		if(Time.time - flyTime <= minFlyTime)return;
		foreach(ContactPoint contact in collision.contacts)
		{
			// Head-on means the forward axis is within seekAngle of the surface's inward
			// direction.
			if(Vector3.Angle(transform.rotation * Vector3.forward, -contact.normal) > seekAngle || collision.relativeVelocity.magnitude < seekVelocity) {
				if(seekerSim == true)continue;
			}
			CreateBlast();
		}
	}
}
