// Stand-in for the Edelweiss Decal System's DecalsMeshCutter (Edelweiss.DecalSystem): clips the active projector's triangles in a
// DecalsMesh to the six planes of the projector's box (polygon clipping, fan re-triangulation). Data only.
using System.Collections.Generic;
using UnityEngine;

namespace Edelweiss.DecalSystem
{
	public class DecalsMeshCutter
	{
		public DecalsMeshCutter() { }

		public void CutDecalsPlanes(DecalsMesh a_DecalsMesh)
		{
			if (a_DecalsMesh == null)
				return;
			DecalProjector p = a_DecalsMesh.ActiveDecalProjector;
			if (p == null || p != a_DecalsMesh.Projectors[a_DecalsMesh.Projectors.Count - 1])
				return;
			Matrix4x4 l_DecalsToProjector = p.WorldToProjectorMatrix * a_DecalsMesh.DecalsToWorldMatrix;
			Matrix4x4 l_ProjectorToDecals = l_DecalsToProjector.inverse;
			List<Vector3> l_Vertices = new List<Vector3>();
			List<Vector3> l_Normals = new List<Vector3>();
			List<int> l_Triangles = new List<int>();
			for (int t = p.DecalsMeshLowerTriangleIndex; t + 2 < p.DecalsMeshUpperTriangleIndex; t += 3)
			{
				int i0 = a_DecalsMesh.m_Triangles[t];
				Vector3 l_Normal = a_DecalsMesh.m_Normals[i0];
				List<Vector3> poly = new List<Vector3>();
				for (int k = 0; k < 3; k++)
					poly.Add(l_DecalsToProjector.MultiplyPoint3x4(a_DecalsMesh.m_Vertices[a_DecalsMesh.m_Triangles[t + k]]));
				for (int axis = 0; axis < 3 && poly.Count >= 3; axis++)
				{
					poly = Clip(poly, axis, 1f);
					if (poly.Count >= 3)
						poly = Clip(poly, axis, -1f);
				}
				if (poly.Count < 3)
					continue;
				int l_First = l_Vertices.Count;
				foreach (Vector3 v in poly)
				{
					l_Vertices.Add(l_ProjectorToDecals.MultiplyPoint3x4(v));
					l_Normals.Add(l_Normal);
				}
				for (int k = 1; k + 1 < poly.Count; k++)
				{
					l_Triangles.Add(l_First); l_Triangles.Add(l_First + k); l_Triangles.Add(l_First + k + 1);
				}
			}
			a_DecalsMesh.ReplaceActiveGeometry(l_Vertices, l_Normals, l_Triangles);
		}

		// Keeps the part of the polygon with sign * v[axis] <= 0.5.
		static List<Vector3> Clip(List<Vector3> a_Polygon, int a_Axis, float a_Sign)
		{
			List<Vector3> l_Result = new List<Vector3>();
			for (int i = 0; i < a_Polygon.Count; i++)
			{
				Vector3 a = a_Polygon[i];
				Vector3 b = a_Polygon[(i + 1) % a_Polygon.Count];
				float da = a_Sign * a[a_Axis] - 0.5f;
				float db = a_Sign * b[a_Axis] - 0.5f;
				if (da <= 0f)
					l_Result.Add(a);
				if ((da < 0f && db > 0f) || (da > 0f && db < 0f))
					l_Result.Add(Vector3.Lerp(a, b, da / (da - db)));
			}
			return l_Result;
		}
	}
}
