/*
 * Static ballistic helpers that share static result fields. GetAngle and CanReach solve the
 * launch-angle quadratic for a fixed launch speed. BallisticCast and BulletCast step a falling
 * path through short linecasts, leaving the hit, the end point, the final velocity and the
 * travelled polyline in lastHit, lastPos, lastVelocity and lastLine. BallisticSphereCastAll can
 * then sweep a sphere along such a polyline. Because results live in static fields, callers must
 * read them right after a cast, before any other cast overwrites them.
 */
using UnityEngine;


[System.Serializable]
public class BalliticCalc : MonoBehaviour {
	public static  RaycastHit  lastHit  ;
	public static  Vector3  lastPos  ;
	public static  Vector3  lastVelocity  ;
	public static  Vector3 [] lastLine  ;
	public static  float  gravity  =  9.81f  ;
	
	/// <summary>
	/// With ts = g·d²/(2v²), a landing height change Δy needs tan² − a·tan + b = 0, where a = d/ts
	/// and b = (ts + Δy)/ts. The code solves for the negated tangent, so an upward launch comes
	/// back as a negative angle. It returns the flatter root, or -45 when the target is out of
	/// reach. Example: v 10, d 5, Δy 0 gives ts ≈ 1.226, a ≈ 4.08, c ≈ 1.78, tan ≈ -0.26, so about
	/// -14.7°.
	/// </summary>
	public static float GetAngle (Vector3  from  ,Vector3  to  ,float   throwPower  ){
	float [] anglate  =  new float [ 2 ];
	Vector3  targetDir  =  to  -  from  ;
	targetDir.y = 0 ;
	float  dis  =  targetDir.magnitude ;
	float  disForHeight  =  -( to.y -  from.y )  ;
	float  ts  =  gravity  *  dis  *  dis  /  ( throwPower  *  throwPower  *  2 ) ;
	float  a  =  dis  /  ts  ;
	float  b  =  ( ts  -  disForHeight )  /  ts  ;
	// c becomes NaN when the discriminant is negative, but it is only used inside the branch that
	// rules that case out.
	float  c  =  Mathf.Pow(( -b  +  a * a / 4) , 0.5f)  ;
	if( a * a / 4 -b >= 0) { 
	anglate[0] = Mathf.Atan((-a/2 + c));
	anglate[1] = Mathf.Atan((-a/2 - c));
	anglate[0] = anglate[0] * Mathf.Rad2Deg;
	anglate[1] = anglate[1] * Mathf.Rad2Deg;
}
	else{ 
	anglate[0] = -45 ;
	anglate[1] = -45 ;
}
	return anglate[0] ;
}
	
	/// <summary>
	/// Each step covers 1/interpolateCount seconds of flight. The start velocity has half a step of
	/// gravity taken off so each segment follows the midpoint velocity.
	/// </summary>
	public static bool BallisticCast (Vector3 from , Vector3 direction , float throwPower , float distance , int interpolateCount , LayerMask layerMask){
	lastVelocity  =  direction.normalized  *  throwPower  -  Vector3.up  *  gravity  /  ( interpolateCount  *  2 );
	int  j  =  0  ;
	Vector3 start = from;
	lastLine  =  new Vector3[]{from} ;
	// The loop stops once the straight-line distance from the start reaches distance, or after
	// 1000 steps.
	while(Vector3.Distance (start ,from) < distance  &&  j < 1000) {
	// On a hit, lastLine ends at the hit point and lastVelocity is the velocity of the step that
	// hit.
	if(Physics.Linecast(from , from + lastVelocity/interpolateCount  ,out lastHit ,layerMask)){
	lastPos = lastHit.point;
	lastLine = (Vector3[])Boo.Lang.Runtime.RuntimeServices.AddArrays (typeof(Vector3) , lastLine  , new Vector3[]{lastHit.point} ) ;
	return true;
	}
	Debug.DrawLine(from , from + lastVelocity/interpolateCount ,Color.red , 2  );
	from += lastVelocity/interpolateCount;
	lastLine = (Vector3[])Boo.Lang.Runtime.RuntimeServices.AddArrays (typeof(Vector3) , lastLine  , new Vector3[]{from} ) ;
	lastVelocity -= Vector3.up * gravity/interpolateCount;
	j++;
	}
	lastPos = from;
	return false;
}
	
