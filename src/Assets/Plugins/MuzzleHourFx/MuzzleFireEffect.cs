/*
 * Shows a light and a renderer together for a brief muzzle flash, then hides them again; the
 * `flashing` flag makes overlapping `FlashNow` coroutines skip.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MuzzleFireEffect : MonoBehaviour
{
	public Light _light;
	public Renderer Model;
	public bool flashing;
	
	void  Awake ()
	{
		_light.enabled = false;
		Model.enabled = false;
	}
	
	public  IEnumerator  FlashNow ()
	{
		// A call made while a flash is already showing does nothing.
		if (!flashing) {
			flashing = true;
			_light.enabled = true;
			Model.enabled = true;
			
			yield return  typeof(WaitForEndOfFrame);
			
			_light.enabled = false;
			Model.enabled = false;
			flashing = false;
		}
	}
}
