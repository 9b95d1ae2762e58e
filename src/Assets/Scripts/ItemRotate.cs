/*
 * Spins an item around its local up axis at speed degrees per second, and stops updating while
 * FPSComponent reports it invisible.
 */
using UnityEngine;

[System.Serializable]
public class ItemRotate : FPSComponent {

	public float speed;
	public Transform _transform;


    public ItemRotate()
    {
        speed = 1.0f;
    }

    public override void Start () {
		 _transform = transform;
	
	}
	
	public override void Update () {
		_transform.Rotate(Vector3.up, speed * Time.deltaTime);
	}
	
	public override void OnFPSInvisible () {
		this.enabled = false;
	}
	
	public override void OnFPSVisible () {
		this.enabled = true;
	}
}
