/*
 * Finds the Player-tagged object at Start and moves this object to its position whenever the enter
 * key is pressed.
 */
using UnityEngine;

[System.Serializable]
public class Navtest : MonoBehaviour {
	
	public GameObject a;
	public Navtest() {}
	
	public virtual void Start (){
		a = GameObject.FindGameObjectWithTag("Player");
	}
	
	public virtual void Update (){
		if(Input.GetKeyDown("enter")){
			transform.position = a.transform.position;
		}
	}
}
