// Stand-in for UnityEngine's Gizmos (editor drawing: the colour is held; nothing is drawn, the spheres of a host-run gizmo pass are kept).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color = Color.white;
		private static List<Vector3> drawn;

		// Host-side helper (not Unity API): what the editor's scene view does on repaint. Sends
		// OnDrawGizmos to go's scripts and returns the centres of the spheres they drew.
		public static List<Vector3> DrawGizmos(GameObject go)
		{
			List<Vector3> pass = drawn = new List<Vector3>();
			EngineHost.SendMessage(go, "OnDrawGizmos");
			drawn = null;
			return pass;
		}

		// Outside a host-run pass (as in a player build) nothing is kept.
		public static void DrawSphere(Vector3 center, float radius)
		{
			if (drawn != null)
				drawn.Add(center);
		}
	}
}
