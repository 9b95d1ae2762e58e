// Stand-in for Unity's navigation data (UnityEngine): the walkable surface is the top of the solid, non-moving colliders (a baked navmesh
// covers the floors, with a drop-down link over a ledge); a sample is the floor point under the point, a path the straight way over the
// floors (down a ledge, not up a rise higher than a step) or one through an activated link, a ray ends where it leaves the floor;
// NavMeshPath, NavMeshHit, OffMeshLink and its data, NavMeshObstacle, OcclusionPortal and the navigation enums.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class NavMesh
	{
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int allowedMask)
		{
			hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, mask = allowedMask };
			float best = Mathf.Infinity;
			foreach (RaycastHit h in Floors(sourcePosition + Vector3.up * maxDistance, maxDistance * 2f))
			{
				float d = Vector3.Distance(h.point, sourcePosition);
				if (d < best) { best = d; hit.position = h.point; hit.normal = h.normal; hit.distance = d; hit.hit = true; }
			}
			return hit.hit;
		}
		static IEnumerable<RaycastHit> Floors(Vector3 from, float distance)
		{
			foreach (RaycastHit h in Physics.RaycastAll(from, Vector3.down, distance))
			{
				Collider c = h.collider;
				if (!(c.isTrigger || c is CharacterController || c.attachedRigidbody && !c.attachedRigidbody.isKinematic || c.GetComponentInParent(typeof(NavMeshAgent)))) yield return h;
			}
		}
		// The floor point under p, up to a step's height above it, as a baked navmesh gives a drop-down link at a ledge.
		internal static bool FloorBelow(Vector3 p, out Vector3 floor)
		{
			floor = p;
			bool found = false;
			foreach (RaycastHit h in Floors(p + Vector3.up * 0.5f, 100f))
				if (!found || h.point.y > floor.y) { floor = h.point; found = true; }
			return found;
		}
		const float Step = 0.5f, Height = 2f;
		// Walks the line from a to b over the floors and stops where it leaves them: where there is no floor, where the floor ahead is more
		// than a step higher (a rise within an agent's height) or, unless drops are allowed (drop-down links), more than a step lower.
		static bool Walk(Vector3 a, Vector3 b, bool drops, out Vector3 last)
		{
			if (!FloorBelow(a, out last)) return false;
			int steps = Mathf.Max(1, (int)System.Math.Ceiling(Vector3.Distance(a, b) / 0.25f));
			for (int i = 1; i <= steps; i++)
			{
				Vector3 p = Vector3.Lerp(a, b, (float)i / steps), floor = p;
				bool found = false;
				foreach (RaycastHit h in Floors(new Vector3(p.x, last.y + Height, p.z), 100f))
					if (!found || h.point.y > floor.y) { floor = h.point; found = true; }
				if (!found || floor.y > last.y + Step || !drops && floor.y < last.y - Step) return false;
				last = floor;
			}
			return true;
		}
		// The straight way over the floors, or one through an activated link whose start it reaches and whose end reaches the target.
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int passableMask, NavMeshPath path)
		{
			NavMeshHit from, to;
			Vector3 end;
			path.ClearCorners();
			if (!SamplePosition(sourcePosition, out from, 2f, passableMask) || !SamplePosition(targetPosition, out to, 2f, passableMask)) return false;
			if (Walk(from.position, to.position, true, out end)) { path.Set(from.position, to.position); return true; }
			foreach (Object o in Object.FindObjectsOfType(typeof(OffMeshLink)))
			{
				OffMeshLink link = (OffMeshLink)o;
				if (!link.activated || link.startTransform == null || link.endTransform == null) continue;
				for (int dir = 0; dir < (link.biDirectional ? 2 : 1); dir++)
				{
					Vector3 s = (dir == 0 ? link.startTransform : link.endTransform).position, e = (dir == 0 ? link.endTransform : link.startTransform).position;
					if (Walk(from.position, s, true, out end) && Walk(e, to.position, true, out end)) { path.Set(from.position, s, e, to.position); return true; }
				}
			}
			return false;
		}
		// A hit where the line leaves the floor, at the last floor point.
		public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int passableMask)
		{
			Vector3 last;
			hit = new NavMeshHit { position = targetPosition, distance = Vector3.Distance(sourcePosition, targetPosition), mask = passableMask };
			if (Walk(sourcePosition, targetPosition, false, out last)) return false;
			hit = new NavMeshHit { position = last, normal = Vector3.up, distance = Vector3.Distance(sourcePosition, last), mask = passableMask, hit = true };
			return true;
		}
	}

	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }
	public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }
	public enum OffMeshLinkType { LinkTypeManual, LinkTypeDropDown, LinkTypeJumpAcross }

	public sealed class NavMeshPath
	{
		Vector3[] m_Corners = new Vector3[0];
		NavMeshPathStatus m_Status = NavMeshPathStatus.PathInvalid;

		public Vector3[] corners { get { return (Vector3[])m_Corners.Clone(); } }
		public NavMeshPathStatus status { get { return m_Status; } }
		public void ClearCorners() { m_Corners = new Vector3[0]; m_Status = NavMeshPathStatus.PathInvalid; }
		internal void Set(params Vector3[] corners) { m_Corners = corners; m_Status = NavMeshPathStatus.PathComplete; }
	}

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public int mask { get; set; }
		public bool hit { get; set; }
	}

	public struct OffMeshLinkData
	{
		OffMeshLinkType m_LinkType;
		Vector3 m_StartPos, m_EndPos;
		OffMeshLink m_Link;

		internal OffMeshLinkData(OffMeshLink link, Vector3 startPos, Vector3 endPos, OffMeshLinkType type)
		{
			m_LinkType = type;
			m_StartPos = startPos; m_EndPos = endPos; m_Link = link;
		}

		public OffMeshLinkType linkType { get { return m_LinkType; } }
		public Vector3 startPos { get { return m_StartPos; } }
		public Vector3 endPos { get { return m_EndPos; } }
		public OffMeshLink offMeshLink { get { return m_Link; } }
	}

	public sealed class OffMeshLink : Component
	{
		public bool activated = true, biDirectional = true;
		public Transform startTransform, endTransform;
	}

	public sealed class NavMeshObstacle : Behaviour { }

	public sealed class OcclusionPortal : Component
	{
		public bool open = true;
	}
}
