/*
 * Keeps two fixed pools of prefab instances, shells and hit effects, created inactive in Awake so
 * that requests reuse objects instead of instantiating new ones. CreateShell and CreateHitEffect
 * take an instance from GetNextEnableObject, activate it and broadcast InitiateEffect to restart
 * its timers. When every instance is active, the one handed out longest ago is recycled.
 */
using System;
using UnityEngine;

[Serializable]
public class EffectRequest {
	public Vector3 position;
	public Quaternion rotation;

	public EffectRequest( string t, Vector3 pos, Quaternion rot ) {
		position = pos;
		rotation = rot;
	}
}

[Serializable]
public class EffectList {
	public GameObject gameObject;
	public float lastTime;
}

[Serializable]
public class EffectManager : MonoBehaviour {
	public GameObject ShellObject;
	public int shellMaxCount = 100;
	public GameObject HitEffectObject;
	public int HitEffectMaxCount = 100;
	
	EffectList[] shellObjects;
	EffectList[] hitEffectObjectts;

	private Transform _transform;

	public void Awake () {
		_transform = transform;
		
		shellObjects = new EffectList[ shellMaxCount ];
		for (int i = 0; i < shellObjects.Length; i++) {
			shellObjects[i] = new EffectList();
			shellObjects[i].gameObject = (GameObject)Instantiate(ShellObject, transform.position, transform.rotation);
			shellObjects[i].gameObject.SetActive( false );
			shellObjects[i].gameObject.transform.parent = _transform;
		}
		
		hitEffectObjectts = new EffectList[ HitEffectMaxCount ];
		for (int j = 0; j < hitEffectObjectts.Length; j++) {
			hitEffectObjectts[j] = new EffectList();
			hitEffectObjectts[j].gameObject = (GameObject)Instantiate(HitEffectObject, transform.position, transform.rotation);
			hitEffectObjectts[j].gameObject.SetActive( false );
			hitEffectObjectts[j].gameObject.transform.parent = _transform;
		}
	}
	
	/// <summary>
	/// Returns the first inactive entry, or else the entry with the smallest lastTime, and stamps
	/// the chosen entry with Time.time so it becomes the newest.
	/// </summary>
	public GameObject GetNextEnableObject( EffectList[] list ) {
		EffectList requestOut = new EffectList();
		requestOut.lastTime = Mathf.Infinity;
		
		foreach (EffectList e in list) {
			if ( !e.gameObject.activeSelf ) {
				e.lastTime = Time.time;
				return e.gameObject;
			}
			// The strict less-than keeps the earliest entry on ties: times 3, 1, 1 pick the second
			// entry.
			if ( e.lastTime >= requestOut.lastTime )
				continue;
			requestOut = e;
		}
		
		// With an empty pool the placeholder keeps no gameObject, so null is returned.
		if ( requestOut.gameObject ) {
			requestOut.lastTime = Time.time;
			return requestOut.gameObject;
		}
			
		return default(GameObject);
	}
	
	public GameObject CreateShell () {
		GameObject requestOut = GetNextEnableObject( shellObjects );
		if ( requestOut ) {
			requestOut.SetActive(true);
			requestOut.BroadcastMessage( "InitiateEffect" );
			return requestOut;
		}
		return default(GameObject);
	}
	
	public GameObject CreateHitEffect () {
		GameObject requestOut = GetNextEnableObject( hitEffectObjectts );
		if ( requestOut ) {
			requestOut.SetActive(true);
			requestOut.BroadcastMessage( "InitiateEffect" );
			return requestOut;
		}
		return default(GameObject);
	}
}
