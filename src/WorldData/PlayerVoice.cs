/*
 * Voice subclass for the player whose Start override and Update are empty.
 */
using UnityEngine;

[System.Serializable]
public class PlayerVoice : Voice
{


	public override void  Start (){
		
	}
	
	public virtual void  Update (){
		
	}

}
