// Stand-in for the Edelweiss Decal System's DecalsMesh (Edelweiss.DecalSystem): the decal geometry of a DS_Decals kept as data.
// AddProjector makes a projector active; Add(mesh, worldToMesh, meshToWorld) copies the mesh's triangles that face the projector
// (within its culling angle) and touch its box, in the decals' local space; RemoveProjector drops a projector and its geometry.
// Nothing is rendered.
using System.Collections.Generic;
using UnityEngine;

namespace Edelweiss.DecalSystem
{
	public class DecalsMesh
	{
		readonly DS_Decals m_Decals;
		readonly List<DecalProjector> m_Projectors = new List<DecalProjector>();
		internal readonly List<Vector3> m_Vertices = new List<Vector3>();
		internal readonly List<Vector3> m_Normals = new List<Vector3>();
		internal readonly List<int> m_Triangles = new List<int>();

		public DecalsMesh(DS_Decals a_Decals)
		{
			m_Decals = a_Decals;
		}

		public IList<DecalProjector> Projectors { get { return m_Projectors.AsReadOnly(); } }
		public IList<Vector3> Vertices { get { return m_Vertices.AsReadOnly(); } }
		public IList<Vector3> Normals { get { return m_Normals.AsReadOnly(); } }
		public IList<int> Triangles { get { return m_Triangles.AsReadOnly(); } }
		public DecalProjector ActiveDecalProjector { get; private set; }

		internal Matrix4x4 WorldToDecalsMatrix { get { return m_Decals != null ? m_Decals.CachedTransform.worldToLocalMatrix : Matrix4x4.identity; } }
		internal Matrix4x4 DecalsToWorldMatrix { get { return m_Decals != null ? m_Decals.CachedTransform.localToWorldMatrix : Matrix4x4.identity; } }

		public void AddProjector(DecalProjector a_Projector)
		{
			if (a_Projector == null || m_Projectors.Contains(a_Projector))
				return;
			a_Projector.DecalsMesh = this;
			a_Projector.DecalsMeshLowerVertexIndex = a_Projector.DecalsMeshUpperVertexIndex = m_Vertices.Count;
			a_Projector.DecalsMeshLowerTriangleIndex = a_Projector.DecalsMeshUpperTriangleIndex = m_Triangles.Count;
			m_Projectors.Add(a_Projector);
			ActiveDecalProjector = a_Projector;
		}

		public void RemoveProjector(DecalProjector a_Projector)
		{
			int index = m_Projectors.IndexOf(a_Projector);
			if (index < 0)
				return;
			int l_VertexCount = a_Projector.DecalsMeshVertexCount;
			int l_TriangleIndexCount = a_Projector.DecalsMeshUpperTriangleIndex - a_Projector.DecalsMeshLowerTriangleIndex;
			m_Vertices.RemoveRange(a_Projector.DecalsMeshLowerVertexIndex, l_VertexCount);
			m_Normals.RemoveRange(a_Projector.DecalsMeshLowerVertexIndex, l_VertexCount);
			m_Triangles.RemoveRange(a_Projector.DecalsMeshLowerTriangleIndex, l_TriangleIndexCount);
			for (int i = a_Projector.DecalsMeshLowerTriangleIndex; i < m_Triangles.Count; i++)
				m_Triangles[i] -= l_VertexCount;
			for (int i = index + 1; i < m_Projectors.Count; i++)
			{
				DecalProjector p = m_Projectors[i];
				p.DecalsMeshLowerVertexIndex -= l_VertexCount;
				p.DecalsMeshUpperVertexIndex -= l_VertexCount;
				p.DecalsMeshLowerTriangleIndex -= l_TriangleIndexCount;
				p.DecalsMeshUpperTriangleIndex -= l_TriangleIndexCount;
			}
			m_Projectors.RemoveAt(index);
			a_Projector.DecalsMesh = null;
			if (ActiveDecalProjector == a_Projector)
				ActiveDecalProjector = null;
		}

