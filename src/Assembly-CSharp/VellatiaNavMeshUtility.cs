/*
 * NavMesh helpers that snap points onto the mesh within sampleDistance and measure the walking
 * distance along a computed path.
 */
using UnityEngine;

public static class VellatiaNavMeshUtility
{
	// SamplePosでナビメッシュを探す半径
	public static float sampleDistance = 5f;

	/**
	 * 近くのナビメッシュ上の点を返す。見つからなければそのまま
	 */
	public static Vector3 SamplePos( Vector3 pos )
	{
		NavMeshHit hit;
		// An area mask of -1 searches every area.
		if ( NavMesh.SamplePosition( pos, out hit, sampleDistance, -1 ) )
		{
			return hit.position;
		}
		return pos;
	}

	/**
	 * ナビメッシュ上の経路の長さの二乗。たどり着けなければ無限大
	 */
	public static float GetSqrDistance( Vector3 from, Vector3 to, int areaMask )
	{
		NavMeshPath path = new NavMeshPath();
		// Both ends are snapped first; a failed calculation, a partial path or an empty corner
		// list all count as unreachable.
		if ( !NavMesh.CalculatePath( SamplePos( from ), SamplePos( to ), areaMask, path ) ) return Mathf.Infinity;
		if ( path.status != NavMeshPathStatus.PathComplete ) return Mathf.Infinity;
		Vector3[] corners = path.corners;
		if ( corners.Length == 0 ) return Mathf.Infinity;
		float dist = 0f;
		for ( int i = 1; i < corners.Length; i++ )
		{
			dist += Vector3.Distance( corners[i-1], corners[i] );
		}
		// Corner-to-corner lengths are summed and then squared; legs of 3 and 4 give 7, returned
		// as 49.
		return dist * dist;
	}
}
