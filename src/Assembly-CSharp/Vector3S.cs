/*
 * Serializable x, y, z holder that converts to and from Vector3, so positions and rotations can be
 * saved.
 */
using UnityEngine;

/**
 * BinaryFormatterで保存できるVector3 (UnityEngine.Vector3はSerializableではない)
 */
[System.Serializable]
public class Vector3S
{
	public float x;
	public float y;
	public float z;

	public Vector3S()
	{
	}

	public Vector3S( Vector3 v )
	{
		this.FromV3( v );
	}

	public virtual Vector3 ToV3()
	{
		return new Vector3( this.x, this.y, this.z );
	}

	public virtual void FromV3( Vector3 v )
	{
		this.x = v.x;
		this.y = v.y;
		this.z = v.z;
	}
}
