// Stand-in for UnityEngine's physics value types: ForceMode and the other enums, RaycastHit, Collision, PhysicMaterial.
namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}

	public enum CollisionDetectionMode
	{
		Discrete = 0,
		Continuous = 1,
		ContinuousDynamic = 2,
		ContinuousSpeculative = 3
	}

	public enum RigidbodyInterpolation
	{
		None = 0,
		Interpolate = 1,
		Extrapolate = 2
	}

	public enum QueryTriggerInteraction
	{
		UseGlobal = 0,
		Ignore = 1,
		Collide = 2
	}

	// A PhysX-style surface: friction and bounciness used when two solid colliders meet.
	public class PhysicMaterial : Object
	{
		public float dynamicFriction = 0.6f;
		public float bounciness;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;

		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }

		// Unity reports the body's transform when the collider belongs to a Rigidbody.
		public Transform transform
		{
			get
			{
				if (collider == null) return null;
				Rigidbody rb = rigidbody;
				return rb != null ? rb.transform : collider.transform;
			}
		}
	}

	// What OnCollisionEnter/Exit receive: the other side of the contact, seen from the receiver.
	public class Collision
	{
		public Vector3 relativeVelocity;
		public Collider collider;

		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Transform transform { get { Rigidbody rb = rigidbody; return rb != null ? rb.transform : (collider != null ? collider.transform : null); } }
	}
}
