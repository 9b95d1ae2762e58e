// Stand-in for Unity 4's NavMeshAgent (UnityEngine): goes straight to its destination at its speed each frame and stops at the start of an
// activated OffMeshLink on its way, or at a ledge over a lower floor (a drop-down link), until CompleteOffMeshLink (or crosses by itself
// with autoTraverseOffMeshLink).
// The agent keeps its own position: with updatePosition it carries the transform along; a transform moved by someone else carries the
// agent (Unity 4); Move, Warp and CompleteOffMeshLink move both.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, stoppingDistance, radius = 0.5f, height = 2f;
		public bool autoBraking = true, autoTraverseOffMeshLink = true, updatePosition = true, updateRotation = true;
		public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		public int avoidancePriority = 50, walkableMask = -1;

		Vector3 m_Position, m_Seen, m_Destination, m_Velocity;
		bool m_Placed, m_HasPath, m_Stopped, m_OnLink;
		OffMeshLinkData m_Link;

		// The agent's position, following the transform when something else moved it.
		Vector3 Position
		{
			get
			{
				Vector3 p = transform.position;
				if (!m_Placed || p != m_Seen) m_Position = p;
				m_Placed = true;
				m_Seen = p;
				return m_Position;
			}
		}
		void Place(Vector3 p, bool moveTransform)
		{
			m_Position = p;
			if (moveTransform) transform.position = p;
			m_Placed = true;
			m_Seen = transform.position;
		}

		public bool hasPath { get { return m_HasPath; } }
		public bool pathPending { get { return false; } }
		public float remainingDistance { get { return m_HasPath ? Vector3.Distance(Position, m_Destination) : 0f; } }
		public Vector3 desiredVelocity
		{
			get
			{
				if (!m_HasPath || m_OnLink) return Vector3.zero;
				Vector3 d = m_Destination - Position, floor;
				if (NavMesh.FloorBelow(Position, out floor)) d.y = 0f;
				float dist = d.magnitude;
				return dist > Mathf.Max(stoppingDistance, 1E-04f) ? d / dist * speed : Vector3.zero;
			}
		}
		public NavMeshPath path
		{
			get
			{
				NavMeshPath p = new NavMeshPath();
				if (m_HasPath) p.Set(Position, m_Destination);
				return p;
			}
			set { SetPath(value); }
		}
		public bool isOnOffMeshLink { get { return m_OnLink; } }
		public OffMeshLinkData currentOffMeshLinkData { get { return m_OnLink ? m_Link : new OffMeshLinkData(); } }

		public bool SetDestination(Vector3 target)
		{
			m_Destination = target;
			m_HasPath = true;
			return true;
		}
		public bool SetPath(NavMeshPath path)
		{
			Vector3[] c = path != null ? path.corners : null;
			if (c == null || c.Length == 0) { ResetPath(); return false; }
			return SetDestination(c[c.Length - 1]);
		}
		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) { return NavMesh.CalculatePath(Position, targetPosition, walkableMask, path); }
		public void ResetPath() { m_HasPath = false; m_Velocity = Vector3.zero; }
		public void Stop(bool stopUpdates) { m_Stopped = true; m_Velocity = Vector3.zero; }
		public void Resume() { m_Stopped = false; }
		public void Move(Vector3 offset)
		{
			Vector3 p = updatePosition ? Position : transform.position;
			Place(m_OnLink ? p : Walk(p, p + offset), true);
		}
		// A step on the floor: it follows the floor's height, and stops at a ledge over a lower floor as on a drop-down link.
		Vector3 Walk(Vector3 p, Vector3 next)
		{
			Vector3 here, there;
			if (!NavMesh.FloorBelow(p, out here) || !NavMesh.FloorBelow(next, out there)) return next;
			if (there.y >= here.y - 0.5f) return there;
			m_Link = new OffMeshLinkData(null, p, there, OffMeshLinkType.LinkTypeDropDown);
			m_OnLink = true;
			return p;
		}
		public void CompleteOffMeshLink()
		{
			if (!m_OnLink) return;
			m_OnLink = false;
			Place(m_Link.endPos, updatePosition);
		}
		public bool Raycast(Vector3 targetPosition, out NavMeshHit hit) { return NavMesh.Raycast(Position, targetPosition, out hit, walkableMask); }

		internal override void EngineEnabledChanged(bool enabled)
		{
			m_Placed = false;
			if (!enabled) { m_HasPath = false; m_OnLink = false; m_Velocity = Vector3.zero; }
		}

		internal override void EngineUpdate()
		{
			Vector3 before = Position, p = before;
			float dt = Time.deltaTime, step = speed * dt;
			if (m_OnLink)
			{
				if (autoTraverseOffMeshLink && !m_Stopped)
				{
					p = Vector3.MoveTowards(p, m_Link.endPos, step);
					if (p == m_Link.endPos) { m_OnLink = false; p = m_Link.endPos; }
				}
			}
			else if (m_HasPath && !m_Stopped)
			{
				Vector3 to = m_Destination - p, floor;
				if (NavMesh.FloorBelow(p, out floor)) to.y = 0f;
				float dist = to.magnitude;
				step = Mathf.Min(step, Mathf.Max(0f, dist - stoppingDistance));
				if (step > 0f)
				{
					Vector3 next = p + to / dist * step;
					if (LinkOnTheWay(p, next, out m_Link)) { m_OnLink = true; next = m_Link.startPos; }
					else next = Walk(p, next);
					p = next;
				}
			}
			m_Position = p;
			m_Velocity = dt > 0f ? (p - before) / dt : Vector3.zero;
			if (updatePosition) Place(p, true);
			Vector3 flat = new Vector3(m_Velocity.x, 0f, m_Velocity.z);
			if (updateRotation && flat.sqrMagnitude > 1E-08f) transform.rotation = Quaternion.LookRotation(flat);
		}

		// An activated link whose start lies within radius + 0.5 m of this step and whose end is nearer the destination than its start.
		bool LinkOnTheWay(Vector3 from, Vector3 to, out OffMeshLinkData data)
		{
			data = new OffMeshLinkData();
			float reach = radius + 0.5f, best = float.PositiveInfinity;
			foreach (Object o in Object.FindObjectsOfType(typeof(OffMeshLink)))
			{
				OffMeshLink link = (OffMeshLink)o;
				if (!link.activated || link.startTransform == null || link.endTransform == null) continue;
				Vector3 a = link.startTransform.position, b = link.endTransform.position;
				for (int dir = 0; dir < (link.biDirectional ? 2 : 1); dir++)
				{
					Vector3 s = dir == 0 ? a : b, e = dir == 0 ? b : a;
					if ((e - m_Destination).sqrMagnitude >= (s - m_Destination).sqrMagnitude) continue;
					Vector3 seg = to - from;
					float u = seg.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot(s - from, seg) / seg.sqrMagnitude) : 0f;
					if ((from + seg * u - s).magnitude > reach || u >= best) continue;
					best = u;
					data = new OffMeshLinkData(link, s, e, OffMeshLinkType.LinkTypeManual);
				}
			}
			return !float.IsInfinity(best);
		}
	}
}
