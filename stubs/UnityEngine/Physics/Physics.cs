// Stand-in for UnityEngine's Physics (gravity and scene queries against the colliders' world bounds).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public static bool queriesHitTriggers = true;

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			List<RaycastHit> hits = PhysicsWorld.Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
			hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
			return hits.Count > 0;
		}

		// Every hit along the ray, nearest first.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			// Unity returns these hits in no guaranteed order, so code relying on this sort may
			// break there.
			return PhysicsWorld.Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			List<Collider> found = new List<Collider>();
			foreach (PhysicsWorld.Shape s in PhysicsWorld.Query(layerMask, queryTriggerInteraction))
			{
				// Measures to the collider's world bounds rather than its shape, so it can report
				// colliders that Unity would not.
				Vector3 p = Vector3.Max(s.min, Vector3.Min(s.max, position));
				if ((p - position).sqrMagnitude <= radius * radius) found.Add(s.collider);
			}
			return found.ToArray();
		}

		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			// A rotated query is widened to its world-aligned bounds, so it catches colliders near
			// its corners that Unity would miss.
			Vector3 a = orientation * Vector3.right, b = orientation * Vector3.up, c = orientation * Vector3.forward;
			Vector3 e = new Vector3(
				Math.Abs(a.x * halfExtents.x) + Math.Abs(b.x * halfExtents.y) + Math.Abs(c.x * halfExtents.z),
				Math.Abs(a.y * halfExtents.x) + Math.Abs(b.y * halfExtents.y) + Math.Abs(c.y * halfExtents.z),
				Math.Abs(a.z * halfExtents.x) + Math.Abs(b.z * halfExtents.y) + Math.Abs(c.z * halfExtents.z));
			Vector3 min = center - e, max = center + e;
			List<Collider> found = new List<Collider>();
			foreach (PhysicsWorld.Shape s in PhysicsWorld.Query(layerMask, queryTriggerInteraction))
			{
				if (s.min.x <= max.x && s.max.x >= min.x && s.min.y <= max.y && s.max.y >= min.y && s.min.z <= max.z && s.max.z >= min.z)
					found.Add(s.collider);
			}
			return found.ToArray();
		}

		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents)
		{
			return OverlapBox(center, halfExtents, Quaternion.identity);
		}
	}
}
