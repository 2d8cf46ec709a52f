using UnityEngine;

namespace PhysicsTools
{
	/// <summary>
	/// Small maths helpers shared by the physics tools.
	/// </summary>
	public static class Utility
	{
		/// <summary>
		/// Splits a translation-rotation-scale matrix into its parts. The scale is the length of each
		/// axis column; a mirrored matrix (negative determinant) gets a negative x scale so that
		/// the rotation stays a proper rotation.
		/// </summary>
		public static void MatrixToTRS (Matrix4x4 m, out Vector3 pos, out Quaternion rot, out Vector3 scale)
		{
			Vector3 c0 = m.GetColumn (0);
			Vector3 c1 = m.GetColumn (1);
			Vector3 c2 = m.GetColumn (2);
			pos = m.GetColumn (3);

			scale = new Vector3 (c0.magnitude, c1.magnitude, c2.magnitude);
			if (Vector3.Dot (Vector3.Cross (c0, c1), c2) < 0) {
				scale.x = -scale.x;
			}

			// A zero axis leaves no direction to read; identity is the only sensible rotation then.
			if (scale.y == 0 || scale.z == 0) {
				rot = Quaternion.identity;
				return;
			}
			rot = Quaternion.LookRotation (c2 / scale.z, c1 / scale.y);
		}
	}
}
