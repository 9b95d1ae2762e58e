using UnityEngine;

public class FollowWithOffset : MonoBehaviour {
	
	public Transform target;
	public Vector3 Offset;
	private Transform _transfrom;
	// Use this for initialization
	public void Start () {
		// The offset is applied in Start so the object is already in place on the first frame.
		_transfrom = transform;
		if(_transfrom && target)
			_transfrom.position = target.position + Offset;
	}
	
	// Update is called once per frame
	public void Update () {
		// An unset or destroyed target makes the object stop following.
		if(_transfrom && target)
			_transfrom.position = target.position + Offset;
	}
}
