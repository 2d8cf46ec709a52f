/*
 * A triangle stored as three vertex indices, with a unit normal cached when CalcNormal is given
 * the vertex array.
 */
using UnityEngine;

namespace WireframeArtist.Thresh
{
	struct Triangle
	{
		public int v0;
		public int v1;
		public int v2;

		public Vector3 normal;

		public Triangle(int v0, int v1, int v2)
		{
			this.v0 = v0;
			this.v1 = v1;
			this.v2 = v2;

			this.normal = new Vector3();
		}

		/// <summary>
		/// The normal follows the v0 to v1 to v2 winding. A zero-area triangle gives a zero vector.
		/// </summary>
		public void CalcNormal(Vector3[] vertices)
		{
			var v10 = vertices[v1] - vertices[v0];
			var v20 = vertices[v2] - vertices[v0];

			normal = Vector3.Cross(v10,v20).normalized;
		}

		/// <summary>
		/// 0 and 1 select v0 and v1; any other index, including negatives, selects v2.
		/// </summary>
		public int this[int i]
		{
			get { return (i == 0) ? v0 : (i == 1) ? v1 : v2; }
			set { if (i == 0) v0 = value; else if (i == 1) v1 = value; else v2 = value; }
		}
	}
}
