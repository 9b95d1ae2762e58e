using UnityEngine;

public class ForceOption : MonoBehaviour {

	// Update is called once per frame
	public void Update () {
		// The option screen is reopened every frame, so closing it never sticks.
		if(!OptionManager.showOption)
			OptionManager.showOption = true;
	}
}
