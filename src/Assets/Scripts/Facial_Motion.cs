/*
 * Holds the face parameters (eye opening, brow, mouth and gaze target) and feeds them each frame
 * to the registered Face_Data. Update eases the cheek and complexion colors from HealthManager
 * values into the base material. LateUpdate, which runs after animation, chooses the alive or dead
 * eye path. Without a registered Face_Data both methods stop early, and without a HealthManager
 * the face is treated as alive.
 */
using UnityEngine;

[ExecuteInEditMode()]
[System.Serializable]
public class Facial_Motion : MonoBehaviour
{
    public Facial_Motion()
    {
        abortXAngle = 90;
        abortYAngle = 90;
        smooth = 0.3f;
        maxSpeed = 100;
        cheekSmooth = 0.1f;
    }
    public int abortXAngle;
    public int abortYAngle;
    public Transform sightTarget;
    public float smooth;
    public int maxSpeed;
    public float cheekSmooth;
    [Range(0f,1f)]
    public float eyeOpen;
    [Range(0f,1f)]
    public float eyeBrow;
    [Range(0f,1f)]
    public float MouthX;
    [Range(0f,1f)]
    public float MouthY;
    public bool eyeStrongClose;
    public float cheekStrength;
    public float cheekTarget;
    public Color CheekColor;
    public Color complexionColor;
    float complexionTarget;
    float complexionCurrent;
    public Face_Data faceData;
    public HealthManager healthManager;
    public virtual void Start()
    {
        // Starting at the target avoids a fade-in of the cheek color on the first frames.
        cheekStrength = cheekTarget;
    }
    public virtual void SetTarget(Transform newTarget)
    {
        sightTarget = newTarget;
    }
    public virtual void RegistData(Face_Data data)
    {
        faceData = data;
    }
    public virtual void Update()
    {
        if(healthManager){
            // The cheek target is frozen once the character is dead, while complexion keeps
            // following health.
            if(!healthManager.isDead)
                cheekTarget = healthManager.GetFaceCheekStrength();
            complexionTarget = healthManager.GetFaceBlueStrength();
        }
        if(!faceData)return;

        // The lerp factor is deltaTime times cheekSmooth: at 60 fps and 0.1, each frame closes
        // about 0.17% of the gap, so the change takes many seconds.
        cheekStrength = Mathf.Lerp(cheekStrength,cheekTarget,Time.deltaTime * cheekSmooth);
        cheekStrength = Mathf.Clamp01(cheekStrength);
        CheekColor.a = cheekStrength;
        faceData.BaseTargetMaterial.SetColor("_cheekColor",CheekColor);
        complexionCurrent = Mathf.Lerp(complexionCurrent,complexionTarget,Time.deltaTime * cheekSmooth);
        complexionCurrent = Mathf.Clamp01(complexionCurrent);
        complexionColor.a = complexionCurrent;
        faceData.BaseTargetMaterial.SetColor("_complexionColor",complexionColor);
    }
    public virtual void LateUpdate()
    {
        if(!faceData)return;
        if(healthManager){
            if(!healthManager.isDead){
                faceData.SetAliveEye();
                faceData.UpdateEyePosition();
                faceData.ApplyEyePosition();
            }else{
                faceData.SetDeadEye();
                faceData.UpdateDeadEyePosition();
                faceData.ApplyEyePosition();
            }

        }else{
            faceData.SetAliveEye();
            faceData.UpdateEyePosition();
            faceData.ApplyEyePosition();
        }

    }
}
