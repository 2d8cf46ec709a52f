// Stand-in for UnityEngine's Collider, BoxCollider, SphereCollider and CapsuleCollider (world axis-aligned bounds for the plain physics).
using System;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public PhysicMaterial sharedMaterial;

		// The Rigidbody on this object or the nearest parent that has one.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		public Bounds bounds
		{
			get
			{
				Vector3 min, max;
				GetWorldBounds(out min, out max);
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		// World axis-aligned bounds of the shape.
		internal abstract void GetWorldBounds(out Vector3 min, out Vector3 max);

		// Half extents in world axes of a local box with half extents e, rotated and scaled like this transform.
		internal Vector3 WorldExtents(Vector3 e)
		{
			Vector3 s = transform.lossyScale;
			e = new Vector3(Math.Abs(e.x * s.x), Math.Abs(e.y * s.y), Math.Abs(e.z * s.z));
			Quaternion r = transform.rotation;
			Vector3 a = r * Vector3.right, b = r * Vector3.up, c = r * Vector3.forward;
			return new Vector3(
				Math.Abs(a.x) * e.x + Math.Abs(b.x) * e.y + Math.Abs(c.x) * e.z,
				Math.Abs(a.y) * e.x + Math.Abs(b.y) * e.y + Math.Abs(c.y) * e.z,
				Math.Abs(a.z) * e.x + Math.Abs(b.z) * e.y + Math.Abs(c.z) * e.z);
		}

		internal float MaxScale()
		{
			Vector3 s = transform.lossyScale;
			return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override void GetWorldBounds(out Vector3 min, out Vector3 max)
		{
			Vector3 c = transform.TransformPoint(center);
			Vector3 e = WorldExtents(size * 0.5f);
			min = c - e;
			max = c + e;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override void GetWorldBounds(out Vector3 min, out Vector3 max)
		{
			Vector3 c = transform.TransformPoint(center);
			float r = Math.Abs(radius) * MaxScale();
			Vector3 e = new Vector3(r, r, r);
			min = c - e;
			max = c + e;
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		// 0 = X, 1 = Y, 2 = Z axis.
		public int direction = 1;

		internal override void GetWorldBounds(out Vector3 min, out Vector3 max)
		{
			Vector3 s = transform.lossyScale;
			float ax = Math.Abs(direction == 0 ? s.x : direction == 1 ? s.y : s.z);
			float side = direction == 0 ? Math.Max(Math.Abs(s.y), Math.Abs(s.z))
				: direction == 1 ? Math.Max(Math.Abs(s.x), Math.Abs(s.z)) : Math.Max(Math.Abs(s.x), Math.Abs(s.y));
			float r = Math.Abs(radius) * side;
			float half = Math.Max(Math.Abs(height) * ax * 0.5f - r, 0f);
			Vector3 axis = direction == 0 ? Vector3.right : direction == 1 ? Vector3.up : Vector3.forward;
			axis = transform.rotation * axis;
			Vector3 c = transform.TransformPoint(center);
			Vector3 e = new Vector3(Math.Abs(axis.x) * half + r, Math.Abs(axis.y) * half + r, Math.Abs(axis.z) * half + r);
			min = c - e;
			max = c + e;
		}
	}
}
