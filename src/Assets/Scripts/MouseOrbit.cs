/*
 * A third-person orbit camera that turns mouse and view-axis input into yaw and pitch. Each frame
 * it eases its pivot and distance toward a preset picked from the player's state, then pulls
 * itself in front of any geometry between a reference point and the camera. Start places the
 * camera once from its own starting angles, and Update repeats the same steps every frame on the
 * transform detached in Awake. Three smaller types follow: a component whose finish callbacks are
 * all empty, a right-mouse yaw spinner, and a pain-animation entry that checks each body part's
 * state against a health manager.
 */
using System;
using Boo.Lang.Runtime;

[System.Serializable]
[UnityEngine.AddComponentMenu("Camera-Control/Mouse Orbit")]
public class MouseOrbit : UnityEngine.MonoBehaviour
{
    public UnityEngine.Transform target;
    public UnityEngine.Transform targetWhenFreeLook;
    public UnityEngine.Transform targetWhenDead;
    public float distance = 4f;
    public float heightOffset = 1f;
    public float crouchHeightOffset = 0.5f;
    public float crouchDistance = 2f;
    public float deadHeightOffset = 0.5f;
    public float xSpeed = 250f;
    public float ySpeed = 120f;
    public float speedRateWhenFreeLook = 0.6f;
    public int yMinLimit = -20;
    public int yMaxLimit = 80;
    public UnityEngine.LayerMask lineOfSightMask;
    public bool useFreeLook;
    public UnityEngine.Vector3 freeLookPos;
    public bool useMounted;
    public UnityEngine.Vector3 MountedPos;
    public float yMinLimitWhenMounted = -20f;
    public float yMaxLimitWhenMounted = 80f;
    public float xLimitWhenMounted = 10f;
    public float SmoothTime = 10f;
    /// <summary>
    /// Yaw and pitch in degrees. Pitch is clamped every frame, while yaw is only clamped while
    /// mounted.
    /// </summary>
    private float x;
    private float y;
    /// <summary>
    /// newStartPos is a local offset that is rotated by rotation; newOffset is the world-space
    /// pivot. Both are eased toward a target each frame instead of set directly.
    /// </summary>
    private UnityEngine.Vector3 newStartPos;
    private UnityEngine.Vector3 newOffset;
    private UnityEngine.Transform _transform;
    public ThirdPersonController _thirdPersonController;
    public death_ragdoll _deathRagdoll;
    public MeleeManager meleeManager;
    public float safeDistance = 0.1f;
    public UnityEngine.Transform nowTarget;
    public float nowHOffset;
    public float tmpXSpeed;
    public float tmpYSpeed;
    public UnityEngine.Quaternion rotation;
    public UnityEngine.Vector3 position;

    /// <summary>
    /// Field initializers run first, so these start at 250 and 120. Update overwrites both before
    /// using them, so they only matter until the first frame.
    /// </summary>
    public MouseOrbit()
    {
        this.tmpXSpeed = this.xSpeed;
        this.tmpYSpeed = this.ySpeed;
    }
    
    /// <summary>
    /// Detaching from any parent makes the positions and rotations written later pure world values,
    /// unaffected by a parent's motion.
    /// </summary>
    public virtual void Awake()  { (this._transform = this.transform).parent = null; }
    
    public virtual void Start()
    {
        // The pitch limit on the next lines is applied to the pitch seeded here from the camera's
        // current Euler angles.
        UnityEngine.Vector3 angles = this.transform.eulerAngles;
        this.x = angles.y;
        this.y = angles.x;
        // Freezing rotation keeps physics from spinning a camera that carries a rigidbody.
        if (this.rigidbody)
        { this.rigidbody.freezeRotation = true; }
        this.nowTarget = this.target;
        this.nowHOffset = this.heightOffset;
        // Start sets the offset and pivot directly with no easing, so the first frame begins at
        // the normal distance and height. Both target and targetWhenFreeLook must be assigned
        // here.
        this.newStartPos = new UnityEngine.Vector3(0f, 0f, -this.distance);
        this.newOffset = this.nowTarget.position + UnityEngine.Vector3.up * this.nowHOffset;
        this.y = MouseOrbit.ClampAngle(this.y, this.yMinLimit, this.yMaxLimit);
        this.rotation = UnityEngine.Quaternion.Euler(this.y, this.x, 0f);
        this.position = this.rotation * this.newStartPos + this.newOffset;
        // The line-of-sight check runs from targetWhenFreeLook, not from the eased pivot.
        this._transform.position = this.AdjustLineOfSight(this.position, this.targetWhenFreeLook.position);
        this._transform.rotation = this.rotation;
    }
    
