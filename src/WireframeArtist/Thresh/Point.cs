/*
 * A quantized mesh position plus the indices of the triangles touching it. Hashing and equality
 * use only the position, so points at the same grid spot compare equal.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace WireframeArtist.Thresh
{
	class Point: IEquatable<Point>
	{
		public List<int> triangles;

		public Position position;

		public Point(Position pos)
		{
			this.position = pos;
			this.triangles = new List<int>();
		}

		public void AddTriangle(int tri)
		{
			triangles.Add(tri);
		}

		public Vector3 vector
		{
			get { return position.vector; }
		}

		public override int GetHashCode()
		{
			return position.GetHashCode();
		}

		public bool Equals(Point p)
		{
			return p.position.Equals(position);
		}
	}
}
