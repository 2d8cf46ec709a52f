// Stand-in for UnityEngine's Collider, BoxCollider, SphereCollider and CapsuleCollider (world axis-aligned bounds for the plain physics).
using System;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public PhysicMaterial sharedMaterial;
		// Had a contact in the last physics step.
		internal bool inContact;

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

		// World axis-aligned bounds of the shape.
		internal abstract void GetWorldBounds(out Vector3 min, out Vector3 max);

		internal override void OnAddedInternal() { PhysicsWorld.colliders.Add(this); inContact = false; }
		internal override void OnDestroyedInternal() { PhysicsWorld.colliders.Remove(this); }

		// World bounds of a local box (centre c, half extents e) under this transform, from one walk up the parents.
		internal void LocalBox(Vector3 c, Vector3 e, out Vector3 min, out Vector3 max, out Vector3 scale, out float[] rot)
		{
			Transform t = transform;
			Vector3 pos = t.localPosition;
			Quaternion q = t.localRotation;
			scale = t.localScale;
			for (Transform p = t.parent; p != null; p = p.parent)
			{
				Quaternion pq = p.localRotation;
				pos = p.localPosition + pq * Vector3.Scale(p.localScale, pos);
				q = pq * q;
				scale = Vector3.Scale(p.localScale, scale);
			}
			float x = q.x, y = q.y, z = q.z, w = q.w;
			rot = new float[] {
				1f - 2f * (y * y + z * z), 2f * (x * y - w * z), 2f * (x * z + w * y),
				2f * (x * y + w * z), 1f - 2f * (x * x + z * z), 2f * (y * z - w * x),
				2f * (x * z - w * y), 2f * (y * z + w * x), 1f - 2f * (x * x + y * y) };
			c = Vector3.Scale(scale, c);
			e = new Vector3(Math.Abs(e.x * scale.x), Math.Abs(e.y * scale.y), Math.Abs(e.z * scale.z));
			Vector3 wc = pos, we = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				wc[i] += rot[i * 3] * c.x + rot[i * 3 + 1] * c.y + rot[i * 3 + 2] * c.z;
				we[i] = Math.Abs(rot[i * 3]) * e.x + Math.Abs(rot[i * 3 + 1]) * e.y + Math.Abs(rot[i * 3 + 2]) * e.z;
			}
			min = wc - we;
			max = wc + we;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override void GetWorldBounds(out Vector3 min, out Vector3 max)
		{
			Vector3 scale;
			float[] rot;
			LocalBox(center, size * 0.5f, out min, out max, out scale, out rot);
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override void GetWorldBounds(out Vector3 min, out Vector3 max)
		{
			Vector3 s;
			float[] rot;
			LocalBox(center, Vector3.zero, out min, out max, out s, out rot);
			float r = Math.Abs(radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			min -= new Vector3(r, r, r);
			max += new Vector3(r, r, r);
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
			Vector3 s;
			float[] rot;
			LocalBox(center, Vector3.zero, out min, out max, out s, out rot);
			float ax = Math.Abs(s[direction]);
			float side = Math.Max(Math.Abs(s[(direction + 1) % 3]), Math.Abs(s[(direction + 2) % 3]));
			float r = Math.Abs(radius) * side;
			float half = Math.Max(Math.Abs(height) * ax * 0.5f - r, 0f);
			// The capsule's axis in world space is column `direction` of the rotation.
			Vector3 e = new Vector3(Math.Abs(rot[direction]) * half + r, Math.Abs(rot[3 + direction]) * half + r, Math.Abs(rot[6 + direction]) * half + r);
			min -= e;
			max += e;
		}
	}
}