    public virtual void Update()
    {
        // Without a controller, Update does nothing. Past this point _deathRagdoll and
        // meleeManager are used without checks.
        if (!this._thirdPersonController)
        { return; }
        if (this._deathRagdoll.ragdolling && this.targetWhenDead != null)
        {
            this.nowTarget = this.targetWhenDead;
            this.nowHOffset = 0f;
        }
        else
        {
            this.nowTarget = this.target;
            this.nowHOffset = this.heightOffset;
        }
        // While paused or without a pivot, the camera keeps its last pose.
        if (this.nowTarget && !EscMenu.gamePause)
        {
            if (this._thirdPersonController.isFreeLooking())
            {
                this.tmpXSpeed = this.speedRateWhenFreeLook * this.xSpeed;
                this.tmpYSpeed = this.speedRateWhenFreeLook * this.ySpeed;
            }
            else
            {
                this.tmpXSpeed = this.xSpeed;
                this.tmpYSpeed = this.ySpeed;
            }
            // Mouse axes count only while the cursor is locked, but the view axes below always
            // apply.
            if (UnityEngine.Screen.lockCursor)
            {
                this.x += VellatiaInput.GetAxis("MouseX") * this.tmpXSpeed * UnityEngine.Time.deltaTime;
                // Subtracting means positive vertical input lowers pitch, and in Unity a negative
                // X rotation tilts the view upward.
                this.y -= VellatiaInput.GetAxis("MouseY") * this.tmpYSpeed * UnityEngine.Time.deltaTime;
            }
            this.x += VellatiaInput.GetAxis("ViewX") * this.tmpXSpeed * UnityEngine.Time.deltaTime;
            this.y -= VellatiaInput.GetAxis("ViewY") * this.tmpYSpeed * UnityEngine.Time.deltaTime;
            // Presets are checked in priority order: ragdoll, mounted, free look,
            // crouch/down/tumble, then normal. Each Lerp uses t = deltaTime × SmoothTime. For
            // example, 0.016 × 10 = 0.16, so easing from distance 4 toward crouchDistance 2 moves
            // z from -4 to -3.68 in one frame. Vector3.Lerp clamps t, so any frame longer than 0.1
            // s snaps straight to the target.
            if (this._thirdPersonController)
            {
                if (this._deathRagdoll.ragdolling)
                {
                    this.newStartPos = UnityEngine.Vector3.Lerp(this.newStartPos, new UnityEngine.Vector3(0f, 0f, -this.crouchDistance), UnityEngine.Time.deltaTime * this.SmoothTime);
                    this.newOffset = UnityEngine.Vector3.Lerp(this.newOffset, this.nowTarget.position + UnityEngine.Vector3.up * this.deadHeightOffset, UnityEngine.Time.deltaTime * this.SmoothTime);
                }
                else
                {
                    if (RuntimeServices.ToBool(this.meleeManager.IsMounted()) && this.useMounted)
                    {
                        // The mounted preset uses MountedPos as the local offset and
                        // targetWhenFreeLook as the pivot.
                        this.newStartPos = UnityEngine.Vector3.Lerp(this.newStartPos, this.MountedPos, UnityEngine.Time.deltaTime * this.SmoothTime);
                        this.newOffset = UnityEngine.Vector3.Lerp(this.newOffset, this.targetWhenFreeLook.position, UnityEngine.Time.deltaTime * this.SmoothTime);
                    }
                    else
                    {
                        // Free look needs the controller flag, the useFreeLook option and an
                        // assigned targetWhenFreeLook; if any is missing, this falls through to
                        // the crouch or normal preset.
                        if (this._thirdPersonController.isFreeLooking() && this.useFreeLook && this.targetWhenFreeLook)
                        {
                            this.newStartPos = UnityEngine.Vector3.Lerp(this.newStartPos, this.freeLookPos, UnityEngine.Time.deltaTime * this.SmoothTime);
                            this.newOffset = UnityEngine.Vector3.Lerp(this.newOffset, this.targetWhenFreeLook.position, UnityEngine.Time.deltaTime * this.SmoothTime);
                        }
                        else
                        {
                            if (this._thirdPersonController.Crouching() || this._thirdPersonController.Downing || this._thirdPersonController.tumbling)
                            {
                                this.newStartPos = UnityEngine.Vector3.Lerp(this.newStartPos, new UnityEngine.Vector3(0f, 0f, -this.crouchDistance), UnityEngine.Time.deltaTime * this.SmoothTime);
                                this.newOffset = UnityEngine.Vector3.Lerp(this.newOffset, this.nowTarget.position + UnityEngine.Vector3.up * this.crouchHeightOffset, UnityEngine.Time.deltaTime * this.SmoothTime);
                            }
                            else
                            {
                                this.newStartPos = UnityEngine.Vector3.Lerp(this.newStartPos, new UnityEngine.Vector3(0f, 0f, -this.distance), UnityEngine.Time.deltaTime * this.SmoothTime);
                                this.newOffset = UnityEngine.Vector3.Lerp(this.newOffset, this.nowTarget.position + UnityEngine.Vector3.up * this.nowHOffset, UnityEngine.Time.deltaTime * this.SmoothTime);
                            }
                        }
                    }
                }
            }
            else
            {
                this.newStartPos = UnityEngine.Vector3.Lerp(this.newStartPos, new UnityEngine.Vector3(0f, 0f, -this.distance), UnityEngine.Time.deltaTime * this.SmoothTime);
                this.newOffset = UnityEngine.Vector3.Lerp(this.newOffset, this.nowTarget.position + UnityEngine.Vector3.up * this.nowHOffset, UnityEngine.Time.deltaTime * this.SmoothTime);
            }
            // While mounted, the base rotation aims from the unrotated point newStartPos +
            // newOffset at the mount partner's eye position. It is turned 180° of yaw when
            // Downing, and the clamped yaw and pitch are then applied on top as a relative look.
            if (RuntimeServices.ToBool(this.meleeManager.IsMounted()) && this.useMounted && !this._deathRagdoll.ragdolling)
            {
                this.rotation = UnityEngine.Quaternion.identity;
                if (this._thirdPersonController.Downing)
                { this.rotation = this.rotation * UnityEngine.Quaternion.Euler(0f, 180f, 0f); }
                this.rotation = this.rotation * UnityEngine.Quaternion.LookRotation(this.meleeManager.pairOfMount.fpsRoleManager.GetWorldEyePosition() - (this.newStartPos + this.newOffset));
                // x is stored clamped, so after dismounting the yaw resumes from within
                // ±xLimitWhenMounted.
                this.x = MouseOrbit.ClampAngle(this.x, -this.xLimitWhenMounted, this.xLimitWhenMounted);
                this.y = MouseOrbit.ClampAngle(this.y, this.yMinLimitWhenMounted, this.yMaxLimitWhenMounted);
                this.rotation = this.rotation * UnityEngine.Quaternion.Euler(this.y, this.x, 0f);
            }
            else
            {
                this.y = MouseOrbit.ClampAngle(this.y, this.yMinLimit, this.yMaxLimit);
                this.rotation = UnityEngine.Quaternion.Euler(this.y, this.x, 0f);
            }
            // The local offset is rotated and added to the pivot. For example, yaw 90 turns
            // (0,0,-4) into (-4,0,0), so the camera sits 4 units along -X from the pivot and faces
            // +X toward it.
            this.position = this.rotation * this.newStartPos + this.newOffset;
            this._transform.position = this.AdjustLineOfSight(this.position, this.targetWhenFreeLook.position);
            this._transform.rotation = this.rotation;
        }
    }
    
