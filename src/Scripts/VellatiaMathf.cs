/*
 * Static helpers: an angle clamp that first wraps the angle toward the -180 to 180 range, and an
 * approximate cone-versus-capsule overlap test built on the closest points of two lines.
 */
using UnityEngine;
using System;

[Serializable]
public class VellatiaMathf : MonoBehaviour {

	public static float ClampAngle (float angle,float min, float max){
		// Wraps by one turn only. Example: 350 becomes -10, and a clamp to -60..60 keeps -10.
		if (angle > 180) {
			angle -= 360;
		} else if (angle < -180) {
			angle += 360;
		}
		if (max -angle > 360) {
			max -= 360;
		}
		if (angle -min < -360) {
			min += 360;
		}
		angle = Mathf.Clamp (angle, min, max);
		return angle ;
	}
	
	public static bool CheckCollide(ConeData cone,CapsuleData capsule){
		// Returns false early when both capsule ends lie less than one radius ahead along the cone
		// direction.
		if(Vector3.Dot(cone.direction,capsule.position2 - cone.position) < capsule.radius && Vector3.Dot(cone.direction,capsule.position1 - cone.position) < capsule.radius)return false;
		
		var coneDir = cone.direction ;
		var cpsDir = capsule.position2 - capsule.position1 ;
		var BA = capsule.position1 - cone.position ;
		coneDir.Normalize();
		cpsDir.Normalize();
		if(Mathf.Abs(Vector3.Dot(coneDir,cpsDir)) >= 1){
			print("Never Closs!");
			return false ;
		}
		// coneL and cpsL are the closest-point parameters of the cone axis and capsule lines;
		// parallel lines were rejected above because the denominator would be zero.
		var coneL = (Vector3.Dot(BA,coneDir) - Vector3.Dot(BA,cpsDir) * Vector3.Dot(coneDir,cpsDir)) / (1 - Vector3.Dot(coneDir,cpsDir) * Vector3.Dot(coneDir,cpsDir));
		var cpsL = (Vector3.Dot(BA,coneDir) * Vector3.Dot(coneDir,cpsDir) - Vector3.Dot(BA,cpsDir)) / (1 - Vector3.Dot(coneDir,cpsDir) * Vector3.Dot(coneDir,cpsDir));
		var coneVec = cone.position + coneDir * coneL ;
		cpsL = Mathf.Clamp(cpsL, 0,(capsule.position2 - capsule.position1).magnitude);
		var cpsVec = capsule.position1 + cpsDir * cpsL ;
		var coneLen = (coneDir * coneL).magnitude ;
		var dis = (cpsVec - coneVec).magnitude ;
		// Allowed distance is angle times distance along the axis, plus the radius.
		if(dis > coneLen * cone.angle + capsule.radius)return false ;	
		
		return true ;
	}
}
