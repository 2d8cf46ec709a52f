// Stand-in for UnityEngine's joints (Joint, HingeJoint, FixedJoint, ConfigurableJoint) and their settings; joints hold data only.
namespace UnityEngine
{
	public enum ConfigurableJointMotion
	{
		Locked = 0,
		Limited = 1,
		Free = 2
	}

	public enum JointProjectionMode
	{
		None = 0,
		PositionAndRotation = 1
	}

	public struct JointLimits
	{
		public float min;
		public float max;
	}

	public struct SoftJointLimit
	{
		public float limit;
	}

	public struct SoftJointLimitSpring
	{
		public float spring;
		public float damper;
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor;
		public Vector3 connectedAnchor;
		public Vector3 axis = Vector3.right;
		public bool autoConfigureConnectedAnchor = true;
		public float breakForce = float.PositiveInfinity;
		public bool enableCollision;

		internal override void OnAddedInternal() { PhysicsWorld.joints.Add(this); }
		internal override void OnDestroyedInternal() { PhysicsWorld.joints.Remove(this); }
	}

	/// <summary>
	/// The body is empty, so unlike Unity's FixedJoint it does not hold the two bodies together or
	/// move either one.
	/// </summary>
	public class FixedJoint : Joint
	{
	}

	public class HingeJoint : Joint
	{
		public JointLimits limits;
		public bool useLimits;
	}

	public class ConfigurableJoint : Joint
	{
		public ConfigurableJointMotion xMotion;
		public ConfigurableJointMotion yMotion;
		public ConfigurableJointMotion zMotion;
		public ConfigurableJointMotion angularXMotion;
		public ConfigurableJointMotion angularYMotion;
		public ConfigurableJointMotion angularZMotion;
		public SoftJointLimit linearLimit;
		public SoftJointLimitSpring linearLimitSpring;
		public SoftJointLimit lowAngularXLimit;
		public SoftJointLimit highAngularXLimit;
		public SoftJointLimit angularYLimit;
		public SoftJointLimit angularZLimit;
		public JointProjectionMode projectionMode;
	}
}