		/// Adds the triangles of a_Mesh that the active projector covers.
		public void Add(Mesh a_Mesh, Matrix4x4 a_WorldToMeshMatrix, Matrix4x4 a_MeshToWorldMatrix)
		{
			DecalProjector p = ActiveDecalProjector;
			if (p == null || a_Mesh == null)
				return;
			Vector3[] l_Vertices = a_Mesh.vertices;
			int[] l_Triangles = a_Mesh.triangles;
			Matrix4x4 l_WorldToProjector = p.WorldToProjectorMatrix;
			Matrix4x4 l_WorldToDecals = WorldToDecalsMatrix;
			Vector3 l_Up = p.ProjectorUp;
			for (int t = 0; t + 2 < l_Triangles.Length; t += 3)
			{
				Vector3 w0 = a_MeshToWorldMatrix.MultiplyPoint3x4(l_Vertices[l_Triangles[t]]);
				Vector3 w1 = a_MeshToWorldMatrix.MultiplyPoint3x4(l_Vertices[l_Triangles[t + 1]]);
				Vector3 w2 = a_MeshToWorldMatrix.MultiplyPoint3x4(l_Vertices[l_Triangles[t + 2]]);
				Vector3 l_Normal = Vector3.Cross(w1 - w0, w2 - w0);
				if (l_Normal.sqrMagnitude <= 0f)
					continue;
				l_Normal.Normalize();
				if (Vector3.Angle(l_Normal, l_Up) > p.CullingAngle)
					continue;
				Vector3 p0 = l_WorldToProjector.MultiplyPoint3x4(w0);
				Vector3 p1 = l_WorldToProjector.MultiplyPoint3x4(w1);
				Vector3 p2 = l_WorldToProjector.MultiplyPoint3x4(w2);
				if (!TouchesUnitBox(p0, p1, p2))
					continue;
				int l_First = m_Vertices.Count;
				Vector3 l_DecalsNormal = l_WorldToDecals.MultiplyVector(l_Normal).normalized;
				m_Vertices.Add(l_WorldToDecals.MultiplyPoint3x4(w0));
				m_Vertices.Add(l_WorldToDecals.MultiplyPoint3x4(w1));
				m_Vertices.Add(l_WorldToDecals.MultiplyPoint3x4(w2));
				m_Normals.Add(l_DecalsNormal); m_Normals.Add(l_DecalsNormal); m_Normals.Add(l_DecalsNormal);
				m_Triangles.Add(l_First); m_Triangles.Add(l_First + 1); m_Triangles.Add(l_First + 2);
			}
			p.DecalsMeshUpperVertexIndex = m_Vertices.Count;
			p.DecalsMeshUpperTriangleIndex = m_Triangles.Count;
		}

		static bool TouchesUnitBox(Vector3 a, Vector3 b, Vector3 c)
		{
			Vector3 min = Vector3.Min(a, Vector3.Min(b, c));
			Vector3 max = Vector3.Max(a, Vector3.Max(b, c));
			return min.x <= 0.5f && max.x >= -0.5f && min.y <= 0.5f && max.y >= -0.5f && min.z <= 0.5f && max.z >= -0.5f;
		}

		/// Moves the active projector's vertices along their normals by its MeshOffset (against z-fighting).
		public void OffsetActiveProjectorVertices()
		{
			DecalProjector p = ActiveDecalProjector;
			if (p == null)
				return;
			for (int i = p.DecalsMeshLowerVertexIndex; i < p.DecalsMeshUpperVertexIndex; i++)
				m_Vertices[i] = m_Vertices[i] + m_Normals[i] * p.MeshOffset;
		}

		/// Replaces the active projector's (the last one's) geometry.
		internal void ReplaceActiveGeometry(List<Vector3> a_Vertices, List<Vector3> a_Normals, List<int> a_Triangles)
		{
			DecalProjector p = ActiveDecalProjector;
			int l_Count = m_Vertices.Count - p.DecalsMeshLowerVertexIndex;
			m_Vertices.RemoveRange(p.DecalsMeshLowerVertexIndex, l_Count);
			m_Normals.RemoveRange(p.DecalsMeshLowerVertexIndex, l_Count);
			m_Triangles.RemoveRange(p.DecalsMeshLowerTriangleIndex, m_Triangles.Count - p.DecalsMeshLowerTriangleIndex);
			int l_First = m_Vertices.Count;
			m_Vertices.AddRange(a_Vertices);
			m_Normals.AddRange(a_Normals);
			foreach (int i in a_Triangles)
				m_Triangles.Add(l_First + i);
			p.DecalsMeshUpperVertexIndex = m_Vertices.Count;
			p.DecalsMeshUpperTriangleIndex = m_Triangles.Count;
		}
	}
}
