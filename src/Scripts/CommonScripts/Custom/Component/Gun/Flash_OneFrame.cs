/*
 * Destroys its own GameObject at the end of the frame in which Start runs, so whatever is attached
 * to it lasts a single frame.
 */
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

[System.Serializable]
public class FlashOneFrame : MonoBehaviour
{
	public FlashOneFrame()
	{
	}

	public virtual void Start()
	{
		StartCoroutine(SetFlash());
	}

	public virtual IEnumerator SetFlash()
	{
		yield return new WaitForEndOfFrame();
		Destroy(gameObject);
	}
}
