/*
 * Wraps a Unity joint component that links two rigid segments, built in one of two ways. The first
 * constructor twists the second segment and adds either a limited hinge or a configurable joint
 * with locked translation to the first segment. It then places both anchors on the local Y axis by
 * the offset scale and connects the second segment's Rigidbody. The second constructor places a
 * configurable joint at a world-space anchor and axis, and allows small spring-driven linear play
 * only when the rope gives a non-zero spring.
 */
using UnityEngine;

namespace PhysicsTools
{
	public class Joint
	{
		/// <summary>
		/// The component added to the first segment; its concrete type depends on the constructor
		/// and the joint type.
		/// </summary>
		public UnityEngine.Joint joint;

		public Joint(Segment seg1, Segment seg2, JointProperties prop, SegmentPropertiesBase segProperties, Quaternion twistOffset)
		{
			// The twist offset is applied to the second segment's rotation before any joint
			// exists, so the joint is built against the twisted pose.
			seg2.seg.transform.rotation = seg2.seg.transform.rotation * twistOffset;
		
			switch (prop.type)
			{
			case JointProperties.Type.HINGE_JOINT:
				var hinge = seg1.seg.AddComponent<HingeJoint>();
				hinge.autoConfigureConnectedAnchor = false;
				joint = hinge;
				
				JointLimits limits = new JointLimits();
				// Hinge limits are symmetric: a swingLimitDeg of 50 gives -50 to 50 degrees about
				// the local Z axis set below.
				limits.min = -prop.swingLimitDeg;
				limits.max = prop.swingLimitDeg;
				
				joint.axis = new Vector3(0, 0, 1);
				
				hinge.limits = limits;
				hinge.useLimits = true;
				break;
			case JointProperties.Type.CONFIGURABLE_JOINT:
				var configJoint = seg1.seg.AddComponent<ConfigurableJoint>();
				configJoint.enableCollision = false;
				configJoint.xMotion = ConfigurableJointMotion.Locked;
				configJoint.yMotion = ConfigurableJointMotion.Locked;
				configJoint.zMotion = ConfigurableJointMotion.Locked;
				// Translation is locked and every rotation is limited, so the segments can only
				// bend within the twist and swing limits.
				configJoint.angularXMotion = ConfigurableJointMotion.Limited;
				configJoint.angularYMotion = ConfigurableJointMotion.Limited;
				configJoint.angularZMotion = ConfigurableJointMotion.Limited;

				configJoint.autoConfigureConnectedAnchor = false;

				SoftJointLimit lowTwistLimit = new SoftJointLimit();
				// Twist about the joint axis (local Y, set below) is symmetric, e.g. twistLimitDeg
				// 10 gives -10 to 10 degrees.
				lowTwistLimit.limit = -prop.twistLimitDeg;

				configJoint.lowAngularXLimit = lowTwistLimit;

				SoftJointLimit highTwistLimit = new SoftJointLimit();
				highTwistLimit.limit = prop.twistLimitDeg;

				configJoint.highAngularXLimit = highTwistLimit;
				configJoint.projectionMode = JointProjectionMode.PositionAndRotation;

				SoftJointLimit swingSoftLimit = new SoftJointLimit();
				swingSoftLimit.limit = prop.swingLimitDeg;

				// Both swing axes share one limit.
				configJoint.angularYLimit = swingSoftLimit;
				configJoint.angularZLimit = swingSoftLimit;

				joint = configJoint;
				joint.axis = new Vector3(0, 1, 0);
				
				// A breaking force of zero leaves Unity's default break force in place.
				if(prop.breakingForce != 0)
				{
					configJoint.breakForce = prop.breakingForce;
				}
				break;
			}

			// Cylinder segments put the anchors at the full local offset and others at half; e.g.
			// offsetScale 0.2 gives anchor y 0.8 and connected anchor y -0.8 for a cylinder, or
			// 0.4 and -0.4 otherwise.
			if (segProperties is SegmentPropertiesCylinder)
			{
				joint.anchor = new Vector3(0, (1-prop.offsetScale), 0);
				joint.connectedAnchor = new Vector3(0, -1+prop.offsetScale, 0);
			}
			else
			{
				joint.anchor = new Vector3(0, (1-prop.offsetScale)/2, 0);
				joint.connectedAnchor = new Vector3(0, (-1+prop.offsetScale)/2, 0);
			}


			joint.connectedBody = seg2.seg.GetComponent<Rigidbody>();
		}

		public Joint(GameObject seg1, GameObject seg2, Vector3 vGlobalAnchor, Vector3 vGlobalAxis, JointProperties prop, Rope r, int jtPos)
		{
			var configJoint = seg1.AddComponent<ConfigurableJoint>();
			configJoint.enableCollision = false;
			configJoint.xMotion = ConfigurableJointMotion.Limited;
			configJoint.yMotion = ConfigurableJointMotion.Limited;
			configJoint.zMotion = ConfigurableJointMotion.Limited;
			configJoint.angularXMotion = ConfigurableJointMotion.Limited;
			configJoint.angularYMotion = ConfigurableJointMotion.Free;
			configJoint.angularZMotion = ConfigurableJointMotion.Free;

			// ConfigurableJoint expects anchor and axis in the first object's local space, so the
			// world values are converted here.
			configJoint.anchor = seg1.transform.InverseTransformPoint(vGlobalAnchor);
			configJoint.axis = seg1.transform.InverseTransformDirection(vGlobalAxis);

			// With no second object there is no connected body, which Unity treats as a fixed
			// point in world space.
			if(seg2 != null)
				configJoint.connectedBody = seg2.GetComponent<Rigidbody>();

			SoftJointLimit linearLimit = new SoftJointLimit();
			linearLimit.limit = 0.01f;

			SoftJointLimitSpring linearLimitSpring = new SoftJointLimitSpring();
			
			// jtPos 0 and 1 take the spring from the rope's start and end joints; any other value
			// gives no spring.
			if(jtPos == 0)
			{
				linearLimitSpring = r.getStartJtSpring();
			}
			else if(jtPos == 1)
			{
				linearLimitSpring = r.getEndJtSpring();
			}
			else
			{
				linearLimitSpring.spring = 0;
				linearLimitSpring.damper = 0;
			}

			// With no spring the linear limit drops from 0.01 to 0, so the Limited linear motions
			// behave as locked.
			if(linearLimitSpring.spring == 0)
			{
				linearLimit.limit = 0;
			}
			
			configJoint.linearLimitSpring = linearLimitSpring;
			configJoint.linearLimit = linearLimit;

			configJoint.projectionMode = JointProjectionMode.PositionAndRotation;

			SoftJointLimit lowTwistLimit = new SoftJointLimit();
			lowTwistLimit.limit = -prop.twistLimitDeg;
			
			configJoint.lowAngularXLimit = lowTwistLimit;
			
			SoftJointLimit highTwistLimit = new SoftJointLimit();
			highTwistLimit.limit = prop.twistLimitDeg;
			
			configJoint.highAngularXLimit = highTwistLimit;

			if(prop.breakingForce != 0)
			{
				configJoint.breakForce = prop.breakingForce;
			}

			joint = configJoint;
			configJoint.autoConfigureConnectedAnchor = false;
		}
	}
}