	public static bool BallisticCast (Ray ray , float throwPower  , float distance  , LayerMask layerMask ){
	// Uses Physics.solverIterationCount as the number of steps per second.
	return BallisticCast ( ray.origin  , ray.direction  , throwPower  , distance  , Physics.solverIterationCount  , layerMask );
}
	
	/// <summary>
	/// Uses the same discriminant as GetAngle: true exactly when a real launch angle exists at this
	/// speed.
	/// </summary>
	public static bool CanReach (Vector3 from , Vector3 to , float throwPower){
	bool enable ;
	Vector3 targetDir = to - from ;
	targetDir.y = 0;
	float dis = targetDir.magnitude;
	float disForHeight = -(to.y -from.y);
	
	float ts = gravity * dis * dis/(throwPower*throwPower*2);
	
	float a = dis/ts  ;
	float b = (ts - disForHeight) / ts ;
	
	if(a*a/4 -b >= 0){ 
	enable = true;
	}
	else{ 
	enable = false;
	}
	
	return enable;
	
}
	
	
	/// <summary>
	/// Sweeps a sphere along each segment of the polyline and keeps only the first hit per
	/// transform. It returns null for a null line or one with fewer than two points. Hits come out
	/// grouped by segment, in the order each cast returned them.
	/// </summary>
	public static RaycastHit [] BallisticSphereCastAll (Vector3 [] line ,float radius ,LayerMask layerMask){
	
	if(line == null)
	return null;
	if(line.Length < 2)
	return null;
	
	RaycastHit [] output= new RaycastHit [0];
	
	for(int i = 0;i < line.Length -1; i++)
	{
	foreach(RaycastHit raycastHit in Physics.SphereCastAll(line[i] ,radius  ,line[i+1] -line[i] ,Vector3.Distance(line[i+1], line[i]) , layerMask))
	{
	bool alerady = false;
	foreach(RaycastHit hs in output)
	{
	if(raycastHit.transform == hs.transform)
	{
	alerady = true;
	break;
	}
	}
	if(!alerady)
	output = (RaycastHit[])Boo.Lang.Runtime.RuntimeServices.AddArrays (typeof(RaycastHit) , output  , new RaycastHit[]{raycastHit} ) ;
	}
	
	}
	
	return output;
}
	/// <summary>
	/// Advances `time` seconds in solverIterationCount sub-steps, using the Physics.gravity vector
	/// rather than the static gravity field. Each sub-step scales velocity by 1 − drag·time/n.
	/// Example: drag 0.5, time 0.02, n 6 gives a factor of about 0.99833.
	/// </summary>
	public static bool BulletCast (Vector3 from ,Vector3 CurrentVelocity  ,float drag ,LayerMask layerMask ,  float  time  ){
	CurrentVelocity  +=  Physics.gravity  /  ( Physics.solverIterationCount  *  2 ) * time ;
	lastLine  = new Vector3[]{from};
	for(int i = 0; i< Physics.solverIterationCount; i++)
	{
		if(Physics.Linecast(from ,from + (CurrentVelocity/Physics.solverIterationCount )*time ,out lastHit ,layerMask)){
		lastPos = lastHit.point;
		lastVelocity = CurrentVelocity;
		
		lastLine = (Vector3[])Boo.Lang.Runtime.RuntimeServices.AddArrays (typeof(Vector3) , lastLine  , new Vector3[]{lastHit.point} ) ;
		return true;
		}
		Debug.DrawLine(from , from + (CurrentVelocity/Physics.solverIterationCount )*time ,Color.red , 2  );
		from += (CurrentVelocity/Physics.solverIterationCount )*time ;
		CurrentVelocity += Physics.gravity /Physics.solverIterationCount * time;
		CurrentVelocity *= 1 - drag/Physics.solverIterationCount * time;
	}
	// On a miss, lastPos and the end of lastLine are the position after the full time span.
	lastPos = from;
	lastLine = (Vector3[])Boo.Lang.Runtime.RuntimeServices.AddArrays (typeof(Vector3) , lastLine  , new Vector3[]{from} ) ;
	lastVelocity = CurrentVelocity;
	return false;
	
}
	
	
	
	public virtual  void  Main (){
}
	
}
