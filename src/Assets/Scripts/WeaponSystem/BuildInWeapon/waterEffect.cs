/*
 * A water trigger volume. Each rigidbody inside it gets an upward force equal to its collider's
 * volume times `Floater`. While the main camera's collider is inside, the fog switches to
 * underwater values, and the fog saved in `Awake` is restored on exit.
 */
using UnityEngine;

[System.Serializable]
public class waterEffects : MonoBehaviour
{
	public GameObject splasparticle;
	public Color inWaterColor;
	public float inWaterFogDensity = 0.001f;
	/// <summary>
	/// The fog values are stored as boxed objects and unboxed on exit.
	/// </summary>
	private object defaultfogDensity;
	private object defaultfogcolor;
	public float Floater = 1.0f;
	public float Drag = 2.0f;

	void Awake ()
	{
		defaultfogDensity = RenderSettings.fogDensity;
		defaultfogcolor = RenderSettings.fogColor;
	}

	void OnTriggerStay (Collider other)
	{
		// The exact type match means only box, capsule and sphere colliders float.
		if (other.attachedRigidbody && other.GetType () == typeof(BoxCollider)) {
			BoxCollider box = (BoxCollider)other;
			// The volume comes from the collider's unscaled size. A 1×2×1 box with `Floater` 1
			// gets an upward force of 2 each physics step.
			other.attachedRigidbody.AddForce(new Vector3 (0.0f, box.size.x * box.size.y * box.size.z * Floater, 0.0f));
		}
		
		if (other.attachedRigidbody && other.GetType () == typeof(CapsuleCollider)) {
			CapsuleCollider capsule = (CapsuleCollider)other;
			// The capsule volume is a cylinder plus two hemispheres. With r = 0.5 and h = 2, that
			// is 0.785 + 0.524, or about 1.31.
			other.attachedRigidbody.AddForce(new Vector3 (0.0f, (Mathf.PI * capsule.radius * capsule.radius * (capsule.height - 2 * capsule.radius) + 4f / 3f * Mathf.PI * capsule.radius * capsule.radius * capsule.radius) * Floater, 0.0f));
		}
		
		if (other.attachedRigidbody && other.GetType () == typeof(SphereCollider)) {
			SphereCollider sphere = (SphereCollider)other;
			other.attachedRigidbody.AddForce(new Vector3 (0.0f, 4f / 3f * Mathf.PI * sphere.radius * sphere.radius * sphere.radius * Floater, 0.0f));
		}
	}

	void OnTriggerEnter (Collider other)
	{
		// Only the main camera's collider switches the fog.
		if (other == Camera.main.collider) {
			RenderSettings.fogDensity = inWaterFogDensity;
			RenderSettings.fogColor = inWaterColor;
		}
	}

	void OnTriggerExit (Collider other)
	{
		if (other == Camera.main.collider) {
			RenderSettings.fogDensity = (float)defaultfogDensity;
			RenderSettings.fogColor = (Color)defaultfogcolor;
		}
	}
}
