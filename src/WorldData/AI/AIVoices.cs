/*
 * Plays randomly chosen voice lines for an AI unit from the clip sets in AISpeach. Each Say method
 * picks one entry of its category and passes it to StartEffect. StartEffect skips the request
 * while the source is playing, configures the source from the entry, and posts a subtitle to the
 * SectorMaster object when the listener is within range. It then plays the clip. YouAreKilled
 * disables the component, which makes StartEffect ignore later requests.
 */
using UnityEngine;

[System.Serializable]
public class AISpeach {
	public audioData[] Yes;
	public audioData[] No;
	public audioData[] FoundEnemy;
	public audioData[] Reloading;
	public audioData[] Forwarding;
	public audioData[] Firing;
	public audioData[] UnderFire;
	public audioData[] KilledEnemy;
	public audioData[] FinishCombat;
}

[System.Serializable]
public class AIVoices  : Voice {

	public AISpeach Voices;
	
	private GameObject _informer;
    private AudioListener _listener;
    
	public override void  Start (){
		// Both lookups run once at start and are reused by every StartEffect call.
		_informer =  GameObject.FindWithTag("SectorMaster");
		_listener = (AudioListener) FindObjectOfType(typeof(AudioListener));
		
	}
	public virtual void  SayGoing (){
		// Empty categories are skipped. Integer Random.Range excludes its upper bound, so the
		// index stays inside the array.
		if (Voices.Forwarding.Length != 0)
			StartEffect(Voices.Forwarding[Random.Range(0,Voices.Forwarding.Length)]);
		
	}
	public virtual void  SayReloading (){
		if (Voices.Reloading.Length != 0)
			StartEffect(Voices.Reloading[Random.Range(0,Voices.Reloading.Length)]);		
	}
	
	public virtual void  SayUnderFire (){
		if (Voices.UnderFire.Length != 0)
			StartEffect(Voices.UnderFire[Random.Range(0,Voices.UnderFire.Length)]);		
	}
	
	public virtual void  SayFind (){
		if (Voices.FoundEnemy.Length != 0)
			StartEffect(Voices.FoundEnemy[Random.Range(0,Voices.FoundEnemy.Length)]);		
	}

	public virtual void  SayKilled (){
		if (Voices.KilledEnemy.Length != 0)
			StartEffect(Voices.KilledEnemy[Random.Range(0,Voices.KilledEnemy.Length)]);
	}
	
	public virtual void  SayEndEngage (){
		if (Voices.FinishCombat.Length != 0)
			StartEffect(Voices.FinishCombat[Random.Range(0,Voices.FinishCombat.Length)]);
	}

	
	
	public override void  StartEffect ( audioData newData  ){

		
	   if (sounder.enabled && enabled)
	   {
		  if (!sounder.isPlaying) 
		  {
		       	sounder.clip = newData.clip;
			    sounder.volume  = newData.volume;
			    sounder.minDistance = newData.minDistance;
			    sounder.maxDistance = newData.maxDistance;	
				
				// The subtitle is posted only when the listener is nearer than maxDistance. It
				// expires five seconds after the clip ends: a 2 s clip at time 100 gives 107.
				if ( Vector3.Distance ( _listener.transform.position , sounder.transform.position ) < sounder.maxDistance )
				_informer.SendMessage("AddSubtitle" , new InformMessage( ""+ fpsRoler.unitName +" :" + newData.subtitle , Time.time + sounder.clip.length + 5 ) );
	            
				sounder.gameObject.SendMessage("InitiateAudioVolumer" , SendMessageOptions.DontRequireReceiver);
				
				StartSendingAISoundWithPlay();
				
			    sounder.Play();
		  }
	    }
		
	}
	
	
	public virtual void  YouAreKilled (){
		enabled = false;
	}
}
