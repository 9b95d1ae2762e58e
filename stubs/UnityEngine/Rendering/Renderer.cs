// Stand-in for Unity's Renderer, MeshRenderer and SkinnedMeshRenderer (UnityEngine): data holders; material instances on demand, bounds from the transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool _enabled = true;
		bool _castShadows = true, _receiveShadows = true, _useLightProbes;
		Transform _lightProbeAnchor;
		Material[] _materials = new Material[0];
		[NonSerialized] HashSet<Material> _instances;

		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		public bool castShadows { get { return _castShadows; } set { _castShadows = value; } }
		public bool receiveShadows { get { return _receiveShadows; } set { _receiveShadows = value; } }
		public bool useLightProbes { get { return _useLightProbes; } set { _useLightProbes = value; } }
		public Transform lightProbeAnchor { get { return _lightProbeAnchor; } set { _lightProbeAnchor = value; } }

		public Material sharedMaterial
		{
			get { return _materials.Length > 0 ? _materials[0] : null; }
			set { if (_materials.Length == 0) _materials = new Material[1]; _materials[0] = value; }
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])_materials.Clone(); }
			set { _materials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}
		public Material material
		{
			get { return _materials.Length > 0 ? Instance(0) : null; }
			set { sharedMaterial = value; Own(value); }
		}
		/// <summary>
		/// This property is read-only here, unlike Unity, where materials can also be assigned.
		/// </summary>
		public Material[] materials
		{
			get { for (int i = 0; i < _materials.Length; i++) Instance(i); return (Material[])_materials.Clone(); }
		}

		void Own(Material m) { if (m != null) (_instances ?? (_instances = new HashSet<Material>())).Add(m); }
		Material Instance(int i)
		{
			Material m = _materials[i];
			if (m == null || _instances != null && _instances.Contains(m)) return m;
			Material copy = new Material(m) { name = m.name + " (Instance)" };
			_materials[i] = copy;
			Own(copy);
			return copy;
		}

		internal virtual Mesh BoundsMesh { get { MeshFilter f = GetComponent<MeshFilter>(); return f != null ? f.sharedMesh : null; } }
		public Bounds bounds
		{
			get
			{
				Mesh mesh = BoundsMesh;
				Bounds local = mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.one);
				Matrix4x4 m = transform.localToWorldMatrix;
				Vector3 c = local.center, e = local.extents;
				Bounds b = new Bounds(m.MultiplyPoint3x4(c - e), Vector3.zero);
				for (int i = 1; i < 8; i++)
					b.Encapsulate(m.MultiplyPoint3x4(c + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
				return b;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		Mesh _sharedMesh;
		Transform[] _bones = new Transform[0];
		Transform _rootBone;
		bool _updateWhenOffscreen;

		public Mesh sharedMesh { get { return _sharedMesh; } set { _sharedMesh = value; } }
		public Transform[] bones { get { return (Transform[])_bones.Clone(); } set { _bones = value != null ? (Transform[])value.Clone() : new Transform[0]; } }
		public Transform rootBone { get { return _rootBone; } set { _rootBone = value; } }
		public bool updateWhenOffscreen { get { return _updateWhenOffscreen; } set { _updateWhenOffscreen = value; } }
		/// <summary>
		/// Bounds come from the mesh's stored bounds under this transform, unlike Unity, which
		/// bounds the skinned pose.
		/// </summary>
		internal override Mesh BoundsMesh { get { return _sharedMesh; } }
	}
}
