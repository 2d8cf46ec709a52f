// Stand-in for UnityEngine's Rigidbody (plain physics for the example host and tests; PhysicsWorld moves it each fixed step).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		// PhysX keeps a body awake this long (seconds) after its energy drops below sleepThreshold.
		internal const float WakeTime = 0.4f;

		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public RigidbodyInterpolation interpolation;
		public CollisionDetectionMode collisionDetectionMode;
		public float maxAngularVelocity = 7f;
		public int solverIterations = 6;
		// Mass-normalized kinetic energy below which the body falls asleep.
		public float sleepThreshold = 0.005f;
		public bool detectCollisions = true;

		private Vector3 linear;
		private Vector3 angular;
		private bool kinematic;
		internal bool sleeping;
		internal float wakeCounter = WakeTime;
		// Forces (as accelerations) and velocity changes gathered until the next fixed step.
		internal Vector3 pendingAccel, pendingDeltaV, pendingAngAccel, pendingDeltaW;
		internal bool hasMove;
		internal Vector3 movePosition;
		internal bool hasLastPosition;
		internal Vector3 lastPosition;
		// For a kinematic body: how it moved over the last step.
		internal Vector3 kinematicVelocity;

		// A new body (an Instantiate copy too) starts awake, with no motion history.
		internal override void OnAddedInternal()
		{
			PhysicsWorld.bodies.Add(this);
			WakeUp();
			hasLastPosition = false;
		}

		internal override void OnDestroyedInternal() { PhysicsWorld.bodies.Remove(this); }

		public Vector3 velocity
		{
			get { return linear; }
			set { linear = value; if (value.sqrMagnitude > 0f) WakeUp(); }
		}

		public Vector3 angularVelocity
		{
			get { return angular; }
			set { angular = value; if (value.sqrMagnitude > 0f) WakeUp(); }
		}

		public bool isKinematic
		{
			get { return kinematic; }
			set
			{
				if (kinematic && !value) WakeUp();
				kinematic = value;
			}
		}

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public void Sleep()
		{
			sleeping = true;
			wakeCounter = 0f;
			linear = Vector3.zero;
			angular = Vector3.zero;
		}

		public void WakeUp()
		{
			sleeping = false;
			wakeCounter = WakeTime;
		}

		public bool IsSleeping()
		{
			return sleeping;
		}

		// Rough inertia of a unit-sized body: torques turn a heavier body more slowly.
		private float Inertia { get { return Math.Max(mass, 1e-7f) / 6f; } }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (kinematic || force.sqrMagnitude == 0f) return;
			float inv = 1f / Math.Max(mass, 1e-7f);
			switch (mode)
			{
			case ForceMode.Force: pendingAccel += force * inv; break;
			case ForceMode.Acceleration: pendingAccel += force; break;
			case ForceMode.Impulse: pendingDeltaV += force * inv; break;
			default: pendingDeltaV += force; break;
			}
			WakeUp();
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (kinematic || torque.sqrMagnitude == 0f) return;
			float inv = 1f / Inertia;
			switch (mode)
			{
			case ForceMode.Force: pendingAngAccel += torque * inv; break;
			case ForceMode.Acceleration: pendingAngAccel += torque; break;
			case ForceMode.Impulse: pendingDeltaW += torque * inv; break;
			default: pendingDeltaW += torque; break;
			}
			WakeUp();
		}

		// Pushes the body away from the explosion centre (lowered by upwardsModifier), fading to nothing at radius.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 centre = transform.position;
			Vector3 origin = explosionPosition - new Vector3(0f, upwardsModifier, 0f);
			float dist = Vector3.Distance(centre, explosionPosition);
			if (explosionRadius > 0f && dist > explosionRadius) return;
			float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
			Vector3 dir = centre - origin;
			dir = dir.sqrMagnitude > 1e-12f ? dir.normalized : Vector3.up;
			AddForce(dir * (explosionForce * scale), mode);
		}

		public void MovePosition(Vector3 position)
		{
			hasMove = true;
			movePosition = position;
			WakeUp();
		}

		public bool SweepTest(Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			List<RaycastHit> hits = PhysicsWorld.Sweep(this, direction, maxDistance, queryTriggerInteraction);
			hitInfo = default(RaycastHit);
			if (hits.Count == 0) return false;
			hitInfo = hits[0];
			return true;
		}

		public RaycastHit[] SweepTestAll(Vector3 direction, float maxDistance = float.PositiveInfinity, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return PhysicsWorld.Sweep(this, direction, maxDistance, queryTriggerInteraction).ToArray();
		}

		// Velocity and spin as the step sees them (linear/angular without waking).
		internal Vector3 LinearRaw { get { return linear; } set { linear = value; } }
		internal Vector3 AngularRaw { get { return angular; } set { angular = value; } }
	}
}
