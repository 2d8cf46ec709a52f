/*
 * Holds the serializable settings Rope uses to build and resize segments. SegmentProperties pairs
 * a shape tag with a matching properties object, and setType swaps that object for a fresh
 * cylinder or box carrying default mass, length, damping and solver values.
 * SerializedSoftJointLimitSpring keeps a spring and damper as plain fields and converts to and
 * from Unity's SoftJointLimitSpring.
 */
using System;
using UnityEngine;

namespace PhysicsTools
{
	[Serializable]
	public class SegmentProperties
	{
		[Serializable]
		public enum Type
		{
			CYLINDER,
			BOX
		}

		public Type type;

		public SegmentPropertiesBase properties;

		public SegmentProperties ()
		{
			// To avoid null reference when accessed before the drop-down item is select the 1st time
			properties = new SegmentPropertiesCylinder ();
			type = Type.CYLINDER;
		}

		/// <summary>
		/// Replaces properties with a new default object, so values set on the previous shape are
		/// lost. The type is set afterwards, which keeps the tag and the object in step.
		/// </summary>
		public void setType(Type t) {
			switch (t) {
			case Type.BOX:
				properties = new SegmentPropertiesBox();
				break;
			case Type.CYLINDER:
				properties = new SegmentPropertiesCylinder();
				break;
			}
			type = t;
		}
	}
	
	[Serializable]
	public class SegmentPropertiesBase
	{
		/// <summary>
		/// Rope sets each segment body's mass to massPerUnitLength * length, so the defaults give
		/// 10 * 1 = 10 per segment.
		/// </summary>
		public float massPerUnitLength;
		public float length;
		public int solverCount;
		public float linearDamping;
		public float angularDamping;

		public SegmentPropertiesBase ()
		{
			massPerUnitLength = 10f;
			solverCount = 255;
			length = 1f;
			linearDamping = 0.01f;
			angularDamping = 0.01f;
		}
	}

	[Serializable]
	public class SegmentPropertiesCylinder : SegmentPropertiesBase
	{
		public float radius;

		public SegmentPropertiesCylinder ()
		{
			length = 1f;
			radius = 0.1f;
		}
	}
	
	[Serializable]
	public class SegmentPropertiesBox : SegmentPropertiesBase
	{
		public float width;
		public float height;

		public SegmentPropertiesBox ()
		{
			length = 1f;
			width = 0.05f;
			height = 0.2f;
		}
	}
	
	[Serializable]
	public class SerializedSoftJointLimitSpring
	{
		public float spring = 30000F;
		public float damper = 30000F;

		public SerializedSoftJointLimitSpring ()
		{
			spring = 30000F;
			damper = 30000F;
		}

		private SerializedSoftJointLimitSpring (SoftJointLimitSpring c)
		{
			damper = c.damper;
			spring = c.spring;
		}

		/// <summary>
		/// Lets Rope return its serialized springs wherever a SoftJointLimitSpring is expected.
		/// </summary>
		public static implicit operator SoftJointLimitSpring (SerializedSoftJointLimitSpring c)
		{
			return new SoftJointLimitSpring {spring = c.spring, damper = c.damper};
		}

		public static explicit operator SerializedSoftJointLimitSpring (SoftJointLimitSpring c)
		{
			return new SerializedSoftJointLimitSpring (c);
		}
	}
}
