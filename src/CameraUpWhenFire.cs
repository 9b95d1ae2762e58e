/*
 * Each frame after other updates, the raw x component of this object's local rotation quaternion
 * is lowered by the change in tpsc.recoilPower since last frame, times rate.
 */
using UnityEngine;

[System.Serializable]
public class CameraUpWhenFire : MonoBehaviour {
	
	public ThirdPersonController tpsc;

	public float rate = 1;

	public CameraUpWhenFire() {}

	float last;
	
	public virtual void Start (){
	}
	
	public virtual void LateUpdate (){
		float cur = tpsc.recoilPower;
		Quaternion rot = transform.localRotation;
		// Only the change is applied, e.g. recoil rising 0.2 to 0.5 with rate 1 subtracts 0.3, and
		// falling back adds it again.
		rot.x -= (cur- last) * rate;
		transform.localRotation = rot;
		last = cur;
	}
}