    /// <summary>
    /// Wraps the angle by one turn only when it lies beyond ±360, then clamps it to [min, max]. For
    /// example, -370 becomes -10 and stays inside [-20,80], while 100 becomes 80.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max) 
    {
        if (!(angle >= -360f)) {angle += 360f;}
        if (!(angle <= 360f)) {angle -= 360f;}
        return UnityEngine.Mathf.Clamp(angle, min, max);
    }
    
    /// <summary>
    /// Sweeps a sphere of radius safeDistance from target toward newPosition over exactly their
    /// distance, hitting only layers in lineOfSightMask. On a hit, the camera is moved to the hit
    /// point and pushed out along the surface normal by safeDistance; otherwise newPosition is
    /// returned unchanged.
    /// </summary>
    public virtual UnityEngine.Vector3 AdjustLineOfSight(UnityEngine.Vector3 newPosition, UnityEngine.Vector3 target) 
    {
        UnityEngine.RaycastHit hit;
        if (UnityEngine.Physics.SphereCast(target, this.safeDistance, newPosition - target, out hit, UnityEngine.Vector3.Distance(newPosition, target), this.lineOfSightMask.value))
        { newPosition = hit.point + hit.normal * this.safeDistance; }
        return newPosition;
    }
    
    public virtual void YouAreKilled() { }
}
/// <summary>
/// Every method here has an empty body, so calling any of them has no effect.
/// </summary>
[System.Serializable]
public class AliceController : UnityEngine.MonoBehaviour
{
    
