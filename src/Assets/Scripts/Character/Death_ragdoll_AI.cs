/*
 * Switches a character from animation-driven to physics-driven when it dies. Start holds every
 * rigidbody kinematic so animation moves the bones. YouAreKilled disables movement, animation and
 * the collider, then releases the bodies with part of the speed they had. Reset fills the
 * references in the editor, and Awake sizes the velocity buffer from rigids, so rigids must be
 * populated before play starts.
 */
using System;
using System.Diagnostics;
using UnityEngine;

using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

using Random = UnityEngine.Random;

[Serializable]
public class Death_ragdoll_AI : MonoBehaviour
{

	public GameObject root;
	public Rigidbody[] rigids;
	public Vector3[] LastVelocity;
	public AnimationClip nullanimation;
	public NaviMeshMover controllScript;
	public MeshMoveAnimator animScript;
	public Collider collid;
	public Animation animComp;
	public virtual void Reset()
	{
		root = gameObject;
		// Passing true also collects rigidbodies on inactive children.
		rigids = root.GetComponentsInChildren<Rigidbody>(true);
		animScript = (MeshMoveAnimator)GetComponentInChildren(typeof(MeshMoveAnimator));
		controllScript = (NaviMeshMover)GetComponent(typeof(NaviMeshMover));
		animComp = (Animation)GetComponentInChildren(typeof(Animation));
	}
	public virtual void Awake()
	{
		LastVelocity = new Vector3[rigids.Length];
	}
	public virtual void Start()
	{
		for (int i = 0; i < rigids.Length; i++)
			rigids[i].isKinematic = true;
	}
	public virtual void YouAreKilled()
	{
		if (transform.root.gameObject.CompareTag("Player")) GameManager.PlayerState = PlayerStates.Dead;
		controllScript.enabled = false;
		animScript.enabled = false;
		collid.enabled = false;
		for (int i = 0; i < rigids.Length; i++)
		{
			LastVelocity[i] = rigids[i].velocity;
		}
		if (nullanimation) animComp.Play(nullanimation.name, PlayMode.StopAll);
		else animComp.enabled = false;
		for (int i = 0; i < rigids.Length; i++)
		{
			rigids[i].isKinematic = false;
			// Each body keeps 80% of its recorded velocity, so (5, 0, -2) becomes (4, 0, -1.6).
			rigids[i].velocity = LastVelocity[i] * 0.8f;
		}
	}
	public virtual string GetNextInit() { return string.Empty; } bool damaging; 
	float damagingtime, damagedtime; 
}
