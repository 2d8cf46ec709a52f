/*
 * Quantized 3D position used as an exact key for matching vertices. Each coordinate is multiplied
 * by 100000 and stored as a long.
 */
using UnityEngine;
using System;

namespace WireframeArtist.Thresh
{
	struct Position: IEquatable<Position>
	{
		public long x;
		public long y;
		public long z;

		const int scaleFactor = 100000;

		/// <summary>
		/// The cast truncates toward zero, so 0.123456 gives 12345 and -0.123456 gives -12345.
		/// </summary>
		public Position(Vector3 pos)
		{
			x = (long)(pos.x * scaleFactor);
			y = (long)(pos.y * scaleFactor);
			z = (long)(pos.z * scaleFactor);
		}

		public Vector3 vector
		{
			// The longs become floats before the division, so the truncated part is lost and large
			// values lose precision.
			get { return new Vector3(x, y, z) / scaleFactor; }
		}

		public override int GetHashCode()
		{
			int hash = 17;

			hash = hash * 486187739 + x.GetHashCode();
			hash = hash * 486187739 + y.GetHashCode();
			hash = hash * 486187739 + z.GetHashCode();

			return hash;
		}

		public bool Equals(Position p)
		{
			return x == p.x && y == p.y && z == p.z;
		}
	}
}
