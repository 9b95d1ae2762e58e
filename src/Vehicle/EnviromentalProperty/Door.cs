/*
 * When the component is enabled, any collision sends StopIt up the hierarchy.
 */
using UnityEngine;

[System.Serializable]
public class Door : MonoBehaviour
{

	public virtual void  Start (){

	}
	
	public virtual void  OnCollisionEnter (){
		if (enabled)
		SendMessageUpwards("StopIt");
	}
}
