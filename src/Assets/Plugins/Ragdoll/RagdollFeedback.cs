/*
 * Steers both shoulder rigidbodies so each arm points along the root body's velocity while a
 * ragdoll is active. `death_ragdoll`'s broadcast messages switch the component on and off. Each
 * physics step, it draws debug rays and then rotates each shoulder a limited amount toward the
 * target.
 */
using UnityEngine;

[System.Serializable]
public class RagdollFeedback : MonoBehaviour {
	
	public Rigidbody rootRigid;
	public death_ragdoll ragdoller;
	public Rigidbody leftShoulder;
	public Vector3 leftArmDirection;
	public Rigidbody rightShoulder;
	public Vector3 rightArmDirection;
	public float mascle = 100;
	public float spring = 100;
	
	/// <summary>
	/// This runs on the `OnStartedRagdoll` broadcast, so the arm steering starts only once the
	/// bones are physical.
	/// </summary>
	void OnStartedRagdoll () {
		enabled = true;
	}
	
	/// <summary>
	/// This runs on the `OnStoppingRagdoll` broadcast, which comes before the recovery blend, so
	/// the steering does not fight the blend.
	/// </summary>
	void OnStoppingRagdoll () {
		enabled = false;
	}
	
	void FixedUpdate () {
		Debug.DrawRay(leftShoulder.position, leftShoulder.transform.TransformDirection(leftArmDirection), Color.green);
		Debug.DrawRay(leftShoulder.position, rootRigid.velocity, Color.red);
		// `FromToRotation` turns the arm's world direction onto the root velocity. Multiplying by
		// the current rotation gives the shoulder's target rotation in world space.
		Quaternion lt = Quaternion.FromToRotation(leftShoulder.transform.TransformDirection(leftArmDirection), rootRigid.velocity) * leftShoulder.rotation;
		// The change is capped at 10 degrees per physics step, so a 90 degree swing takes 9 steps.
		Quaternion ltr = Quaternion.RotateTowards(leftShoulder.rotation, lt, 10);
		leftShoulder.MoveRotation(ltr);

		Debug.DrawRay(rightShoulder.position, rightShoulder.transform.TransformDirection(rightArmDirection), Color.green);
		Debug.DrawRay(rightShoulder.position, rootRigid.velocity, Color.red);
		Quaternion rt = Quaternion.FromToRotation(rightShoulder.transform.TransformDirection(rightArmDirection), rootRigid.velocity) * rightShoulder.rotation;
		Quaternion rtr = Quaternion.RotateTowards(rightShoulder.rotation, rt, 10);
		rightShoulder.MoveRotation(rtr);
	}
}
