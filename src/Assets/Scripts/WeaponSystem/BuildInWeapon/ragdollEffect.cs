/*
 * A simpler ragdoll for a player driven by a `CharacterController`. While animated, it rescans the
 * child rigidbodies every frame and stores each one's velocity plus the controller's velocity.
 * Starting the ragdoll disables both controllers and frees the bodies with part of that stored
 * velocity. Stopping it makes them kinematic again, and keys 1, 2 and 3 trigger death, start and
 * stop.
 */
using UnityEngine;

[System.Serializable]
public class death_ragdoll1 : MonoBehaviour
{
	public GameObject root;
	public UnityScript.Lang.Array rigids = new UnityScript.Lang.Array();
	public UnityScript.Lang.Array transforms = new UnityScript.Lang.Array();
	public UnityScript.Lang.Array LastVelocity = new UnityScript.Lang.Array();
	public AnimationClip nullanimation;
	public AnimationClip recoverAnimation;
	private CharacterController controller;
	private ThirdPersonController controllScript;
	private Animation animComp;

	/// <summary>
	/// A static flag shared by all instances, set in `Awake` and on death.
	/// </summary>
	public static object playerdead;

	private bool damaging;
	private float damagingtime;
	private float damagedtime;

	public bool ragdolling;

	void Awake ()
	{
		playerdead = false;
		controller = GetComponent<CharacterController>();
		controllScript = GetComponent<ThirdPersonController>();
	}

	void Update ()
	{
		if (!ragdolling) {
			rigids = root.GetComponentsInChildren(typeof(Rigidbody));
			transforms = root.GetComponentsInChildren(typeof(Transform));
			
			for (int i = 0; i < rigids.length; i++) {
				// Stored motion combines bone and character movement. A bone at rest on a
				// controller moving at (3,0,0) stores (3,0,0).
				LastVelocity[i] = ((Rigidbody)rigids[i]).velocity + controller.velocity;
			}
			
			if (damaging) {
				// Once `damagingtime` seconds have passed since `damagedtime`, both controllers
				// are re-enabled.
				if ((Time.time - damagedtime) > damagingtime) {
					damaging = false;
					controller.enabled = true;
					controllScript.enabled = true;
				}
			}
		}
	}

	void LateUpdate ()
	{
		// Key 1 broadcasts death, key 2 starts the ragdoll and key 3 stops it.
		if (Input.GetKeyDown("1"))
			BroadcastMessage("YouAreKilled");
		
		if (Input.GetKeyDown("2"))
			StartRagdoll();
		
		if (Input.GetKeyDown("3"))
			StopRagdoll();
	}

	void StartRagdoll ()
	{
		controller.enabled = false;
		controllScript.enabled = false;
		ragdolling = true;
		
		animation.Play(nullanimation.name, PlayMode.StopAll);
		
		rigids = root.GetComponentsInChildren(typeof(Rigidbody));
		
		for (int i = 0; i < rigids.length; i++) {
			((Rigidbody)rigids[i]).isKinematic = false;
			((Rigidbody)rigids[i]).velocity = (Vector3)LastVelocity[i] * 0.8f;
		}
	}

	void StopRagdoll ()
	{
		ragdolling = false;
		controller.enabled = true;
		controllScript.enabled = true;
		
		for (int i = 0; i < rigids.length; i++) {
			((Rigidbody)rigids[i]).isKinematic = true;
		}
	}

	void YouAreKilled ()
	{
		playerdead = true;
		// Marks the player dead in the shared game state before the ragdoll starts.
		GameManager.PlayerState = PlayerStates.Dead;
		StartRagdoll();
	}
}
