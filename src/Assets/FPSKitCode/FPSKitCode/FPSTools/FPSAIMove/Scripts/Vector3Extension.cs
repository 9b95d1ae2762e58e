/*
 * Vector3 is a struct, so the caller's vector stays unchanged.
 */
using UnityEngine;

public static class Vector3Extension {

	// y だけ差し替えたベクトルを返す
	public static Vector3 WithY(this Vector3 v,float y){
		v.y=y;
		return v;
	}
}
