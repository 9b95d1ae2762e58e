// Stand-in for Unity's colliders (UnityEngine): Collider, BoxCollider, SphereCollider, CapsuleCollider, MeshCollider as world-space shapes
// (transform position, rotation and lossy scale) for the queries and contacts in Physics.
namespace UnityEngine
{
	// A world-space shape: an oriented box (half-extents may be zero) grown by a radius. A sphere is a point grown, a capsule a segment grown.
	internal struct Shape
	{
		public Vector3 center, extents;
		public Quaternion rotation;
		public float radius;
	}

	public class Collider : Component
	{
		bool m_Enabled = true, m_IsTrigger;
		PhysicMaterial m_Material;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		public PhysicMaterial sharedMaterial { get { return m_Material; } set { m_Material = value; } }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}

		public Bounds bounds
		{
			get
			{
				Shape s;
				return GetShape(out s) ? Physics.BoundsOf(s) : new Bounds(transform.position, Vector3.zero);
			}
		}
		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

		internal bool InScene { get { return enabled && !destroyed && !gameObject.isAsset && gameObject.activeInHierarchy; } }
		internal virtual bool GetShape(out Shape s) { s = new Shape(); return false; }

		// Casts a ray (radius 0) or a sphere along a normalized direction; false when it starts inside or misses within distance.
		internal bool Cast(Vector3 origin, Vector3 direction, float radius, float distance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Shape s;
			float t; Vector3 n;
			if (!GetShape(out s) || !Physics.CastShape(s, origin, direction, radius, out t, out n) || t > distance) return false;
			hit = new RaycastHit(origin + direction * t - n * radius, n, t, this);
			return true;
		}

		internal static float MaxAbs(float a, float b) { return Mathf.Max(Mathf.Abs(a), Mathf.Abs(b)); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero, size = Vector3.one;
		internal override bool GetShape(out Shape s)
		{
			Vector3 ls = transform.lossyScale;
			s = new Shape { center = transform.TransformPoint(center), rotation = transform.rotation, extents = new Vector3(Mathf.Abs(size.x * ls.x), Mathf.Abs(size.y * ls.y), Mathf.Abs(size.z * ls.z)) * 0.5f };
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		internal override bool GetShape(out Shape s)
		{
			Vector3 ls = transform.lossyScale;
			s = new Shape { center = transform.TransformPoint(center), rotation = transform.rotation, radius = Mathf.Abs(radius) * MaxAbs(MaxAbs(ls.x, ls.y), ls.z) };
			return true;
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		internal override bool GetShape(out Shape s)
		{
			Vector3 ls = transform.lossyScale;
			int a = Mathf.Clamp(direction, 0, 2);
			float r = Mathf.Abs(radius) * MaxAbs(ls[(a + 1) % 3], ls[(a + 2) % 3]);
			Vector3 e = Vector3.zero;
			e[a] = Mathf.Max(0f, Mathf.Abs(height * ls[a]) * 0.5f - r);
			s = new Shape { center = transform.TransformPoint(center), rotation = transform.rotation, extents = e, radius = r };
			return true;
		}
	}

	// Tested by its mesh's bounds, else by its renderer's bounds.
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		internal override bool GetShape(out Shape s)
		{
			s = new Shape { rotation = Quaternion.identity };
			if (sharedMesh != null)
			{
				Bounds b = sharedMesh.bounds;
				Vector3 ls = transform.lossyScale;
				s.center = transform.TransformPoint(b.center);
				s.rotation = transform.rotation;
				s.extents = new Vector3(Mathf.Abs(b.extents.x * ls.x), Mathf.Abs(b.extents.y * ls.y), Mathf.Abs(b.extents.z * ls.z));
				return true;
			}
			Renderer r = renderer;
			if (r == null) return false;
			s.center = r.bounds.center; s.extents = r.bounds.extents;
			return true;
		}
	}
}
