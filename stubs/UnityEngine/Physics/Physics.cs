// Stand-in for Unity's Physics (UnityEngine): settings, ray/line/sphere casts and overlaps against the scene's enabled colliders in world space
// with layer masks, the ground under a falling body, and the pass after each fixed step that moves bodies and sends trigger and collision
// messages. No solver: bodies pass through one another.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
		/// <summary>
		/// These three settings are plain stored values that nothing in this stub's queries or step
		/// reads, whereas in Unity they tune bounce and the contact solver.
		/// </summary>
		public static float bounceThreshold { get; set; } = 2f;
		public static int solverIterationCount { get; set; } = 6;
		public static float minPenetrationForPenalty { get; set; } = 0.01f;

		// ---------------------------------------------------------------- queries (triggers are hit, as in Unity 4)
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Nearest(Cast(origin, direction, 0f, distance, layerMask, null), out hitInfo);
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layermask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, 0f, distance, layermask, null).ToArray();
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Linecast(start, end, out hit, layerMask);
		}
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			Vector3 d = end - start;
			return Raycast(start, d, out hitInfo, d.magnitude, layerMask);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Nearest(Cast(origin, direction, radius, distance, layerMask, null), out hitInfo);
		}
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, radius, distance, layerMask, null).ToArray();
		}

		// As in Unity 4, this tests the colliders' bounding boxes.
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Colliders())
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.bounds.SqrDistance(position) <= radius * radius) found.Add(c);
			return found.ToArray();
		}

		static bool Nearest(List<RaycastHit> hits, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			if (hits.Count == 0) return false;
			hitInfo = hits[0];
			foreach (RaycastHit h in hits) if (h.distance < hitInfo.distance) hitInfo = h;
			return true;
		}

		// Every enabled collider in the mask that the ray or swept sphere enters within distance (not those it starts in).
		internal static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float distance, int layerMask, System.Func<Collider, bool> skip)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			float len = direction.magnitude;
			if (len < 1E-07f || distance < 0f) return hits;
			direction /= len;
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || (skip != null && skip(c))) continue;
				RaycastHit h;
				if (c.Cast(origin, direction, radius, distance, out h)) hits.Add(h);
			}
			return hits;
		}

		internal static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.SceneObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Collider && !c.destroyed && ((Collider)c).enabled) list.Add((Collider)c);
			return list;
		}

		// A body's sweep: its colliders' bounding box moved along direction against the other solid colliders' boxes (not those it starts in).
		internal static bool Sweep(Rigidbody body, Vector3 direction, float distance, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float len = direction.magnitude;
			if (len < 1E-07f) return false;
			direction /= len;
			List<Collider> own = new List<Collider>(), others = new List<Collider>();
			foreach (Collider c in Colliders()) (c.attachedRigidbody == body ? own : others).Add(c);
			if (own.Count == 0) return false;
			Bounds mine = own[0].bounds;
			foreach (Collider c in own) mine.Encapsulate(c.bounds);
			bool any = false;
			foreach (Collider c in others)
			{
				if (c.isTrigger) continue;
				Bounds b = c.bounds;
				Shape s = new Shape { center = b.center, extents = b.extents + mine.extents, rotation = Quaternion.identity };
				float t; Vector3 n;
				if (!CastShape(s, mine.center, direction, 0f, out t, out n) || t > distance || (any && t >= hitInfo.distance)) continue;
				Vector3 at = mine.center + direction * t;
				hitInfo = new RaycastHit(b.ClosestPoint(at), n, t, c);
				any = true;
			}
			return any;
		}

		// The ground of a falling body: the highest top of a static solid collider under its box, at most drop below its bottom
		// (or just under it, where it landed); gap is its bottom's height over that top.
		internal const float Rest = 0.001f;
		internal static bool Ground(Rigidbody body, float drop, out float gap)
		{
			gap = float.PositiveInfinity;
			List<Collider> own = new List<Collider>(), others = new List<Collider>();
			foreach (Collider c in Colliders()) (c.attachedRigidbody == body ? own : others).Add(c);
			if (own.Count == 0) return false;
			Bounds mine = own[0].bounds;
			foreach (Collider c in own) mine.Encapsulate(c.bounds);
			foreach (Collider c in others)
			{
				if (c.isTrigger || c.attachedRigidbody != null) continue;
				Bounds b = c.bounds;
				float g = mine.min.y - b.max.y;
				if (g >= -2f * Rest && g <= drop && b.min.x < mine.max.x && b.max.x > mine.min.x && b.min.z < mine.max.z && b.max.z > mine.min.z) gap = Mathf.Min(gap, g);
			}
			return gap < float.PositiveInfinity;
		}

		// ---------------------------------------------------------------- geometry
		internal static Bounds BoundsOf(Shape s)
		{
			Vector3 x = s.rotation * new Vector3(s.extents.x, 0f, 0f), y = s.rotation * new Vector3(0f, s.extents.y, 0f), z = s.rotation * new Vector3(0f, 0f, s.extents.z);
			Vector3 h = Abs(x) + Abs(y) + Abs(z) + Vector3.one * s.radius;
			return new Bounds(s.center, h * 2f);
		}
		static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }

		// Ray (normalized direction) against the shape grown by extra radius: the union of three grown boxes and twelve edge capsules.
		internal static bool CastShape(Shape s, Vector3 origin, Vector3 direction, float extra, out float t, out Vector3 normal)
		{
			t = 0f; normal = Vector3.zero;
			Quaternion inv = Quaternion.Inverse(s.rotation);
			Vector3 o = inv * (origin - s.center), d = inv * direction, e = s.extents;
			float r = s.radius + extra;
			Vector3 q = new Vector3(Mathf.Clamp(o.x, -e.x, e.x), Mathf.Clamp(o.y, -e.y, e.y), Mathf.Clamp(o.z, -e.z, e.z));
			if ((o - q).sqrMagnitude <= r * r) return false;
			float best = float.PositiveInfinity, tt;
			Vector3 n, bestN = Vector3.zero;
			if (r <= 0f)
			{
				if (RayBox(o, d, e, out tt, out n)) { best = tt; bestN = n; }
			}
			else
			{
				for (int i = 0; i < 3; i++)
				{
					Vector3 g = e; g[i] += r;
					if (RayBox(o, d, g, out tt, out n) && tt < best) { best = tt; bestN = n; }
					int j = (i + 1) % 3, k = (i + 2) % 3;
					for (int sj = -1; sj <= 1; sj += 2)
						for (int sk = -1; sk <= 1; sk += 2)
						{
							Vector3 a = Vector3.zero; a[j] = sj * e[j]; a[k] = sk * e[k];
							Vector3 b = a; a[i] = -e[i]; b[i] = e[i];
							if (RayCapsule(o, d, a, b, r, out tt, out n) && tt < best) { best = tt; bestN = n; }
						}
				}
			}
			if (float.IsInfinity(best)) return false;
			t = best;
			normal = s.rotation * bestN;
			return true;
		}

		static bool RayBox(Vector3 o, Vector3 d, Vector3 e, out float t, out Vector3 n)
		{
			t = 0f; n = Vector3.zero;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity, sign = 0f;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1E-09f)
				{
					if (o[i] < -e[i] || o[i] > e[i]) return false;
					continue;
				}
				float t1 = (-e[i] - o[i]) / d[i], t2 = (e[i] - o[i]) / d[i], s = -1f;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; s = 1f; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (axis < 0 || tmin < 0f) return false;
			t = tmin; n[axis] = sign;
			return true;
		}

		static bool RayCapsule(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r, out float t, out Vector3 n)
		{
			float best = Mathf.Min(RaySphere(o, d, a, r), RaySphere(o, d, b, r));
			Vector3 ba = b - a, oa = o - a;
			float baba = Vector3.Dot(ba, ba);
			if (baba > 1E-12f)
			{
				float bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa), rdoa = Vector3.Dot(d, oa), oaoa = Vector3.Dot(oa, oa);
				float A = baba - bard * bard, B = baba * rdoa - baoa * bard, C = baba * oaoa - baoa * baoa - r * r * baba, h = B * B - A * C;
				if (A > 1E-09f * baba && h >= 0f)
				{
					float tt = (-B - Mathf.Sqrt(h)) / A, y = baoa + tt * bard;
					if (tt >= 0f && y > 0f && y < baba && tt < best) best = tt;
				}
			}
			t = best; n = Vector3.zero;
			if (float.IsInfinity(best)) return false;
			Vector3 p = o + d * t;
			float u = baba > 1E-12f ? Mathf.Clamp01(Vector3.Dot(p - a, ba) / baba) : 0f;
			n = (p - (a + ba * u)).normalized;
			return true;
		}

		static float RaySphere(Vector3 o, Vector3 d, Vector3 c, float r)
		{
			Vector3 oc = o - c;
			float b = Vector3.Dot(oc, d), h = b * b - (Vector3.Dot(oc, oc) - r * r);
			if (h < 0f) return float.PositiveInfinity;
			float t = -b - Mathf.Sqrt(h);
			return t >= 0f ? t : float.PositiveInfinity;
		}

		// ---------------------------------------------------------------- the step: bodies move, then contacts
		static readonly List<KeyValuePair<Rigidbody, Pose>> moves = new List<KeyValuePair<Rigidbody, Pose>>();
		internal struct Pose { public Vector3 position; public Quaternion rotation; public int depth; }
		internal static void QueueMove(Rigidbody body, Vector3 position, Quaternion rotation)
		{
			int depth = 0;
			for (Transform t = body.transform.parent; t != null; t = t.parent) depth++;
			moves.Add(new KeyValuePair<Rigidbody, Pose>(body, new Pose { position = position, rotation = rotation, depth = depth }));
		}

		sealed class Pair { public Collider a, b; public bool trigger; }
		static readonly Dictionary<long, Pair> pairs = new Dictionary<long, Pair>();

		internal static void Simulate()
		{
			// Targets were taken before anything moved; parents are placed before their children so nested bodies do not move twice.
			moves.Sort((x, y) => x.Value.depth.CompareTo(y.Value.depth));
			foreach (KeyValuePair<Rigidbody, Pose> m in moves)
				if (!m.Key.destroyed) { m.Key.transform.position = m.Value.position; m.Key.transform.rotation = m.Value.rotation; }
			moves.Clear();

			List<Collider> all = Colliders();
			int n = all.Count;
			Bounds[] box = new Bounds[n];
			Rigidbody[] body = new Rigidbody[n];
			int[] kind = new int[n];	// 0 static, 1 kinematic (or a character controller), 2 dynamic
			for (int i = 0; i < n; i++)
			{
				box[i] = all[i].bounds;
				body[i] = all[i].attachedRigidbody;
				kind[i] = body[i] != null ? (body[i].isKinematic ? 1 : 2) : all[i] is CharacterController ? 1 : 0;
			}
			Dictionary<long, Pair> now = new Dictionary<long, Pair>();
			for (int i = 0; i < n; i++)
			{
				if (kind[i] == 0) continue;
				for (int j = 0; j < n; j++)
				{
					if (j == i || (kind[j] != 0 && j < i)) continue;
					Collider a = all[i], b = all[j];
					if (ReferenceEquals(a.gameObject, b.gameObject) || (body[i] != null && ReferenceEquals(body[i], body[j]))) continue;
					if ((body[i] != null && !body[i].detectCollisions) || (body[j] != null && !body[j].detectCollisions)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && (Mathf.Max(kind[i], kind[j]) < 2 || Jointed(body[i], body[j]))) continue;
					// Contact is decided by overlapping world bounding boxes, so rotated or round
					// colliders touch sooner here than in Unity, which tests their actual shapes.
					if (!box[i].Intersects(box[j])) continue;
					long key = Key(a, b);
					if (!now.ContainsKey(key)) now[key] = new Pair { a = a, b = b, trigger = trigger };
				}
			}
			List<Pair> entered = new List<Pair>(), stayed = new List<Pair>(), exited = new List<Pair>();
			foreach (KeyValuePair<long, Pair> p in now)
			{
				Pair old;
				if (pairs.TryGetValue(p.Key, out old) && old.trigger == p.Value.trigger) stayed.Add(p.Value); else entered.Add(p.Value);
			}
			// As in Unity 4, a collider that was disabled, deactivated or destroyed leaves without an exit message.
			foreach (KeyValuePair<long, Pair> p in pairs)
				if (!now.ContainsKey(p.Key) && p.Value.a.InScene && p.Value.b.InScene) exited.Add(p.Value);
			pairs.Clear();
			foreach (KeyValuePair<long, Pair> p in now) pairs[p.Key] = p.Value;

			foreach (Pair p in entered) Notify(p, "Enter");
			foreach (Pair p in stayed) Notify(p, "Stay");
			foreach (Pair p in exited) Notify(p, "Exit");
		}

		static long Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			if (x > y) { int z = x; x = y; y = z; }
			return ((long)x << 32) | (uint)y;
		}

		static bool Jointed(Rigidbody a, Rigidbody b)
		{
			if (a == null || b == null) return false;
			foreach (Joint j in a.GetComponents<Joint>()) if (j.connectedBody == b) return true;
			foreach (Joint j in b.GetComponents<Joint>()) if (j.connectedBody == a) return true;
			return false;
		}

		static void Notify(Pair p, string phase)
		{
			if (p.trigger)
			{
				Send(p.a, "OnTrigger" + phase, p.b);
				Send(p.b, "OnTrigger" + phase, p.a);
				return;
			}
			// One contact at the closest point of the larger box to the smaller box's center; its normal points into the receiving side.
			Bounds ba = p.a.bounds, bb = p.b.bounds;
			bool aSmall = ba.size.sqrMagnitude <= bb.size.sqrMagnitude;
			Bounds small = aSmall ? ba : bb, big = aSmall ? bb : ba;
			Vector3 point = big.ClosestPoint(small.center), normal = small.center - point;
			if (normal.sqrMagnitude < 1E-10f) normal = ExitDirection(big, small.center);
			normal.Normalize();
			Vector3 va = VelocityOf(p.a), vb = VelocityOf(p.b);
			Send(p.a, "OnCollision" + phase, Describe(p.a, p.b, point, aSmall ? normal : -normal, vb - va));
			Send(p.b, "OnCollision" + phase, Describe(p.b, p.a, point, aSmall ? -normal : normal, va - vb));
		}

		static Vector3 ExitDirection(Bounds b, Vector3 p)
		{
			Vector3 lo = p - b.min, hi = b.max - p, best = Vector3.up;
			float d = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (lo[i] < d) { d = lo[i]; best = Vector3.zero; best[i] = -1f; }
				if (hi[i] < d) { d = hi[i]; best = Vector3.zero; best[i] = 1f; }
			}
			return best;
		}

		static Vector3 VelocityOf(Collider c)
		{
			Rigidbody body = c.attachedRigidbody;
			if (body != null) return body.velocity;
			return c is CharacterController ? ((CharacterController)c).velocity : Vector3.zero;
		}

		static Collision Describe(Collider self, Collider other, Vector3 point, Vector3 normal, Vector3 relativeVelocity)
		{
			return new Collision
			{
				m_Collider = other, m_Rigidbody = other.attachedRigidbody, m_RelativeVelocity = relativeVelocity,
				m_Contacts = new[] { new ContactPoint(point, normal, self, other) }
			};
		}

		// To the collider's object and to its rigidbody's object when that is another one.
		static void Send(Collider self, string message, object arg)
		{
			if (self.destroyed) return;
			GameObject go = self.gameObject;
			Messages.Send(go, message, arg, true, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && !ReferenceEquals(body.gameObject, go)) Messages.Send(body.gameObject, message, arg, true, SendMessageOptions.DontRequireReceiver);
		}
	}
}
