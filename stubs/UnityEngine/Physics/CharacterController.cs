// Stand-in for Unity's CharacterController (UnityEngine): an upright capsule collider that Move() carries over the ground below it.
namespace UnityEngine
{
	public class CharacterController : Collider
	{
		const float Skin = 0.08f;
		public float radius = 0.5f, height = 2f;
		public Vector3 center = Vector3.zero;
		Vector3 m_Velocity;
		CollisionFlags m_Flags;

		public Vector3 velocity { get { return m_Velocity; } }

		internal override bool GetShape(out Shape s)
		{
			Vector3 ls = transform.lossyScale;
			float r = Mathf.Abs(radius) * MaxAbs(ls.x, ls.z);
			s = new Shape { center = transform.TransformPoint(center), rotation = Quaternion.identity, extents = new Vector3(0f, Mathf.Max(0f, Mathf.Abs(height * ls.y) * 0.5f - r), 0f), radius = r };
			return true;
		}

		// Moves by motion; going down (or level) it lands on the first solid collider under its bottom sphere.
		public CollisionFlags Move(Vector3 motion)
		{
			if (!InScene) return CollisionFlags.None;
			Vector3 start = transform.position, pos = start + new Vector3(motion.x, 0f, motion.z);
			m_Flags = CollisionFlags.None;
			pos.y += motion.y;
			if (motion.y <= 0f)
			{
				Shape s;
				GetShape(out s);
				Vector3 bottom = s.center - Vector3.up * s.extents.y + new Vector3(motion.x, Skin, motion.z);
				Transform self = transform;
				float best = float.PositiveInfinity;
				foreach (RaycastHit h in Physics.Cast(bottom, Vector3.down, s.radius, Skin - motion.y + 0.001f, Physics.AllLayers, c => c.isTrigger || c.transform.IsChildOf(self)))
					best = Mathf.Min(best, h.distance);
				if (!float.IsInfinity(best))
				{
					pos.y = start.y + Skin - best;
					m_Flags = CollisionFlags.Below;
				}
			}
			transform.position = pos;
			m_Velocity = Time.deltaTime > 0f ? (transform.position - start) / Time.deltaTime : Vector3.zero;
			return m_Flags;
		}
	}
}
