using UnityEngine;

namespace PhysicsTools
{
	/// <summary>
	/// Representation of a point on the rope (either a hanging or contact point)
	/// </summary>
	[System.Serializable]
	public class ControlPoint
	{
		/// <summary>
		/// Optional: Object
		/// </summary>
		[Tooltip("Optional: Object")]
		public GameObject obj;
		/// <summary>
		/// Position through which rope will pass... If Object is specified then it is the local to the object otherwise it is global position
		/// </summary>
		[Tooltip("Position through which rope will pass... If Object is specified then it is the local to the object otherwise it is global position")]
		public Vector3 localPos;
		/// <summary>
		/// SlackFraction: How much of the rope length should be created between two control points... If it is more than 1 then a catenary is formed between the control points
		/// </summary>
		[Tooltip("SlackFraction: How much of the rope length should be created between two control points... If it is more than 1 then a catenary is formed between the control points")]
		[Range(1f, 5f)]
		public float slackFraction;
		/// <summary>
		/// Specify whether it is attached to the control point or not
		/// </summary>
		[Tooltip("Specify whether it is attached to the control point or not")]
		public bool attached;

		public ControlPoint()
		{
			obj = null;
			slackFraction = 1f;
			attached = true;
		}

		public override string ToString()
		{
			return (obj != null ? ("Object:" + obj) : "Object: null") + ", Position: " + localPos + ", SlackFraction: " + slackFraction + ", Attached: " + attached;
		}

		public bool compare(ControlPoint rhs)
		{
			if (obj != rhs.obj || localPos != rhs.localPos || slackFraction != rhs.slackFraction || attached != rhs.attached)
				return false;
			return true;
		}

		public ControlPoint clone()
		{
			return new ControlPoint { obj = this.obj, localPos = this.localPos, slackFraction = this.slackFraction, attached = this.attached };
		}

		public Vector3 globalPos(Rope rope)
		{
			if (obj != null)
				return obj.transform.TransformPoint(localPos);
			return rope.transform.TransformPoint(localPos);
		}
	}
}
