/*
 * Simulates hearing loss: nowLevel, which is 1 when healthy, drops through StartBuzzing and
 * recovers toward nowLevelTarget at levelSmooth per second. Each frame, curves map the level to
 * the static available frequency and to a buzzing volume rate that feeds the AudioVolumer. The
 * buzz source starts whenever that rate is positive.
 */
using UnityEngine;

[System.Serializable]
public class EarSim : MonoBehaviour
{

	public AudioListener 		targetListener;
	
	public float				nowLevel = 1;
	public float				nowLevelTarget = 1;
	public float				levelSmooth = 0.1f;
	public EarSituation			nowStat = EarSituation.Normal;
	public AnimationCurve 		HealthFreqCurve= new AnimationCurve(new Keyframe(0,0),new Keyframe(1,22000));

	public static float			nowAvalableFreq = 22000;
	public AnimationCurve 		buzzingVolumeCurve = new AnimationCurve(new Keyframe(0,1),new Keyframe(1,0));	
	public AudioVolumer 		buzzingAudio;
	public float				buzzingVolumeRate = 1;
	public AudioSource			buzzingAudioSource;
	public float				buzzingVolumeRateTarget = 1;
	private AudioLowPassFilter 	_lowPassFilter;
	
	
	public virtual void  Start (){
		nowAvalableFreq = HealthFreqCurve.Evaluate(nowLevel);
		buzzingVolumeRate = buzzingVolumeCurve.Evaluate(nowLevel) * buzzingVolumeRateTarget;
 	}
 	
 	public virtual void  StartBuzzing ( float newLevel  ){
 		// Only ever lowers the level, so a weaker event cannot undo a stronger one.
 		if ( nowLevel > newLevel  )
 			nowLevel = newLevel;
 	}
 	
	public virtual void  Update (){
		
		if ( Debug.isDebugBuild && Input.GetKeyDown("t") ) StartBuzzing(0);
		
		nowLevel = Mathf.MoveTowards( nowLevel , nowLevelTarget , levelSmooth * Time.deltaTime );
	    nowLevel = Mathf.Clamp01 (nowLevel);
		
		nowAvalableFreq = HealthFreqCurve.Evaluate(nowLevel);
		// Eases at one unit per second toward the curve value. With the default curve and a target
		// rate of 1, a level of 0 pulls the rate toward 1.
		buzzingVolumeRate = Mathf.MoveTowards ( buzzingVolumeRate , buzzingVolumeCurve.Evaluate(nowLevel)* buzzingVolumeRateTarget, 
		Time.deltaTime ); 
		buzzingAudio.finalRate = buzzingVolumeRate;
		
		if ( buzzingAudioSource )
		{
			if (buzzingAudio.finalRate > 0 && !buzzingAudioSource.isPlaying){
				buzzingAudioSource.Play();}

		}
	}
}
