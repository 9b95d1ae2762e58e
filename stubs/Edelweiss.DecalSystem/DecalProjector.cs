// Stand-in for the Edelweiss Decal System's DecalProjector (Edelweiss.DecalSystem): a box projector (position, rotation,
// size) with its culling angle, mesh offset and uv rectangle indices, and the range of vertices and triangles it owns in a DecalsMesh.
using UnityEngine;

namespace Edelweiss.DecalSystem
{
	public class DecalProjector
	{
		public Vector3 Position;
		public Quaternion Rotation;
		public Vector3 Scale;
		public float CullingAngle;
		public float MeshOffset;
		public int UV1RectangleIndex;
		public int UV2RectangleIndex;

		// Range in the DecalsMesh that holds it (set by DecalsMesh).
		public DecalsMesh DecalsMesh { get; internal set; }
		public int DecalsMeshLowerVertexIndex { get; internal set; }
		public int DecalsMeshUpperVertexIndex { get; internal set; }
		public int DecalsMeshLowerTriangleIndex { get; internal set; }
		public int DecalsMeshUpperTriangleIndex { get; internal set; }
		public int DecalsMeshVertexCount { get { return DecalsMeshUpperVertexIndex - DecalsMeshLowerVertexIndex; } }

		public DecalProjector(Vector3 a_Position, Quaternion a_Rotation, Vector3 a_Scale, float a_CullingAngle, float a_MeshOffset, int a_UV1RectangleIndex, int a_UV2RectangleIndex)
		{
			Position = a_Position;
			Rotation = a_Rotation;
			Scale = a_Scale;
			CullingAngle = a_CullingAngle;
			MeshOffset = a_MeshOffset;
			UV1RectangleIndex = a_UV1RectangleIndex;
			UV2RectangleIndex = a_UV2RectangleIndex;
		}

		/// Projection direction: the decal faces its local up, it is projected along -up.
		public Vector3 ProjectorUp { get { return Rotation * Vector3.up; } }
		/// Unit box [-0.5, 0.5]^3 to world.
		public Matrix4x4 ProjectorToWorldMatrix { get { return Matrix4x4.TRS(Position, Rotation, Scale); } }
		public Matrix4x4 WorldToProjectorMatrix { get { return ProjectorToWorldMatrix.inverse; } }
	}
}
