/*
 * Moves a navmesh character by taking steering from a NavMeshAgent whose own position, rotation
 * and off-mesh-link handling are switched off, then applying a smoothed velocity itself. MoveOrder
 * plans a path and sets moving. Update then calls ApplyMove, which uses UpdateVelocity to blend
 * agent steering with optional raw input before moving and turning the transform. Arrival and
 * failure are broadcast as messages, and this component answers them by cancelling the order.
 * Drop-down and manual off-mesh links run as coroutines that set linkMoving, which suspends Update
 * and makes the public input methods and orders do nothing until the link is done.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class NaviMeshMover : MonoBehaviour {
    public float actionDistance =2;
    
    public Vector3 nowMT;//現在の動く目標
    public float maxMoveSpeed;
    public float currentMoveSpeed;
    private float targetMoveSpeed;
    public float headingSpeed;
    
    public AIAnimState nowAnimStat=AIAnimState.Idle;

    GameObject[] targetObjects;
    int nowTarget;
    /// <summary>
    /// Distance from the goal at which Update treats the order as reached; CancelOrder sets it to
    /// infinity.
    /// </summary>
    float nowCompleteRadius;

    GameObject[] ignoreObstacle;

    public bool moving;
    public bool sleeping;

    protected NavMeshAgent _navMeshAgent;

    Transform _transform;


    protected NavMeshHit navHit;
    protected NavMeshPath navPath;

    /// <summary>
    /// The raw input, its blend rate and the set flag are used up and cleared by the next
    /// UpdateVelocity, so input must be sent again each frame it should steer.
    /// </summary>
    protected Vector3 rawInput;
    protected bool rawInputSet;
    protected float rawInputrate;

    /// <summary>
    /// Per-second limits on how fast the speed may rise (speedAccel) or fall (speedBreak).
    /// </summary>
    public float speedAccel=1;
    public float speedBreak=1;

    protected Vector3 moveDirection;

    /// <summary>
    /// One-frame flags that Update clears after each step, so callers must set them again every
    /// frame.
    /// </summary>
    protected bool isHalt;

    protected bool isIgnoreObstacles;
    
    /// <summary>
    /// OnFPSInvisible switches to deactiveAvoidanceMode and OnFPSVisible restores the default.
    /// </summary>
    public ObstacleAvoidanceType defaultAvoidanceMode = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
    public ObstacleAvoidanceType deactiveAvoidanceMode = ObstacleAvoidanceType.NoObstacleAvoidance;
    public Collider col;

    Vector3 lastPos;

    float stackTime;

    public MeshMoveAnimator _animator;

    NavMeshPath path;

    /// <summary>
    /// Flat forward direction, set at Start and afterwards updated only by ManualApplyMove.
    /// </summary>
    public Vector3 currentForward;

    public bool disableMove;

    float currentHeading;
    Vector3 currentInput;

    public virtual bool IsReadyToOrder (){
        return _navMeshAgent && _navMeshAgent.enabled;
    }

    public virtual void OnFPSInvisible (){
        if(_navMeshAgent) _navMeshAgent.obstacleAvoidanceType = deactiveAvoidanceMode;
    }

    public virtual void OnFPSVisible (){
        if(_navMeshAgent) _navMeshAgent.obstacleAvoidanceType = defaultAvoidanceMode;
    }

    public virtual void Awake (){
        _navMeshAgent = GetComponent(typeof(NavMeshAgent)) as NavMeshAgent;
        path = new NavMeshPath();
        _transform = transform;
        if(_navMeshAgent) {
            // The agent only plans and steers here; this component moves and turns the transform
            // itself.
            _navMeshAgent.autoTraverseOffMeshLink = false;
            _navMeshAgent.updatePosition = false;
            _navMeshAgent.updateRotation = false;

            // Speed 1 keeps desiredVelocity at most about unit length, so UpdateVelocity can scale
            // it by the animator's maximum speed.
            _navMeshAgent.speed = 1;
        }
        lastPos = _transform.position;
    }

    public virtual void Start (){
        currentForward = transform.forward;
        if(col) col.enabled = true;
        _transform.position = VellatiaNavMeshUtility.SamplePos(_transform.position);
    }

    public virtual void OnEnable (){
        if(_navMeshAgent) _navMeshAgent.enabled = true;
    }

    public virtual void OnDisable (){
        // CancelOrder does nothing during a link action, but the moving flag and animation state
        // are reset either way.
        CancelOrder();
        moving = false;
        nowAnimStat=AIAnimState.Idle;
    }

    public virtual void OnStoppingRagdoll (){
        if(col) col.enabled = true;
        this.enabled = true;
    }

    public virtual void OnStartingRagdoll (){
        if(_navMeshAgent) {
            // The path and any half-done link are settled while the agent is still enabled, and
            // the link coroutines are stopped before linkMoving is cleared.
            if(_navMeshAgent.hasPath)_navMeshAgent.ResetPath();
            if(linkMoving) _navMeshAgent.CompleteOffMeshLink();
            StopAllCoroutines();
            linkMoving = false;
            _navMeshAgent.enabled = false;
        }
        if(col) col.enabled = false;
        this.enabled = false;
    }

    public virtual void SetAvoidPriority (float priority){
        // The cast truncates, e.g. 49.9 becomes 49.
        if(_navMeshAgent) _navMeshAgent.avoidancePriority = (int)priority;
    }


    public virtual void HaltThisFlame(){
        // UpdateVelocity then brakes toward zero, and Update leaves the agent stopped instead of
        // resuming it for that frame.
        if(IsReadyToOrder()) isHalt = true;
    }

    public virtual void IgnoreObstaclesThisFlame (){
        // The next ApplyMove then skips agent.Move and steps the transform directly, with a
        // navmesh raycast check.
        isIgnoreObstacles = true;
    }


    public virtual Vector3 GetCurrentVelocity (){
        return moveDirection;
    }

    public virtual void Update (){
        if(EscMenu.gamePause) return;
        if(linkMoving) return;
        // The agent is stopped before each step and resumed at the end unless a halt was
        // requested.
        if(IsReadyToOrder()) _navMeshAgent.Stop(false);
        if(IsReadyToOrder())  {
            //繋がっていない
            if(_navMeshAgent.isOnOffMeshLink){
                // A drop-down or manual link starts a coroutine that sets linkMoving before its
                // first yield, so later frames return early until it finishes; other link types
                // start nothing.
                SelectLinkAction();
            }else{
                ApplyMove(!isIgnoreObstacles);
                //目標に到着
                if( _navMeshAgent.enabled && moving && (_navMeshAgent.remainingDistance <= nowCompleteRadius) ){
                    BroadcastMessage("ReachedDestination");
                }
                lastPos = _transform.position;
            }

        }

        if(IsReadyToOrder()) {
            if(isIgnoreObstacles)isIgnoreObstacles = false;
            if(isHalt) isHalt = false;
            else if(!linkMoving) _navMeshAgent.Resume();
        }
    }
    

    public virtual void ManualApplyMove(Vector3 targetPos){
        // UpdateVelocity's result becomes SmoothDamp's starting velocity, and SmoothDamp then
        // overwrites moveDirection with the velocity it used.
        UpdateVelocity();
        // The velocity is still updated when movement is disabled; in this class only this method
        // reads disableMove.
        if(disableMove) return;
        // KeepMaxSpeed is one-shot: braking is off for this call only and comes back next call
        // unless it is requested again.
        if(keepingMaxSpeed){
            _navMeshAgent.autoBraking = false;
            keepingMaxSpeed = false;
        }else{
            _navMeshAgent.autoBraking = true;
        }
        _transform.position = Vector3.SmoothDamp(_transform.position,targetPos,ref moveDirection,0.5f,maxMoveSpeed);
        
        if(moveDirection != Vector3.zero) {
            currentForward = new Vector3(moveDirection.x,0,moveDirection.z);

            // Atan2(x, z) gives the yaw from +Z in degrees, e.g. (1,0,0) gives 90 and (0,0,-1)
            // gives 180, and only the Y angle is replaced.
            currentHeading = Mathf.Atan2(moveDirection.x,moveDirection.z) * Mathf.Rad2Deg;
            if(currentHeading != _transform.rotation.eulerAngles.y) _transform.rotation = Quaternion.Euler(_transform.rotation.eulerAngles.x,currentHeading,_transform.rotation.eulerAngles.z);
        }

        currentMoveSpeed = moveDirection.magnitude;

        UpdateState();
    }

    public virtual void ApplyMove(bool useAgent){
        UpdateVelocity();
        if(keepingMaxSpeed){
            _navMeshAgent.autoBraking = false;
            keepingMaxSpeed = false;
        }else{
            _navMeshAgent.autoBraking = true;
        }
        if(moveDirection != Vector3.zero) {
            //モデル更新
            if(useAgent && IsReadyToOrder()){
                _navMeshAgent.Move(moveDirection * Time.deltaTime);
            }else{
                // The probe ends at position plus moveDirection times its own length times
                // deltaTime, e.g. (2,0,0) at dt 0.02 probes 0.08 ahead; on a hit the object is
                // placed at the hit point.
                if(WillHitWallWithIn(moveDirection,moveDirection.magnitude * Time.deltaTime)){
                    transform.position = navHit.position;
                }else{
                    transform.Translate(moveDirection * Time.deltaTime, Space.World);
                }
            }

            //頭の向き
            currentHeading = Mathf.Atan2(moveDirection.x,moveDirection.z) * Mathf.Rad2Deg;
            if(currentHeading != _transform.rotation.eulerAngles.y) _transform.rotation = Quaternion.Euler(_transform.rotation.eulerAngles.x,currentHeading,_transform.rotation.eulerAngles.z);
        }

        currentMoveSpeed = moveDirection.magnitude;


        UpdateState();
    }

    //経路決め
    public virtual void UpdateVelocity(){

        // A halt forces zero input and zero top speed, so the velocity below brakes toward zero.
        if(isHalt){
            maxMoveSpeed = 0;
            currentInput = Vector3.zero;
        }else if(IsReadyToOrder()){
            // When the agent is not ready and there is no halt, maxMoveSpeed and currentInput keep
            // last frame's values.
            maxMoveSpeed = _animator.GetCurrentMaxSpeed();
            if(rawInputSet){
                //外部から操作入力
                currentInput = Vector3.Slerp(_navMeshAgent.desiredVelocity,rawInput,rawInputrate);

                rawInput = Vector3.zero;
                rawInputrate = 0;
                rawInputSet = false;
            }else{
                //何も入力がないとき
                currentInput = _navMeshAgent.desiredVelocity;
            }
        }

        // If the target speed (input length times maxMoveSpeed) is above the current speed, the
        // length changes by speedAccel per second, otherwise by speedBreak. For example, input 1,
        // maxMoveSpeed 3 and current speed 1 accelerates. Turning is capped at headingSpeed
        // radians per second.
        if(currentInput.sqrMagnitude * maxMoveSpeed * maxMoveSpeed > moveDirection.sqrMagnitude) moveDirection = ChangeVelocityGradually(moveDirection,currentInput * maxMoveSpeed,headingSpeed * Time.deltaTime,speedAccel * Time.deltaTime);
        else moveDirection = ChangeVelocityGradually(moveDirection,currentInput * maxMoveSpeed,headingSpeed * Time.deltaTime,speedBreak * Time.deltaTime);

        Debug.DrawRay(transform.position + Vector3.up * 2,rawInput);
        Debug.DrawRay(transform.position + Vector3.up * 2,_navMeshAgent.desiredVelocity,Color.magenta);
        Debug.DrawRay(transform.position + Vector3.up * 2,moveDirection,Color.blue);
    }

    public virtual Vector3 ChangeVelocityGradually(Vector3 current,Vector3 target,float maxRadiansDelta,float maxMagnitudeDelta){
        // Two zero vectors stay zero. If the target is more than 90° from the current vector, the
        // result is steered toward the zero vector and shortened by up to maxMagnitudeDelta
        // (length 2 with step 0.5 becomes 1.5), so the mover brakes before turning. Otherwise it
        // turns toward the target by at most maxRadiansDelta.
        return (current == Vector3.zero && target == Vector3.zero)?Vector3.zero:(Vector3.Dot(current, target) < 0)? Vector3.RotateTowards(current, Vector3.zero, -maxRadiansDelta, maxMagnitudeDelta):Vector3.RotateTowards(current, target, maxRadiansDelta, maxMagnitudeDelta);
    }


    //状態データ送信
    public virtual void UpdateState(){
        // Speeds above 0.2 count as moving, e.g. 0.15 reports Idle.
        if(currentMoveSpeed > 0.2f){
            nowAnimStat=AIAnimState.Moving;
        }else{
            nowAnimStat=AIAnimState.Idle;
        }
    }


    //関節
    protected OffMeshLinkData link;
    /// <summary>
    /// Seconds elapsed in the current fall; linkEndTime is its total length.
    /// </summary>
    protected float linkProgress;
    protected float linkEndTime;
    protected bool linkMoving;

    Vector3 sPos;
    Quaternion sRot;
    Quaternion eRot;

    bool keepingMaxSpeed;

//選択して実行
    public virtual void SelectLinkAction(){
        link = _navMeshAgent.currentOffMeshLinkData;
        if(link.linkType == OffMeshLinkType.LinkTypeDropDown){
            StartCoroutine(FallAction());
        }else if(link.linkType == OffMeshLinkType.LinkTypeManual){
            StartCoroutine(DoorAction());
        }
    }

    //落下
    public virtual IEnumerator FallAction (){
        linkMoving = true;

        linkProgress = 0;
        nowAnimStat = AIAnimState.Fall;

        // Free-fall time is sqrt(2h/g), e.g. a 4.905 drop takes 1 s; with no height difference the
        // loop is skipped and the link completes at once.
        linkEndTime = Mathf.Sqrt( (link.startPos.y - link.endPos.y) * 2 / 9.81f);

        sRot = _transform.rotation;
        eRot = Quaternion.LookRotation(new Vector3(link.endPos.x,0,link.endPos.z) - new Vector3(link.startPos.x,0,link.startPos.z) );

        while(linkProgress < linkEndTime){

            // Horizontal position moves linearly with the elapsed fraction, while height follows
            // startY - g t²/2 and reaches endPos.y when t equals linkEndTime.
            Vector3 p = _transform.position;
            p.x = Mathf.Lerp(link.startPos.x,link.endPos.x,linkProgress / linkEndTime);
            _transform.position = p;
            p = _transform.position;
            p.z = Mathf.Lerp(link.startPos.z,link.endPos.z,linkProgress / linkEndTime);
            _transform.position = p;
            p = _transform.position;
            p.y = link.startPos.y + -9.81f * linkProgress * linkProgress / 2;
            _transform.position = p;

            _transform.rotation = Quaternion.Slerp(sRot,eRot,linkProgress / linkEndTime);

            linkProgress += Time.deltaTime;
            yield return null;
        }

        if(_navMeshAgent && _navMeshAgent.enabled) _navMeshAgent.CompleteOffMeshLink();
        linkMoving = false;
    }

    //ドア
        public virtual IEnumerator DoorAction (){
        linkMoving = true;
        // The door component is looked up on the link's own GameObject; without one an error is
        // logged and the walk goes on without waiting.
        DoorManager doorScript = link.offMeshLink.gameObject.GetComponent<DoorManager>();

        if(doorScript){
            //開放
            if(!doorScript.DoorIsOpen() && !doorScript.DoorIsOpening()) doorScript.OpenIt();
            
        }else{
            Debug.LogError("No Door Manager");
        }
        //ドアに向かって進む
        while(!IsSamePosition(link.startPos,_transform.position)){
            // The internal input skips the linkMoving check that blocks the public
            // InputRawDirection, so only this coroutine steers during the link.
            InputRawDirectionInternal((link.startPos - _transform.position).normalized);
            if(doorScript && !doorScript.DoorIsOpening()) doorScript.OpenIt();
            ManualApplyMove(link.startPos);
            Debug.DrawRay(_transform.position + Vector3.up * 3,moveDirection);
            Debug.DrawLine(_transform.position + Vector3.up * 3,link.startPos + Vector3.up * 3,Color.red);
            yield return null;
        }
        //ドアが開くまで待つ
        while(doorScript && !doorScript.DoorIsOpen()){
            if(!doorScript.DoorIsOpening()) doorScript.OpenIt();
            // Zero input with SmoothDamp toward startPos holds the mover at the door while it
            // opens.
            InputRawDirectionInternal(Vector3.zero);
            ManualApplyMove(link.startPos);
            yield return null;
        }
        //向こう側へ
        while(!IsSamePosition(link.endPos,_transform.position)){
            // The input toward endPos is only clamped to length 1, so it weakens within the last
            // unit. If the door stopped and is not open, input is zeroed and OpenIt is called.
            if(!doorScript || doorScript.DoorIsOpen())InputRawDirectionInternal(link.endPos - _transform.position);
            else if(!doorScript.DoorIsOpening()) {
                if(!doorScript.DoorIsOpen())InputRawDirectionInternal(Vector3.zero);
                doorScript.OpenIt();
            }
            ManualApplyMove(link.endPos);
            yield return null;
        }

        // Clearing linkMoving lets the next Update move normally again.
        linkMoving = false;
        _navMeshAgent.CompleteOffMeshLink();
    }

    //2点が近いか
    public virtual bool IsSamePosition (Vector3 a,Vector3 b){
        // Only horizontal distance counts, with squared distance at most 0.1 (about 0.316 units),
        // e.g. (0.3,5,0) matches the origin.
        a -= b;
        a.y =0;
        return (a.sqrMagnitude <= 0.1f);
    }


//道の確認

    public virtual bool WillHitWallWithIn(Vector3 direction,float distance){
        // NavMeshAgent.Raycast traces along the navmesh from the agent to the point and fills
        // navHit; true means an edge blocks the way.
        return _navMeshAgent.Raycast(_transform.position + direction * distance, out navHit) ;
    }

    public virtual bool WillHitWall(Vector3 pos){
        return _navMeshAgent.Raycast(pos, out navHit);
    }


    public virtual void SetIgnoreObstacle (GameObject[] targets){
        ignoreObstacle = targets;
    }

//目的地

    public virtual void CancelOrder (){
        // The goal collapses to the current position with an infinite radius and moving is
        // cleared, so Update stops checking arrival.
        if(_navMeshAgent && !linkMoving) {
            path.ClearCorners();
            if(_navMeshAgent.hasPath)_navMeshAgent.ResetPath();
            nowMT = _transform.position;
            nowCompleteRadius = Mathf.Infinity;
            moving = false;
        }
    }

    public virtual void MoveOrder (MoveOrderData order){
        if(order != null) MoveOrder(order.position,order.completeRadius);
    }


    public virtual void MoveOrder(Vector3 pos,float range){
        if(_navMeshAgent && !linkMoving){
            // Full 3D distance is used, e.g. range 2 with pos 1.5 away gives 2.25 < 4, which
            // counts as reached at once.
            if( (pos - _transform.position).sqrMagnitude < range*range){
                //すでに着いている
                BroadcastMessage("ReachedDestination");
            }else if( (pos - nowMT).sqrMagnitude < range*range && moving){
                //変わっていない
                return;
            }else{

                // On failure, CantReachedDestination is broadcast and this component cancels the
                // order.
                if(NavMesh.CalculatePath(_transform.position,pos,_navMeshAgent.walkableMask,path)){ //pos、現在地からの経路を作る
                    
                    if(IsReadyToOrder()) _navMeshAgent.SetPath(path);

                    // A path shorter than range reports arrival at once; otherwise goal, radius
                    // and moving are stored for Update's arrival check.
                    if(_navMeshAgent.remainingDistance < range){
                        //すぐにも着く
                        BroadcastMessage("ReachedDestination");
                    }else{//経路探索成功
                        nowMT = pos;
                        nowCompleteRadius = range;
                        moving = true;
                        _navMeshAgent.Resume();
                    }
                }else{
                    //経路探索失敗
                    BroadcastMessage("CantReachedDestination");
                    
                }
            }
        }
    }

    public virtual void CantReachedDestination (){
        CancelOrder();
    }

    public virtual void ReachedDestination (){
        CancelOrder();
    }

    public virtual float GetDistanceFromNowTarget (){
        if(!IsReadyToOrder())return 0;
        return _navMeshAgent.remainingDistance;
    }

    public virtual Vector3 GetDestinationAproach (){
        Vector3 r;
        if(_navMeshAgent.hasPath){
            // With three or more corners, the direction of the last path segment is returned
            // (corners A, B, C give C-B normalized); otherwise it is the straight direction to
            // nowMT.
            if(_navMeshAgent.path.corners.Length > 2){
                r = (_navMeshAgent.path.corners[_navMeshAgent.path.corners.Length -1] - _navMeshAgent.path.corners[_navMeshAgent.path.corners.Length-2]).normalized; 
            }else{
                r = (nowMT - _transform.position).normalized;
            }
        }else{
            r = (nowMT - _transform.position).normalized; 
        }
        return r;
    }


    private void InputRawDirectionInternal(Vector3 direction){
        rawInput = Vector3.ClampMagnitude(direction,1);
        rawInputrate = 1;
        rawInputSet = true;
    }

    public virtual void InputRawDirection(Vector3 direction){
        if(linkMoving) return;
        rawInput = Vector3.ClampMagnitude(direction,1);
        rawInputrate = 1;
        rawInputSet = true;
    }

    public virtual void InputRawDirection(Vector3 direction,float rate){
        if(linkMoving) return;
        rawInput = Vector3.ClampMagnitude(direction,1);
        rawInputrate = rate;
        rawInputSet = true;
    }

    public virtual void KeepMaxSpeed(){
        if(linkMoving) return;
        keepingMaxSpeed = true;
    }


    public virtual void InputRawDirection(Vector3[] directions){
        // Picks one entry at random; Random.Range's int upper bound is exclusive, so the array
        // must not be empty.
        InputRawDirection(directions[UnityEngine.Random.Range(0,directions.Length)]);
    }

    public virtual void InputRawDirection(Vector3[] directions,float rate){
        InputRawDirection(directions[UnityEngine.Random.Range(0,directions.Length)],rate);
    }

    public virtual bool CanMoveTo (Vector3 pos){
        // Plans into a fresh navPath and returns only whether that worked; the agent's current
        // path is not replaced.
        navPath = new NavMeshPath();
        return _navMeshAgent.CalculatePath (pos, navPath);
    }

    public virtual void DisableMove (){
        disableMove = true;
    }

}
