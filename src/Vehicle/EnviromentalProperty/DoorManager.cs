/*
 * Swings a door mesh about its vertical axis using a small state machine driven by ActionNow,
 * OpenIt, CloseIt and StopIt. Those calls set a target yaw and enable the component. FixedUpdate
 * then eases the yaw toward that target, through the rigidbody when one is assigned. It disables
 * the component again when the door arrives or a sweep is blocked. Sound cues go out as broadcast
 * messages to child components, and the nav obstacles, off-mesh link and occlusion portal are kept
 * in step with the door's motion.
 */
using UnityEngine;

[System.Serializable]
public class DoorManager : MonoBehaviour
{

    public GameObject meshdata;

    public float openSpeed = 40;
    public float smooth = 0.3f;
    public Vector3 doorHingePoint;
    public float doorWidth = 1;

    /// <summary>
    /// ClosingStop and OpeningStop mark a swing halted midway, which the next ActionNow call
    /// reverses.
    /// </summary>
    public DoorState doorState;

    private float yVelocity = 0.0f;

    private bool halfStop;

    /// <summary>
    /// The yaw captured in Awake is the closed position, and open targets are offsets from it.
    /// </summary>
    private float defaultAngle;
    private float targetAngle;

    private Transform _transform;

    public Rigidbody targetRigid;

    public bool isLocked;

    public OffMeshLink offMeshLink;

    public NavMeshObstacle[] navObstacles;
    public OcclusionPortal occuluder;

    private RaycastHit  hit;

    public virtual void Awake()
    {
        defaultAngle = meshdata.transform.rotation.eulerAngles.y;
        targetAngle = defaultAngle;

        _transform = meshdata.transform;
    }

    /// <summary>
    /// Acts as a toggle. A moving door stops. A door halted while closing reopens. A door halted
    /// while opening, or fully open, closes. Any other state opens by 90 degrees. A locked door
    /// only plays the locked sound.
    /// </summary>
    public virtual void ActionNow()
    {
        if (isLocked)
            BroadcastMessage("PlayLockedSound");
        else
            if (doorState == DoorState.Closing || doorState == DoorState.Opening)
                StopIt();
            else
                if (doorState == DoorState.ClosingStop)
                    OpenIt();
                else
                    if (doorState == DoorState.OpeningStop)
                        CloseIt();
                    else
                        if (doorState == DoorState.Open)
                            CloseIt();
                        else
                            OpenIt();
    }

    public virtual void CloseIt()
    {
        if (doorState != DoorState.Closing)
        {
            targetAngle = defaultAngle;
            doorState = DoorState.Closing;
            // Re-enabling restarts FixedUpdate, which drives the swing until it disables itself.
            enabled = true;
            BroadcastMessage("PlayClosingSound");
        }
    }

    public virtual void OpenIt()
    {
        if (isLocked)
            BroadcastMessage("PlayLockedSound");
        else
            if (doorState != DoorState.Opening || doorState != DoorState.Open)
                OpenIt(90);
    }

    public virtual void OpenIt(float Angle)
    {
        
        if (isLocked)
            BroadcastMessage("PlayLockedSound");
        else
            if (doorState != DoorState.Opening && doorState != DoorState.Open)
            {
                // Example: a closed yaw of 30 and an Angle of 90 give a target of 120 degrees.
                targetAngle = defaultAngle + Angle;
                doorState = DoorState.Opening;
                enabled = true;

                // The portal opens as soon as opening starts and closes only once FixedUpdate sees
                // the door fully closed.
                occuluder.open = true;
                BroadcastMessage("PlayOpenSound");
            }
    }

    public virtual void StopIt()
    {

        if (doorState == DoorState.Closing)
            doorState = DoorState.ClosingStop;
        else if (doorState == DoorState.Opening)
            doorState = DoorState.OpeningStop;

        // Disabling stops FixedUpdate, which freezes the door at its current angle.
        enabled = false;
    }

    public virtual void FixedUpdate()
    {

        // The link follows the lock on every physics step while the component is enabled.
        offMeshLink.activated = !isLocked;

        // A yaw within 1 degree of the target counts as arrived, and the yaw then snaps exactly
        // onto targetAngle.
        if (Mathf.Abs(Mathf.DeltaAngle(_transform.rotation.eulerAngles.y, targetAngle)) < 1)
    	{
    		// Obstacles are enabled only while the door rests; the moving branch below turns them
    		// off.
    		foreach(var obstacle in navObstacles)
            obstacle.enabled = true;
    		
    		if (doorState == DoorState.Closing)
            {
                BroadcastMessage("PlayClosedSound", SendMessageOptions.DontRequireReceiver);
                doorState = DoorState.Close;
                occuluder.open = false;
            }
            else
			if (doorState == DoorState.Opening)
    			doorState = DoorState.Open;
    		
    		
    		var targetRot = _transform.rotation;
    		var targetEuler = targetRot.eulerAngles;
    		targetEuler.y = targetAngle;
    		targetRot.eulerAngles = targetEuler;
    		_transform.rotation = targetRot;
        	
        	enabled = false;
    	}
        else
		{
		
		foreach(var obstacle in navObstacles)
            obstacle.enabled = false;
			
		if (targetRigid)
		{
    		// Sweeps the rigidbody along the velocity at its centre of mass for 0.01 units. Any
    		// hit halts the door in the matching stop state.
    		if (targetRigid.SweepTest(targetRigid.GetRelativePointVelocity(targetRigid.centerOfMass),
     		out hit,0.01f))
            StopIt();
            else
            targetRigid.MoveRotation(Quaternion.Euler(0,Mathf.SmoothDampAngle(_transform.rotation.eulerAngles.y, targetAngle, ref yVelocity, smooth, openSpeed),0));
		}
    	else 
    	{
    		// Eases toward the target over roughly smooth seconds, capped at openSpeed degrees per
    		// second, with yVelocity carried from step to step.
    		var newY = Mathf.SmoothDampAngle(_transform.rotation.eulerAngles.y, targetAngle, ref yVelocity, smooth, openSpeed);
    		var movingRot = _transform.rotation;
    		var movingEuler = movingRot.eulerAngles;
    		movingEuler.y = newY;
    		movingRot.eulerAngles = movingEuler;
    		_transform.rotation = movingRot;
    	}
		}

    }

    public virtual bool DoorIsOpening()
    {
        return doorState == DoorState.Opening;
    }

    public virtual bool DoorIsOpen()
    {
        return doorState == DoorState.Open;
    }
	
}
