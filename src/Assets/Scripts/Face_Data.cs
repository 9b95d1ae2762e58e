/*
 * Drives a texture-based face: it turns a sight target into eye texture offsets and picks eye,
 * brow and mouth textures from Facial_Motion's parameters. In each LateUpdate, Facial_Motion calls
 * SetAliveEye or SetDeadEye, then UpdateEyePosition or UpdateDeadEyePosition, then
 * ApplyEyePosition, and the two update methods share the smoothing velocity fields.
 * OnBecameVisible and SetNewMat make the link by sending this component to Facial_Motion's
 * RegistData. MouthData holds one row of mouth textures, with one texture per width step.
 */
using UnityEngine;

[System.Serializable]
public class MouthData{
    /// <summary>
    /// Resizes width to length and keeps existing entries up to the smaller size; new slots stay
    /// null, and ApplyEyePosition skips null slots.
    /// </summary>
    public virtual void SetLength(int length){
        var newWidth = new Texture2D[length];
        for(int i=0;i<newWidth.Length;i++){
            if(i < width.Length){
                newWidth[i] = width[i];
            }
        }
        width = newWidth;
    }
    public Texture2D[] width;
}

/// facemotor専用
[ExecuteInEditMode()]
[System.Serializable]
public class Face_Data : MonoBehaviour
{
    public Face_Data()
    {
        smoothTime = 0.5f;
        deadSmoothRate = 0.1f;
        ratio = 3600;
    }
    public Facial_Motion faceMotioner;
    public Material targetMaterial;
    public Material BaseTargetMaterial;
    public Transform headTransform;
    public Vector3 leftEyePosition;
    public Vector3 rightEyePosition;
    public Vector2 leftEyeUV;
    public Vector2 rightEyeUV;
    public Vector2 leftEyeTargetUV;
    public Vector2 rightEyeTargetUV;
    public float smoothTime;
    public float deadSmoothRate;
    public float inLimit;
    public float outLimit;
    public float upLimit;
    public float downLimit;
    /// <summary>
    /// Degrees per unit of texture offset; at the default 3600, a 36 degree turn moves the eye
    /// texture by 0.01.
    /// </summary>
    public int ratio;
    public Texture deadLeftEye;
    public Texture deadRightEye;
    public Texture aliveLeftEye;
    public Texture aliveRightEye;
    public Texture[] openToClose;
    public Texture StrongClose;
    private Texture[] openToStrongClose;
    public Texture[] BrowUpToDown;
    public Vector2 deadMouthMaxPos;
    public Vector2 deadMouthMinPos;
    public float deadEyeOpenMaxPos;
    public float deadEyeOpenMinPos;
    public float deadEyeBrowMaxPos;
    public float deadEyeBrowMinPos;

    public MouthData [] Mouth;
    public virtual void OnDestroy()
    {
        targetMaterial.SetTextureOffset("_reTex",Vector2.zero);
        targetMaterial.SetTextureOffset("_leTex",Vector2.zero);
    }
    public virtual void OnBecameVisible()
    {
        faceMotioner.SendMessage ("RegistData",this);
    }
    /// <summary>
    /// Only a reference whose name matches mat is replaced, so one call can update the eye
    /// material, the base material, both or neither.
    /// </summary>
    public virtual void SetNewMat (Material mat) {
        if(targetMaterial.name == mat.name)
            targetMaterial = mat;
        if(BaseTargetMaterial.name == mat.name)
            BaseTargetMaterial = mat;
        faceMotioner.SendMessage ("RegistData",this);
    }
    public virtual void Start()
    {
        SetAliveEye();
        // Builds a copy of openToClose whose last frame is StrongClose; with 4 frames it holds
        // frames 0 to 2 and then StrongClose. openToClose needs at least one texture.
        openToStrongClose = new Texture[openToClose.Length];
        targetMaterial.SetTexture("_eyebaseTex",openToClose[0]);
        for (int i = 0; i< (openToClose.Length-1); i ++){
            openToStrongClose[i] = openToClose[i];
        }
        openToStrongClose[openToClose.Length-1] = StrongClose;
    }
    public virtual void SetAliveEye()
    {
            targetMaterial.SetTexture("_reTex",aliveRightEye);
            targetMaterial.SetTexture("_leTex",aliveLeftEye);
    }
    public virtual void SetDeadEye()
    {
		targetMaterial.SetTexture("_reTex",deadRightEye);
		targetMaterial.SetTexture("_leTex",deadLeftEye);
    }


