/*
 * While the referenced MeleeManager is mounted, shows its escape progress as a label on each GUI
 * pass.
 */
using UnityEngine;

[System.Serializable]
public class MeleeManagerGUI : MonoBehaviour {
	public MeleeManager meleeManager;
	public MeleeManagerGUI () {
	}
	public void Start () {
	}
	
	public void OnGUI () {
		if ((bool)meleeManager.IsMounted ()) {
			GUILayout.Label ("prog " + meleeManager.EscapeProgress);

		}
	
	}


}
