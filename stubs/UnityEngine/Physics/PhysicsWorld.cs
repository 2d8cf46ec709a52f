// Stand-in for the engine's physics step (no Unity API of its own): moves bodies each fixed step, resolves contacts on world bounds, sends trigger, collision and mouse messages.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class PhysicsWorld
	{
		// Solid colliders closer than this count as touching (Unity's default contact offset).
		private const float Skin = 0.01f;
		private const int Iterations = 4;

		internal class Shape
		{
			public Collider collider;
			public Rigidbody body;
			public Vector3 min, max;
			// Filled for the contact pass: a non-kinematic body; one that moves or is awake.
			public bool dynamic, active, trigger;
		}

		private class Contact
		{
			public Shape a, b;
			public bool trigger, isNew;
			public int axis;
			// From a towards b.
			public Vector3 normal;
			public Vector3 relativeVelocity;
		}

		// An unordered pair of colliders, compared by reference.
		private struct PairKey : IEquatable<PairKey>
		{
			public readonly Collider a, b;
			public PairKey(Collider a, Collider b) { this.a = a; this.b = b; }
			public bool Equals(PairKey o)
			{
				return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
			}
			public override bool Equals(object o) { return o is PairKey && Equals((PairKey)o); }
			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
		}

		// Registered by the components themselves when the core adds or destroys them.
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		internal static readonly List<Joint> joints = new List<Joint>();
		private static Dictionary<PairKey, Contact> contacts = new Dictionary<PairKey, Contact>();
		private static GameObject hovered, pressed;

		[ModuleInitializer]
		internal static void Init()
		{
			EngineHost.FixedStep += Step;
			EngineHost.BeforeUpdate += PickMouse;
			EngineHost.OnReset += () =>
			{
				colliders.Clear();
				bodies.Clear();
				joints.Clear();
				contacts = new Dictionary<PairKey, Contact>();
				hovered = null;
				pressed = null;
			};
		}

		private static bool Live(Collider c)
		{
			return c != null && c.enabled && c.gameObject.activeInHierarchy;
		}

		// Every enabled collider of an active object, with its body and current world bounds.
		private static List<Shape> Shapes()
		{
			List<Shape> list = new List<Shape>();
			foreach (Collider c in colliders)
			{
				if (!Live(c)) continue;
				Shape s = new Shape { collider = c, body = c.attachedRigidbody };
				c.GetWorldBounds(out s.min, out s.max);
				list.Add(s);
			}
			return list;
		}

		private static bool HitsTriggers(QueryTriggerInteraction q)
		{
			return q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && Physics.queriesHitTriggers);
		}

		internal static IEnumerable<Shape> Query(int layerMask, QueryTriggerInteraction q)
		{
			bool triggers = HitsTriggers(q);
			foreach (Shape s in Shapes())
			{
				if ((layerMask & (1 << s.collider.gameObject.layer)) == 0) continue;
				if (s.collider.isTrigger && !triggers) continue;
				yield return s;
			}
		}

		// Slab test of a ray against a box. Starting inside the box is no hit, as in Unity.
		private static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t)
		{
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < min[i] || o[i] > max[i]) { t = 0f; return false; }
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
				if (t1 > enter) enter = t1;
				if (t2 < exit) exit = t2;
			}
			t = enter;
			return enter >= 0f && enter <= exit;
		}

		internal static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			if (direction.sqrMagnitude == 0f) return hits;
			Vector3 d = direction.normalized;
			foreach (Shape s in Query(layerMask, q))
			{
				float t;
				if (RayBox(origin, d, s.min, s.max, out t) && t <= maxDistance)
					hits.Add(new RaycastHit { point = origin + d * t, distance = t, collider = s.collider });
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits;
		}

		// Sweeps the body's colliders' bounds along direction; overlaps at the start are not reported, as in Unity.
		internal static List<RaycastHit> Sweep(Rigidbody body, Vector3 direction, float maxDistance, QueryTriggerInteraction q)
		{
			List<Shape> all = Shapes();
			List<RaycastHit> hits = new List<RaycastHit>();
			if (direction.sqrMagnitude == 0f) return hits;
			Vector3 d = direction.normalized;
			bool triggers = HitsTriggers(q);
			foreach (Shape other in all)
			{
				if (ReferenceEquals(other.body, body) || (other.collider.isTrigger && !triggers)) continue;
				RaycastHit best = new RaycastHit { distance = float.PositiveInfinity };
				foreach (Shape own in all)
				{
					if (!ReferenceEquals(own.body, body)) continue;
					Vector3 c = (own.min + own.max) * 0.5f, h = (own.max - own.min) * 0.5f;
					float t;
					if (RayBox(c, d, other.min - h, other.max + h, out t) && t <= maxDistance && t < best.distance)
					{
						Vector3 at = c + d * t;
						best = new RaycastHit { point = Vector3.Max(other.min, Vector3.Min(other.max, at)), distance = t, collider = other.collider };
					}
				}
				if (best.collider != null) hits.Add(best);
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits;
		}

		private static bool Dynamic(Rigidbody rb) { return rb != null && !rb.isKinematic; }
		private static bool Awake(Rigidbody rb) { return Dynamic(rb) && !rb.sleeping; }
		// Awake dynamic bodies and kinematic bodies that moved this step make new contacts.
		private static bool Active(Rigidbody rb) { return Awake(rb) || (rb != null && rb.isKinematic && rb.kinematicVelocity.sqrMagnitude > 0f); }
		private static float InvMass(Rigidbody rb) { return Awake(rb) ? 1f / Math.Max(rb.mass, 1e-7f) : 0f; }

		private static Vector3 Velocity(Rigidbody rb)
		{
			if (rb == null) return Vector3.zero;
			return rb.isKinematic ? rb.kinematicVelocity : rb.LinearRaw;
		}

		private static void Step()
		{
			float dt = Time.fixedDeltaTime;
			if (dt <= 0f) return;
			List<Rigidbody> active = bodies.FindAll(rb => rb != null && rb.gameObject.activeInHierarchy);
			HashSet<PairKey> jointed = new HashSet<PairKey>();
			foreach (Joint j in joints)
			{
				// Only the first collider found on each of the two objects is paired, so further
				// or child colliders of jointed bodies still collide, whereas in Unity a joint
				// with enableCollision off stops contacts between its two bodies.
				if (j != null && !j.enableCollision && j.connectedBody != null)
					jointed.Add(new PairKey(j.GetComponent<Collider>(), j.connectedBody.GetComponent<Collider>()));
			}

			List<Shape> before = null;
			foreach (Rigidbody rb in active) Integrate(rb, dt, ref before);

			// Contacts on the moved bounds. Sweep along x; a collider without a body only looks for bodies.
			List<Shape> shapes = Shapes();
			List<Shape> withBody = new List<Shape>();
			foreach (Shape sh in shapes)
			{
				sh.dynamic = Dynamic(sh.body);
				sh.active = Active(sh.body);
				sh.trigger = sh.collider.isTrigger;
				if (sh.body != null && sh.body.detectCollisions) withBody.Add(sh);
			}
			Comparison<Shape> byMinX = (x, y) => x.min.x.CompareTo(y.min.x);
			shapes.Sort(byMinX);
			withBody.Sort(byMinX);
			Dictionary<PairKey, Contact> now = new Dictionary<PairKey, Contact>();
			foreach (Shape a in shapes)
			{
				if (a.body != null && !a.body.detectCollisions) continue;
				List<Shape> others = a.body == null ? withBody : shapes;
				int lo = 0, hi = others.Count;
				while (lo < hi)
				{
					int mid = (lo + hi) / 2;
					if (others[mid].min.x < a.min.x) lo = mid + 1; else hi = mid;
				}
				for (int k = lo; k < others.Count && others[k].min.x <= a.max.x + Skin; k++)
				{
					Shape b = others[k];
					if (ReferenceEquals(a, b)) continue;
					if (b.min.y > a.max.y + Skin || a.min.y > b.max.y + Skin || b.min.z > a.max.z + Skin || a.min.z > b.max.z + Skin) continue;
					if (ReferenceEquals(a.body, b.body) || (b.body != null && !b.body.detectCollisions)) continue;
					bool trigger = a.trigger || b.trigger;
					// Solid contacts need a non-kinematic body; resting things only keep contacts they already had.
					if (!trigger && ((!a.dynamic && !b.dynamic) || (!a.active && !b.active && !(a.collider.inContact && b.collider.inContact)))) continue;
					// The normal is always a world axis, the one with the least overlap, so a body
					// resting on a tilted box is pushed straight up or sideways, whereas Unity's
					// contact normals follow the shapes' surfaces.
					int axis = 0;
					float least = float.PositiveInfinity;
					for (int n = 0; n < 3; n++)
					{
						float over = Math.Min(a.max[n], b.max[n]) - Math.Max(a.min[n], b.min[n]);
						if (over < least) { least = over; axis = n; }
					}
					if (least <= (trigger ? 0f : -Skin)) continue;
					PairKey key = new PairKey(a.collider, b.collider);
					if (now.ContainsKey(key) || jointed.Contains(key)) continue;
					Contact old;
					bool existed = contacts.TryGetValue(key, out old) && old.trigger == trigger;
					if (!trigger && !existed && !a.active && !b.active) continue;
					Contact c = new Contact { a = a, b = b, trigger = trigger, isNew = !existed, axis = axis };
					c.normal = Vector3.zero;
					c.normal[axis] = (a.min[axis] + a.max[axis]) <= (b.min[axis] + b.max[axis]) ? 1f : -1f;
					c.relativeVelocity = Velocity(b.body) - Velocity(a.body);
					now[key] = c;
				}
			}

			List<Contact> solid = new List<Contact>();
			foreach (Contact c in now.Values) if (!c.trigger) solid.Add(c);
			Resolve(solid, dt);

			foreach (Rigidbody rb in active)
			{
				if (Awake(rb))
				{
					float energy = 0.5f * (rb.LinearRaw.sqrMagnitude + rb.AngularRaw.sqrMagnitude);
					if (energy < rb.sleepThreshold)
					{
						rb.wakeCounter -= dt;
						if (rb.wakeCounter <= 0f) rb.Sleep();
					}
					else rb.wakeCounter = Rigidbody.WakeTime;
				}
				rb.lastPosition = rb.transform.position;
				rb.hasLastPosition = true;
			}

			Dictionary<PairKey, Contact> previous = contacts;
			contacts = now;
			foreach (Shape sh in shapes) sh.collider.inContact = false;
			foreach (Contact c in now.Values) c.a.collider.inContact = c.b.collider.inContact = true;
			Notify(previous, now);
		}

		private static void Integrate(Rigidbody rb, float dt, ref List<Shape> before)
		{
			Transform t = rb.transform;
			if (rb.isKinematic || rb.sleeping)
			{
				if (rb.hasMove) t.position = rb.movePosition;
			}
			else
			{
				Vector3 v = rb.LinearRaw + rb.pendingDeltaV + rb.pendingAccel * dt;
				if (rb.useGravity) v += Physics.gravity * dt;
				Vector3 w = rb.AngularRaw + rb.pendingDeltaW + rb.pendingAngAccel * dt;
				v *= 1f / (1f + rb.drag * dt);
				w *= 1f / (1f + rb.angularDrag * dt);
				if (w.magnitude > rb.maxAngularVelocity) w = w.normalized * rb.maxAngularVelocity;
				rb.LinearRaw = v;
				rb.AngularRaw = w;
				Vector3 start = rb.hasMove ? rb.movePosition : t.position;
				t.position = start + Travel(rb, v * dt, ref before);
				float angle = w.magnitude * dt;
				if (angle > 0f) t.rotation = Quaternion.AngleAxis(angle * 57.29578f, w.normalized) * t.rotation;
			}
			rb.hasMove = false;
			rb.pendingAccel = rb.pendingDeltaV = rb.pendingAngAccel = rb.pendingDeltaW = Vector3.zero;
			Vector3 moved = rb.hasLastPosition ? t.position - rb.lastPosition : Vector3.zero;
			rb.kinematicVelocity = rb.isKinematic ? moved / dt : Vector3.zero;
			if (rb.isKinematic && moved.sqrMagnitude > 0f) rb.WakeUp();
		}

		// How far a body may move this step. With continuous detection (discrete bodies may tunnel, as in Unity), a move longer
		// than half its size stops where its bounds first touch a resting solid collider it was not touching.
		private static Vector3 Travel(Rigidbody rb, Vector3 move, ref List<Shape> before)
		{
			float length = move.magnitude;
			// Every mode other than Discrete is handled the same way, checking against any
			// collider not on an awake dynamic body, whereas Unity gives Continuous,
			// ContinuousDynamic and ContinuousSpeculative different rules about which colliders
			// they check.
			if (rb.collisionDetectionMode == CollisionDetectionMode.Discrete || length < 0.05f) return move;
			float smallest = float.PositiveInfinity;
			foreach (Collider own in rb.GetComponentsInChildren<Collider>())
			{
				if (!Live(own) || own.isTrigger || !ReferenceEquals(own.attachedRigidbody, rb)) continue;
				Vector3 min, max;
				own.GetWorldBounds(out min, out max);
				Vector3 size = max - min;
				smallest = Math.Min(smallest, Math.Min(size.x, Math.Min(size.y, size.z)));
			}
			if (float.IsInfinity(smallest) || length <= smallest * 0.5f) return move;
			if (before == null) before = Shapes();
			Vector3 d = move / length;
			float first = length;
			foreach (Shape own in before)
			{
				if (!ReferenceEquals(own.body, rb) || own.collider.isTrigger) continue;
				Vector3 c = (own.min + own.max) * 0.5f, h = (own.max - own.min) * 0.5f;
				foreach (Shape other in before)
				{
					// Other moving bodies are met by the contact step, so a group flying together does not hold itself back.
					if (ReferenceEquals(other.body, rb) || other.collider.isTrigger || Awake(other.body)) continue;
					// Colliders already touching are left to the contact step.
					Vector3 lo = other.min - h - new Vector3(Skin, Skin, Skin), hi = other.max + h + new Vector3(Skin, Skin, Skin);
					if (c.x > lo.x && c.x < hi.x && c.y > lo.y && c.y < hi.y && c.z > lo.z && c.z < hi.z) continue;
					float t;
					if (RayBox(c, d, other.min - h, other.max + h, out t) && t < first) first = t;
				}
			}
			return d * first;
		}

		private static float Friction(Contact c)
		{
			PhysicMaterial a = c.a.collider.sharedMaterial, b = c.b.collider.sharedMaterial;
			return ((a != null ? a.dynamicFriction : 0.6f) + (b != null ? b.dynamicFriction : 0.6f)) * 0.5f;
		}

		private static float Bounce(Contact c)
		{
			PhysicMaterial a = c.a.collider.sharedMaterial, b = c.b.collider.sharedMaterial;
			return ((a != null ? a.bounciness : 0f) + (b != null ? b.bounciness : 0f)) * 0.5f;
		}

		// Mass-weighted impulses remove approaching speed along each contact normal (with bounce and friction), then the bodies are pushed apart.
		private static void Resolve(List<Contact> solid, float dt)
		{
			foreach (Contact c in solid)
			{
				float approach = -Vector3.Dot(c.relativeVelocity, c.normal);
				if (Dynamic(c.a.body) && c.a.body.sleeping && Active(c.b.body) && (c.isNew || approach > 0.05f)) c.a.body.WakeUp();
				if (Dynamic(c.b.body) && c.b.body.sleeping && Active(c.a.body) && (c.isNew || approach > 0.05f)) c.b.body.WakeUp();
			}
			HashSet<Rigidbody> touched = new HashSet<Rigidbody>();
			for (int it = 0; it < Iterations; it++)
			{
				foreach (Contact c in solid)
				{
					Rigidbody ra = c.a.body, rb = c.b.body;
					float wa = InvMass(ra), wb = InvMass(rb);
					if (wa + wb == 0f) continue;
					Vector3 rel = Velocity(rb) - Velocity(ra);
					float vn = Vector3.Dot(rel, c.normal);
					if (vn >= 0f) continue;
					float e = it == 0 && vn < -2f ? Bounce(c) : 0f;
					float j = -(1f + e) * vn / (wa + wb);
					Vector3 tangent = rel - c.normal * vn;
					float tl = tangent.magnitude;
					Vector3 jt = tl > 1e-6f ? tangent / tl * Math.Min(tl / (wa + wb), Friction(c) * j) : Vector3.zero;
					if (wa > 0f) { ra.LinearRaw -= (c.normal * j - jt) * wa; touched.Add(ra); }
					if (wb > 0f) { rb.LinearRaw += (c.normal * j - jt) * wb; touched.Add(rb); }
				}
			}
			// Contacts apply no torque, so touching bodies only lose spin, whereas in Unity an
			// off-centre contact turns a body.
			foreach (Rigidbody body in touched) body.AngularRaw *= 1f / (1f + 3f * dt);

			Dictionary<Rigidbody, Vector3> shift = new Dictionary<Rigidbody, Vector3>();
			for (int it = 0; it < Iterations; it++)
			{
				foreach (Contact c in solid)
				{
					Rigidbody ra = c.a.body, rb = c.b.body;
					float wa = InvMass(ra), wb = InvMass(rb);
					if (wa + wb == 0f) continue;
					Vector3 sa = Shift(shift, ra), sb = Shift(shift, rb);
					int n = c.axis;
					float pen = Math.Min(c.a.max[n] + sa[n], c.b.max[n] + sb[n]) - Math.Max(c.a.min[n] + sa[n], c.b.min[n] + sb[n]);
					if (pen <= 0f) continue;
					if (wa > 0f) shift[ra] = sa - c.normal * (pen * wa / (wa + wb));
					if (wb > 0f) shift[rb] = sb + c.normal * (pen * wb / (wa + wb));
				}
			}
			foreach (KeyValuePair<Rigidbody, Vector3> s in shift) s.Key.transform.position += s.Value;
		}

		private static Vector3 Shift(Dictionary<Rigidbody, Vector3> shift, Rigidbody rb)
		{
			Vector3 s;
			return rb != null && shift.TryGetValue(rb, out s) ? s : Vector3.zero;
		}

		// Enter/Stay/Exit messages from the change between the last step's contacts and this step's.
		private static void Notify(Dictionary<PairKey, Contact> previous, Dictionary<PairKey, Contact> now)
		{
			List<Action> sends = new List<Action>();
			foreach (KeyValuePair<PairKey, Contact> p in previous)
			{
				Contact c;
				if (now.TryGetValue(p.Key, out c) && c.trigger == p.Value.trigger) continue;
				Contact gone = p.Value;
				// A destroyed, disabled or deactivated collider leaves without a message, as in Unity.
				if (!Live(gone.a.collider) || !Live(gone.b.collider)) continue;
				if (!gone.trigger)
				{
					if (Dynamic(gone.a.body)) gone.a.body.WakeUp();
					if (Dynamic(gone.b.body)) gone.b.body.WakeUp();
				}
				Queue(sends, gone, gone.trigger ? "OnTriggerExit" : "OnCollisionExit");
			}
			foreach (Contact c in now.Values)
			{
				// Solid contacts never get OnCollisionStay here, although Unity sends it on each
				// physics step while two colliders keep touching.
				if (c.trigger) Queue(sends, c, c.isNew ? "OnTriggerEnter" : "OnTriggerStay");
				else if (c.isNew) Queue(sends, c, "OnCollisionEnter");
			}
			foreach (Action send in sends) send();
		}

		private static void Queue(List<Action> sends, Contact c, string message)
		{
			if (c.trigger)
			{
				sends.Add(() => Send(c.a, message, c.b.collider));
				sends.Add(() => Send(c.b, message, c.a.collider));
				return;
			}
			Collision forA = new Collision { collider = c.b.collider, relativeVelocity = c.relativeVelocity };
			Collision forB = new Collision { collider = c.a.collider, relativeVelocity = -c.relativeVelocity };
			sends.Add(() => Send(c.a, message, forA));
			sends.Add(() => Send(c.b, message, forB));
		}

		// To the collider's object and, when the collider sits on a child, to its body's object too.
		private static void Send(Shape s, string message, object arg)
		{
			GameObject go = s.collider != null ? s.collider.gameObject : null;
			if (go != null && go.activeInHierarchy) EngineHost.SendMessage(go, message, arg);
			if (s.body != null && s.body.gameObject != go && s.body.gameObject.activeInHierarchy)
				EngineHost.SendMessage(s.body.gameObject, message, arg);
		}

		// OnMouseEnter/Exit/Down/Up for the nearest collider under the pointer (triggers too, not the Ignore Raycast layer).
		private static void PickMouse()
		{
			GameObject hit = null;
			Camera cam = Camera.main;
			if (cam != null)
			{
				Ray ray = cam.ScreenPointToRay(Input.mousePosition);
				// Triggers are always hit here, but Unity sends mouse messages to trigger
				// colliders only when Physics.queriesHitTriggers is true.
				List<RaycastHit> hits = Cast(ray.origin, ray.direction, float.PositiveInfinity, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Collide);
				if (hits.Count > 0) hit = hits[0].collider.gameObject;
			}
			// OnMouseOver, OnMouseDrag and OnMouseUpAsButton are never sent, whereas Unity sends
			// OnMouseOver on each frame while the pointer stays on a collider.
			if (hit != hovered)
			{
				GameObject left = hovered;
				hovered = hit;
				if (left != null) EngineHost.SendMessage(left, "OnMouseExit");
				if (hit != null) EngineHost.SendMessage(hit, "OnMouseEnter");
			}
			if (Input.GetMouseButtonDown(0) && hit != null)
			{
				pressed = hit;
				EngineHost.SendMessage(hit, "OnMouseDown");
			}
			if (Input.GetMouseButtonUp(0) && pressed != null)
			{
				GameObject up = pressed;
				pressed = null;
				EngineHost.SendMessage(up, "OnMouseUp");
			}
		}
	}
}
