/*
 * Rolls the object about its local z axis, flipping the sign every frame. The magnitude is
 * shakeAngle times distance times the curve, sampled from 1 down to 0 over shakeTime. StartShake
 * restarts it, and the component disables itself when the time runs out.
 */
using UnityEngine;

[System.Serializable]
public class CameraShake : MonoBehaviour
{
	public float shakeAngle = 1.0f;
	public bool isLeft;
	public float shakeTime;
	public AnimationCurve shakeAnim;
	private float currentTime;
	private float currentDistance;
	
	public virtual void  StartShake ( float distance  ){
		currentTime = 0;
		currentDistance = distance;
		enabled = true;
	}
	
	public virtual void  Update (){
		if (isLeft) {
			// Example: shakeAngle 1 and distance 2, with the curve returning 0.5 at that point,
			// give a 1 degree roll.
			var zAngle = shakeAngle * shakeAnim.Evaluate(1- currentTime / shakeTime) * currentDistance;
			var rot = transform.localRotation;
			var euler = rot.eulerAngles;
			euler.z = zAngle;
			rot.eulerAngles = euler;
			transform.localRotation = rot;
		} else {
			var zAngle = -shakeAngle * shakeAnim.Evaluate(1 - currentTime / shakeTime) * currentDistance;
			var rot = transform.localRotation;
			var euler = rot.eulerAngles;
			euler.z = zAngle;
			rot.eulerAngles = euler;
			transform.localRotation = rot;
		}
		isLeft = !isLeft;
		currentTime += Time.deltaTime;
		if (currentTime > shakeTime) enabled = false;
	}
}
