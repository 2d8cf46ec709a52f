/*
 * Holds the serializable settings for building a joint: its type, symmetric twist and swing limits
 * in degrees, anchor offset scale, twist offset and breaking force. By default it gives a
 * configurable joint with 10 and 50 degree limits.
 */
using UnityEngine;
using Vectrosity;

namespace PhysicsTools
{
	[System.Serializable]
	public class JointProperties
	{
		[System.Serializable]
		public enum Type
		{
			CONFIGURABLE_JOINT,
			HINGE_JOINT
		}
		
		public Type type;
		[Range(0.0f, 180.0f)]
		public float twistLimitDeg;
		[Range(0.0f, 180.0f)]
		public float swingLimitDeg;
		[Range(0.0f, 0.5f)]
		public float offsetScale;    // offset by the given scale relative to the segment height
		[Range(0.0f, 90.0f)]
		public float twistOffsetDeg;
		public float breakingForce;

		public JointProperties()
		{
			type =  Type.CONFIGURABLE_JOINT;
			twistLimitDeg = 10f;
			swingLimitDeg = 50f;
			offsetScale = 0f;
			twistOffsetDeg = 0f;
			breakingForce = 0f;
		}
	}
}