    public virtual void FinishAltFire() { }
    
    public virtual void FinishReloadAltWeapon() { }
    
    public virtual void FinishFixJam() { }
    
    public virtual void FinishReloadWeapon() { }
}
[System.Serializable]
public class CustomizingMover : UnityEngine.MonoBehaviour
{
    public float xSpeed = 250f;
    private float x;
    
    /// <summary>
    /// Only yaw is tracked; pitch and roll keep whatever the transform already has.
    /// </summary>
    public virtual void Start()
    {
        UnityEngine.Vector3 angles = this.transform.eulerAngles;
        this.x = angles.y;
    }
    
    public virtual void Update()
    {
        // Rotation happens only while the right mouse button is held. Yaw is subtracted here, so
        // the spin direction is the opposite of MouseOrbit's.
        if (UnityEngine.Input.GetKey("mouse 1"))
        {
            this.x -= UnityEngine.Input.GetAxis("MouseX") * this.xSpeed * UnityEngine.Time.deltaTime;
            UnityEngine.Vector3 angles = this.transform.eulerAngles;
            angles.y = this.x;
            this.transform.eulerAngles = angles;
        }
    }
}
/// <summary>
/// A pain animation clip with a fade time, loop-count bounds and a required state for each of five
/// body parts, which decides whether the clip fits the current injuries.
/// </summary>
[System.Serializable]
public class PainMotion
{
    public UnityEngine.AnimationClip clip;
    public float fadeTime = 0.5f;
    public AnimBodyState rightArmState;
    public AnimBodyState leftArmState;
    public AnimBodyState rightLegState;
    public AnimBodyState leftLegState;
    public AnimBodyState internalState;
    public bool SwitchToUpDown;
    public bool continuePain;
    public int minLoopCount = 1;
    public int maxLoopCount = 1;
    public int currentLoopCount;
    
    /// <summary>
    /// Each of the five parts is checked the same way. Alive requires the part alive, Broken
    /// requires it not alive, and Ache requires it aching; any other enum value sets no condition.
    /// The first part that fails returns false. For example, rightArmState Broken while the right
    /// hand is alive rejects the clip.
    /// </summary>
    public virtual bool CanUseClip(AliceHealthManager h) 
    {
        if ((this.rightArmState == AnimBodyState.Alive && !h.RightHandAlive()) || (this.rightArmState == AnimBodyState.Broken && h.RightHandAlive()) || (this.rightArmState == AnimBodyState.Ache && !h.RightHandAche()))
        { return false; }
        if ((this.leftArmState == AnimBodyState.Alive && !h.LeftHandAlive()) || (this.leftArmState == AnimBodyState.Broken && h.LeftHandAlive()) || (this.leftArmState == AnimBodyState.Ache && !h.LeftHandAche()))
        { return false; }
        if ((this.rightLegState == AnimBodyState.Alive && !h.RightLegAlive()) || (this.rightLegState == AnimBodyState.Broken && h.RightLegAlive()) || (this.rightLegState == AnimBodyState.Ache && !h.RightLegAche()))
        { return false; }
        if ((this.leftLegState == AnimBodyState.Alive && !h.LeftLegAlive()) || (this.leftLegState == AnimBodyState.Broken && h.LeftLegAlive()) || (this.leftLegState == AnimBodyState.Ache && !h.LeftLegAche()))
        { return false; }
        if ((this.internalState == AnimBodyState.Alive && !h.InternalAlive()) || (this.internalState == AnimBodyState.Broken && h.InternalAlive()) || (this.internalState == AnimBodyState.Ache && !h.InternalAche()))
        { return false; }
        return true;
    }
}
