/*
 * Plays a standing pose, sometimes swaps in a random idle clip, and layers additive clips whose
 * time and weight come from curves instead of playback. EditAnim pairs a clip with those two
 * curves. Start configures the clips, and Update alternates between standing and one idle while it
 * re-samples the curves every frame.
 */
using UnityEngine;

[System.Serializable]
public class EditAnim{
    public AnimationClip anim;
    public AnimationCurve animTimeCurve;
    public AnimationCurve animWeightCurve;

    public EditAnim()
    {
        animTimeCurve = new AnimationCurve(new Keyframe(0,0), new Keyframe(1,1), new Keyframe(2,-1), new Keyframe(3,0));
        animWeightCurve = new AnimationCurve(new Keyframe(0,0), new Keyframe(1,1), new Keyframe(2,-1), new Keyframe(3,0));
    }
}

[System.Serializable]
public class EditorCharaAnim : MonoBehaviour
{
    public EditorCharaAnim()
    {
        shortestTime = 10;
        longestTime = 120;
    }
    public AnimationClip StandAnim;
    Animation _animation;
    public EditAnim[] RandomAnims;
    public AnimationClip[] IdleAnims;
    float startOffset;
    /// <summary>
    /// 0 means standing; a value n above 0 plays IdleAnims[n - 1].
    /// </summary>
    int animMode = 0;
    float animTime;
    public float shortestTime;
    public float longestTime;
	public float test;
    public virtual void Awake(){
        // The integer overload gives an offset of 0 to 59 seconds, so characters that sample the
        // same curves do not move in step.
        startOffset = Random.Range(0,60);
        _animation = animation;
    }
    public virtual void Start()
	{

        _animation.Play(StandAnim.name, PlayMode.StopAll);
        foreach(EditAnim randomAnim in RandomAnims){
            // Speed 0 stops playback, so these clips move only through the time that Update sets
            // from animTimeCurve.
            _animation[randomAnim.anim.name].speed = 0;
            _animation[randomAnim.anim.name].blendMode = AnimationBlendMode.Additive;
            _animation.Blend(randomAnim.anim.name,randomAnim.animWeightCurve.Evaluate(Time.time + startOffset),0);
        }
        foreach(AnimationClip aClip in IdleAnims){
            // ClampForever lets the state time keep growing past the clip length, and Update
            // relies on that to detect the end of the idle.
            _animation[aClip.name].wrapMode = WrapMode.ClampForever;
        }
        animTime = Random.Range(shortestTime,longestTime)+Time.time;
	}

    public virtual void Update()
    {
        if(animMode == 0){
            _animation.CrossFade(StandAnim.name,1.0f,PlayMode.StopAll);
            if(animTime < Time.time){
                // The integer range excludes its maximum, so with 3 idle clips the result is 1 to
                // 3.
                if(IdleAnims.Length > 0)
                    animMode = Random.Range(1,IdleAnims.Length +1);
            }
        }else{
            _animation.CrossFade(IdleAnims[animMode-1].name,0.3f,PlayMode.StopAll);
            if(_animation[IdleAnims[animMode-1].name].time >
                _animation[IdleAnims[animMode-1].name].length){
                animMode = 0;
                animTime = Random.Range
                (shortestTime,longestTime)+Time.time;
                
            }
           
        }
        foreach(EditAnim randomAnim in RandomAnims){
            _animation.Blend(randomAnim.anim.name,randomAnim.animWeightCurve.Evaluate(Time.time + startOffset),0);
            _animation[randomAnim.anim.name].time = randomAnim.animTimeCurve.Evaluate(Time.time + startOffset);
        }
        
    }
}
