// Stand-in for Unity's Rigidbody (UnityEngine): velocity, forces and gravity integrated each fixed step into the transform; a falling body stops on a solid collider below it (no bounce, no rolling); no other collision response.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		Vector3 m_Velocity, m_AngularVelocity;
		bool m_Sleeping, m_IsKinematic;
		RigidbodyConstraints m_Constraints;
		const float AngularDrag = 0.05f, MaxAngularVelocity = 7f;
		public float mass = 1f, drag;
		public bool useGravity = true, detectCollisions = true;
		/// <summary>
		/// Defaults to the local origin here; Unity computes the center of mass from the attached
		/// colliders unless a script sets it.
		/// </summary>
		public Vector3 centerOfMass = Vector3.zero;

		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; m_Sleeping = false; } }
		public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; m_Sleeping = false; } }
		// A body given back to physics is simulated again, though it slept before.
		public bool isKinematic { get { return m_IsKinematic; } set { if (m_IsKinematic && !value) m_Sleeping = false; m_IsKinematic = value; } }
		public RigidbodyConstraints constraints { get { return m_Constraints; } set { m_Constraints = value; } }
		public bool freezeRotation
		{
			get { return (m_Constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set { m_Constraints = value ? m_Constraints | RigidbodyConstraints.FreezeRotation : m_Constraints & ~RigidbodyConstraints.FreezeRotation; }
		}
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			m_Velocity += Change(force, mode);
			m_Sleeping = false;
		}
		/// <summary>
		/// Torque changes angular velocity through mass alone, as a force would; Unity divides it
		/// by the body's inertia tensor instead.
		/// </summary>
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			m_AngularVelocity += Change(torque, mode);
			m_Sleeping = false;
		}
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
		}
		// Full force at the center, falling to nothing at the radius (a radius of 0 reaches everywhere).
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 center = worldCenterOfMass, from = explosionPosition - Vector3.up * upwardsModifier, d = center - from;
			float distance = (center - explosionPosition).magnitude;
			if (explosionRadius > 0f && distance > explosionRadius) return;
			float scale = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
			AddForce((d.sqrMagnitude > 1E-10f ? d.normalized : Vector3.up) * explosionForce * scale, mode);
		}
		Vector3 Change(Vector3 f, ForceMode mode)
		{
			float m = mass > 0f ? mass : 1f;
			switch (mode)
			{
				case ForceMode.Force: return f / m * Time.fixedDeltaTime;
				case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
				case ForceMode.Impulse: return f / m;
				default: return f;
			}
		}

		Vector3 GetPointVelocity(Vector3 worldPoint) { return m_Velocity + Vector3.Cross(m_AngularVelocity, worldPoint - worldCenterOfMass); }
		public Vector3 GetRelativePointVelocity(Vector3 relativePoint) { return GetPointVelocity(transform.TransformPoint(relativePoint)); }

		/// <summary>
		/// Sets the rotation at once; Unity applies MoveRotation during the next physics step.
		/// </summary>
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
		public void Sleep() { m_Sleeping = true; m_Velocity = Vector3.zero; m_AngularVelocity = Vector3.zero; }
		public void WakeUp() { m_Sleeping = false; }

		public bool SweepTest(Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity) { return Physics.Sweep(this, direction, distance, out hitInfo); }

		internal override void EngineFixedUpdate()
		{
			if (isKinematic || m_Sleeping) return;
			float dt = Time.fixedDeltaTime;
			if (useGravity) m_Velocity += Physics.gravity * dt;
			m_Velocity *= Mathf.Clamp01(1f - drag * dt);
			m_AngularVelocity = Vector3.ClampMagnitude(m_AngularVelocity * Mathf.Clamp01(1f - AngularDrag * dt), MaxAngularVelocity);
			for (int i = 0; i < 3; i++)
			{
				if (((int)m_Constraints & (2 << i)) != 0) m_Velocity[i] = 0f;
				if (((int)m_Constraints & (16 << i)) != 0) m_AngularVelocity[i] = 0f;
			}
			Quaternion rot = transform.rotation;
			float w = m_AngularVelocity.magnitude;
			if (w > 0f) rot = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, m_AngularVelocity / w) * rot;
			// A falling body stops on the ground below it: it lands just into it (so the contact is sent), then rests.
			Vector3 step = m_Velocity * dt;
			float gap;
			if (step.y < 0f && Physics.Ground(this, -step.y, out gap))
			{
				if (gap <= Physics.Rest) { Sleep(); return; }
				step *= (gap + Physics.Rest * 0.5f) / -step.y;
			}
			Physics.QueueMove(this, transform.position + step, rot);
		}
	}
}
