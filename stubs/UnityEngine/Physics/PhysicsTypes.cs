// Stand-in for Unity's physics data types (UnityEngine): RaycastHit, ContactPoint, Collision, PhysicMaterial and the physics enums.
using System.Collections;

namespace UnityEngine
{
	public struct RaycastHit
	{
		Vector3 m_Point, m_Normal;
		float m_Distance;
		Collider m_Collider;

		internal RaycastHit(Vector3 point, Vector3 normal, float distance, Collider collider) { m_Point = point; m_Normal = normal; m_Distance = distance; m_Collider = collider; }

		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		public Transform transform
		{
			get
			{
				Rigidbody body = rigidbody;
				if (body != null) return body.transform;
				return m_Collider != null ? m_Collider.transform : null;
			}
		}
	}

	public struct ContactPoint
	{
		Vector3 m_Point, m_Normal;
		Collider m_ThisCollider, m_OtherCollider;

		internal ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider) { m_Point = point; m_Normal = normal; m_ThisCollider = thisCollider; m_OtherCollider = otherCollider; }

		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public Collider otherCollider { get { return m_OtherCollider; } }
	}

	// What one side of a contact learns about the other side.
	public class Collision : IEnumerable
	{
		internal Vector3 m_RelativeVelocity;
		internal Rigidbody m_Rigidbody;
		internal Collider m_Collider;
		internal ContactPoint[] m_Contacts = new ContactPoint[0];

		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
		public Rigidbody rigidbody { get { return m_Rigidbody; } }
		public Transform transform { get { return m_Rigidbody != null ? m_Rigidbody.transform : m_Collider != null ? m_Collider.transform : null; } }
		public GameObject gameObject { get { return m_Rigidbody != null ? m_Rigidbody.gameObject : m_Collider != null ? m_Collider.gameObject : null; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }
		public IEnumerator GetEnumerator() { return m_Contacts.GetEnumerator(); }
	}

	/// <summary>
	/// Holds no friction or bounciness values, unlike Unity's PhysicMaterial.
	/// </summary>
	public class PhysicMaterial : Object
	{
		public PhysicMaterial() { }
	}

	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
}
