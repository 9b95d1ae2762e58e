// Stand-in for Unity's Mesh, MeshFilter and CombineInstance (UnityEngine): vertex data held as given, bounds from the vertices, CombineMeshes by concatenation.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0], _normals = new Vector3[0];
		Vector2[] _uv = new Vector2[0];
		int[] _triangles = new int[0];
		Bounds _bounds;

		public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; RecalculateBounds(); } }
		public Vector3[] normals { get { return (Vector3[])_normals.Clone(); } set { _normals = value != null ? (Vector3[])value.Clone() : new Vector3[0]; } }
		/// <summary>
		/// Triangle indices are stored here without any check; Unity instead rejects triangles that
		/// point past the vertex array and logs an error.
		/// </summary>
		public int[] triangles { get { return (int[])_triangles.Clone(); } set { _triangles = value != null ? (int[])value.Clone() : new int[0]; } }
		public Bounds bounds { get { return _bounds; } set { _bounds = value; } }

		public void RecalculateBounds()
		{
			if (_vertices.Length == 0) { _bounds = new Bounds(); return; }
			Bounds b = new Bounds(_vertices[0], Vector3.zero);
			foreach (Vector3 v in _vertices) b.Encapsulate(v);
			_bounds = b;
		}
		/// <summary>
		/// mergeSubMeshes is ignored in this stub, so every instance ends up in one triangle list;
		/// Unity with false keeps each instance as its own submesh.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			List<Vector3> verts = new List<Vector3>(), norms = new List<Vector3>();
			List<Vector2> uvs = new List<Vector2>();
			List<int> tris = new List<int>();
			foreach (CombineInstance ci in combine)
			{
				Mesh m = ci.mesh;
				if (m == null) continue;
				int offset = verts.Count;
				foreach (Vector3 v in m._vertices) verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
				for (int i = 0; i < m._vertices.Length; i++)
					norms.Add(i < m._normals.Length ? (useMatrices ? ci.transform.MultiplyVector(m._normals[i]).normalized : m._normals[i]) : Vector3.zero);
				for (int i = 0; i < m._vertices.Length; i++) uvs.Add(i < m._uv.Length ? m._uv[i] : Vector2.zero);
				foreach (int t in m._triangles) tris.Add(t + offset);
			}
			_vertices = verts.ToArray(); _normals = norms.ToArray(); _uv = uvs.ToArray(); _triangles = tris.ToArray();
			RecalculateBounds();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public sealed class MeshFilter : Component
	{
		Mesh _sharedMesh;

		public Mesh sharedMesh { get { return _sharedMesh; } set { _sharedMesh = value; } }
	}
}