    public virtual void UpdateEyePosition()
    {

        if(!headTransform)return;
        // The target is moved into head space so it can be compared with the eye positions, which
        // are subtracted from it as head-local points.
        var left_wldtarget = headTransform.InverseTransformPoint(faceMotioner.sightTarget.position);
        var right_wldtarget = headTransform.InverseTransformPoint(faceMotioner.sightTarget.position);

        Vector3 left_rel = left_wldtarget - leftEyePosition;
        Vector3 right_rel = right_wldtarget - rightEyePosition;

        Quaternion left_look = Quaternion.LookRotation(left_rel,headTransform.up);
        Quaternion right_look = Quaternion.LookRotation(right_rel,headTransform.up);


        // Yaw becomes the horizontal offset and pitch the vertical one; eulerAngles run from 0 to
        // 360, so the checks below wrap them to -180 to 180, and 350 becomes -10.
        leftEyeTargetUV.x = left_look.eulerAngles.y;
        leftEyeTargetUV.y = left_look.eulerAngles.x;
        
        if(leftEyeTargetUV.x > 180)leftEyeTargetUV.x = leftEyeTargetUV.x -360;
        if(leftEyeTargetUV.y > 180)leftEyeTargetUV.y = leftEyeTargetUV.y -360;
        if(leftEyeTargetUV.x < -180)leftEyeTargetUV.x = leftEyeTargetUV.x + 360;
        if(leftEyeTargetUV.y < -180)leftEyeTargetUV.y = leftEyeTargetUV.y + 360;

        rightEyeTargetUV.x = right_look.eulerAngles.y;
        rightEyeTargetUV.y = right_look.eulerAngles.x;
        
        if(rightEyeTargetUV.x > 180)rightEyeTargetUV.x = rightEyeTargetUV.x -360;
        if(rightEyeTargetUV.y > 180)rightEyeTargetUV.y = rightEyeTargetUV.y -360;
        if(rightEyeTargetUV.x < -180)rightEyeTargetUV.x = rightEyeTargetUV.x + 360;
        if(rightEyeTargetUV.y < -180)rightEyeTargetUV.y = rightEyeTargetUV.y + 360;
		
		// If either eye would turn past the Facial_Motion abort angles, both eyes aim straight
		// ahead instead of at an extreme.
		if(Mathf.Abs( leftEyeTargetUV.x ) > faceMotioner.abortXAngle 
		||Mathf.Abs( rightEyeTargetUV.x ) > faceMotioner.abortXAngle 
		||Mathf.Abs( leftEyeTargetUV.y ) > faceMotioner.abortYAngle 
		||Mathf.Abs( rightEyeTargetUV.y ) > faceMotioner.abortYAngle ){
				leftEyeTargetUV = Vector2.zero;
				rightEyeTargetUV = Vector2.zero;
		}
		

        leftEyeTargetUV.x = leftEyeTargetUV.x / ratio;
        leftEyeTargetUV.y = leftEyeTargetUV.y / ratio;
        rightEyeTargetUV.x = rightEyeTargetUV.x / ratio;
        rightEyeTargetUV.y = rightEyeTargetUV.y / ratio;

        // Horizontal limits are mirrored between the eyes, so the same inLimit and outLimit apply
        // on opposite sides.
        leftEyeTargetUV = new Vector2(
            Mathf.Clamp(leftEyeTargetUV.x,-outLimit,inLimit),
            Mathf.Clamp(leftEyeTargetUV.y,upLimit,downLimit)
        );
        rightEyeTargetUV = new Vector2(
            Mathf.Clamp(rightEyeTargetUV.x,-inLimit,outLimit),
            Mathf.Clamp(rightEyeTargetUV.y,upLimit,downLimit)
        );

        // SmoothDamp eases toward the target over about smoothTime seconds and keeps its speed for
        // each axis in the velocity fields across frames.
        leftEyeUV.x = Mathf.SmoothDamp(leftEyeUV.x, leftEyeTargetUV.x, ref lxVelocity, smoothTime);
        leftEyeUV.y =  Mathf.SmoothDamp(leftEyeUV.y, leftEyeTargetUV.y, ref lyVelocity, smoothTime);
        rightEyeUV.x = Mathf.SmoothDamp(rightEyeUV.x, rightEyeTargetUV.x, ref rxVelocity, smoothTime);
        rightEyeUV.y = Mathf.SmoothDamp(rightEyeUV.y, rightEyeTargetUV.y, ref ryVelocity, smoothTime);
    }
    public virtual void UpdateDeadEyePosition()
    {
        // Dead eyes aim at (0, -1), so after clamping x settles at 0 when the limits span 0, and y
        // settles at upLimit whenever upLimit is above -1.
        leftEyeTargetUV = -Vector2.up;
        rightEyeTargetUV = -Vector2.up;
        leftEyeTargetUV = new Vector2(
            Mathf.Clamp(leftEyeTargetUV.x,-outLimit,inLimit),
            Mathf.Clamp(leftEyeTargetUV.y,upLimit,downLimit)
        );
        rightEyeTargetUV = new Vector2(
            Mathf.Clamp(rightEyeTargetUV.x,-inLimit,outLimit),
            Mathf.Clamp(rightEyeTargetUV.y,upLimit,downLimit)
        );

        // The smoothing time is scaled by deadSmoothRate; at the defaults, 0.5 times 0.1 gives
        // 0.05 seconds, which is close to a snap.
        leftEyeUV.x = Mathf.SmoothDamp(leftEyeUV.x, leftEyeTargetUV.x, ref lxVelocity, smoothTime*deadSmoothRate);
        leftEyeUV.y =  Mathf.SmoothDamp(leftEyeUV.y, leftEyeTargetUV.y, ref lyVelocity, smoothTime*deadSmoothRate);
        rightEyeUV.x = Mathf.SmoothDamp(rightEyeUV.x, rightEyeTargetUV.x, ref rxVelocity, smoothTime*deadSmoothRate);
        rightEyeUV.y = Mathf.SmoothDamp(rightEyeUV.y, rightEyeTargetUV.y, ref ryVelocity, smoothTime*deadSmoothRate);
    }
    public virtual void ApplyEyePosition()
    {
        targetMaterial.SetTextureOffset("_reTex",rightEyeUV);
        targetMaterial.SetTextureOffset("_leTex",leftEyeUV);
        // The index is round(count times value), clamped to the last entry: with 5 brow textures,
        // eyeBrow 0.5 rounds 2.5 to 2, and 1.0 gives 5, which is clamped to 4.
        float browID = Mathf.Clamp(Mathf.Round(BrowUpToDown.Length * faceMotioner.eyeBrow),0,BrowUpToDown.Length-1);
        targetMaterial.SetTexture("_ebTex",BrowUpToDown[(int)browID]);

        float closeID = Mathf.Clamp(Mathf.Round(openToClose.Length * faceMotioner.eyeOpen),0,openToClose.Length-1);
        // Strong close changes only the fully closed frame; the other frames match openToClose.
        if(faceMotioner.eyeStrongClose){
            targetMaterial.SetTexture("_eyebaseTex",openToStrongClose[(int)closeID]);
        }else{
            targetMaterial.SetTexture("_eyebaseTex",openToClose[(int)closeID]);
        }
        // MouthY picks the row and MouthX picks a width within that row, so rows may hold
        // different numbers of textures.
        float mouthYid = Mathf.Clamp(Mathf.Round(Mouth.Length * faceMotioner.MouthY),0,Mouth.Length-1);
        float mouthXid = Mathf.Clamp(Mathf.Round(Mouth[(int)mouthYid].width.Length * faceMotioner.MouthX),0,Mouth[(int)mouthYid].width.Length-1);

        // A null slot leaves the previous mouth texture on the material.
        if(Mouth[(int)mouthYid].width[(int)mouthXid])
            targetMaterial.SetTexture("_mouthTex",Mouth[(int)mouthYid].width[(int)mouthXid]);
    }
    float rxVelocity;
    float ryVelocity;
    float lxVelocity;
    float lyVelocity;
}
