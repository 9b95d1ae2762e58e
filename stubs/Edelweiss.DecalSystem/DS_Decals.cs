// Stand-in for the Edelweiss Decal System's DS_Decals component (Edelweiss.DecalSystem): the object that shows the decals of
// a DecalsMesh. UpdateDecalsMeshes turns the DecalsMesh into Mesh data kept in DecalsMeshes (one mesh per 65000 vertices in the
// plug-in; here one mesh); nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Edelweiss.DecalSystem
{
	public class DS_Decals : MonoBehaviour
	{
		Transform m_CachedTransform;
		public List<Mesh> DecalsMeshes = new List<Mesh>();
		public int ProjectorCount;

		public Transform CachedTransform
		{
			get
			{
				if (m_CachedTransform == null)
					m_CachedTransform = transform;
				return m_CachedTransform;
			}
		}

		public void UpdateDecalsMeshes(DecalsMesh a_DecalsMesh)
		{
			DecalsMeshes.Clear();
			ProjectorCount = 0;
			if (a_DecalsMesh == null)
				return;
			ProjectorCount = a_DecalsMesh.Projectors.Count;
			Mesh l_Mesh = new Mesh();
			l_Mesh.name = name + " Decals Mesh";
			l_Mesh.vertices = new List<Vector3>(a_DecalsMesh.Vertices).ToArray();
			l_Mesh.normals = new List<Vector3>(a_DecalsMesh.Normals).ToArray();
			l_Mesh.triangles = new List<int>(a_DecalsMesh.Triangles).ToArray();
			DecalsMeshes.Add(l_Mesh);
		}
	}
}
