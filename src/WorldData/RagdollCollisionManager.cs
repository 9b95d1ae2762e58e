/*
 * Carries spawn requests from ragdoll parts and instantiates the requested object at most once per
 * createSpan seconds.
 */
using UnityEngine;

[System.Serializable]
public class SoundEffectData
{
	public Vector3 position;
	public Quaternion rotation;
	public GameObject gameObject;
	
	public SoundEffectData ( Vector3 Position , Quaternion Rotation , GameObject gameobject ){
		position = Position;
		rotation = Rotation;
		gameObject = gameobject;
	}

}

[System.Serializable]
public class RagdollCollisionManager : MonoBehaviour
{
	

	public float createSpan = 1.0f;
	private float lastCreate;
	
	public virtual void  CreateCollideSound ( SoundEffectData data   ){
		// Requests inside the span are dropped: with a span of 1 and the last spawn at 5.0,
		// nothing spawns until after 6.0.
		if ( Time.time > lastCreate + createSpan ){
			Instantiate(data.gameObject,data.position , data.rotation);
			lastCreate = Time.time;
		}
	}
}
