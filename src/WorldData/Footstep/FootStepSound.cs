/*
 * Plays a footstep clip chosen by the owner's speed and reports it as an AI sound. CreateFootStep
 * compares the squared velocity with squared thresholds precomputed in Awake. Above slowMaxSpeed
 * it picks a fast clip, above slowMinSpeed a slow clip, and at or below slowMinSpeed nothing.
 */
using UnityEngine;

[System.Serializable]
public class FootStepSound : AISound
{
    public Vector3 footStepSoundPos;
    public audioData[] slowFootSteps;
    public audioData[] fastFootSteps;

    public float slowMinSpeed = 1.0f;
    public float slowMaxSpeed = 1.5f;

    private Transform _transform;
    private float slowMinSpeedPoW;
    private float slowMaxSpeedPoW;

    public override void OnDrawGizmosSelected()
    {
        Gizmos.DrawIcon(transform.TransformPoint(footStepSoundPos), string.Empty, true);
    }

    public override void Awake()
    {
        _transform = transform;
        // Squaring lets the thresholds be compared with sqrMagnitude without a square root; 1.5
        // becomes 2.25.
        slowMinSpeedPoW = slowMinSpeed * slowMinSpeed;
        slowMaxSpeedPoW = slowMaxSpeed * slowMaxSpeed;
    }

    public override void Start()
    {
        if (!sounder)
            enabled = false;
    }

    public override void CreateFootStep()
    {
        if (fpsRoler)
            if (fpsRoler.GetVelocity().sqrMagnitude > slowMaxSpeedPoW)
            {
                if (fastFootSteps.Length > 0) StartEffect(fastFootSteps[UnityEngine.Random.Range(0, fastFootSteps.Length)]);
            }
            else if (!(fpsRoler.GetVelocity().sqrMagnitude <= slowMinSpeedPoW))
                if (slowFootSteps.Length > 0) StartEffect(slowFootSteps[UnityEngine.Random.Range(0, slowFootSteps.Length)]);
    }

    public override void StartEffect(audioData newData)
    {
        // Skips while a step is still sounding or the component is disabled. Unlike the voice
        // lines, the entry's volume is not applied.
        if (!sounder.isPlaying && enabled)
        {
            sounder.minDistance = newData.minDistance;
            sounder.maxDistance = newData.maxDistance;
            sounder.clip = newData.clip;
            StartSendingAISoundWithPlay();
        }

    }

}
