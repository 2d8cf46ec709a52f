/*
 * Edge lookup types for a mesh. EdgeKey names an edge by its two quantized endpoints regardless of
 * their order. Edge records, for each triangle sharing that edge, the triangle index and the two
 * vertex indices that triangle uses for it. GetVerts then returns that pair for a given triangle.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace WireframeArtist.Thresh
{
	struct EdgeKey: IEquatable<EdgeKey>
	{
		public Position p0;
		public Position p1;

		public EdgeKey(Position p0, Position p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}

		public EdgeKey(Vector3 p0, Vector3 p1)
			: this(new Position(p0), new Position(p1))
		{ }

		public override int GetHashCode()
		{
			var h = 17;

			// symmetric combination of the endpoint hashes
			h = h * 486187739 + (p0.GetHashCode() + p1.GetHashCode());

			return h;
		}

		/// <summary>
		/// Matches in either endpoint order, so the reversed edge from a neighbouring triangle
		/// finds the same key.
		/// </summary>
		public bool Equals(EdgeKey e)
		{
			return (p0.Equals(e.p0) && p1.Equals(e.p1)) || (p1.Equals(e.p0) && p0.Equals(e.p1));
		}

		/// <summary>
		/// Shows only p0, as raw quantized integers.
		/// </summary>
		public override string ToString()
		{
			return "(" + p0.x + "," + p0.y + "," + p0.z + ")";
		}
	}

	class Edge: IEquatable<Edge>
	{
		public EdgeKey key;
		public List<int> triangles;
		public List<int> vertices;

		public Edge(EdgeKey key)
		{
			this.triangles = new List<int>();
			this.vertices = new List<int>();

			this.key = key;
		}

		public Position p0 { get { return key.p0; } }
		public Position p1 { get { return key.p1; } }

		/// <summary>
		/// vertices holds two entries per triangle, so the pair for entry n sits at 2n and 2n+1.
		/// </summary>
		public void AddTriangle(int tri, int v0, int v1)
		{
			triangles.Add(tri);

			vertices.Add(v0);
			vertices.Add(v1);
		}

		public override int GetHashCode()
		{
			return key.GetHashCode();
		}

		public bool Equals(Edge e)
		{
			return key.Equals(e.key);
		}

		/// <summary>
		/// Returns the pair for the first matching triangle; both stay -1 if that triangle was
		/// never added.
		/// </summary>
		public void GetVerts(int tri, out int id0, out int id1)
		{
			id0 = -1;
			id1 = -1;

			for (int n = 0; n < triangles.Count; ++n)
			{
				if (triangles[n] != tri)
					continue;

				id0 = vertices[n * 2 + 0];
				id1 = vertices[n * 2 + 1];

				break;
			}
		}
	}
}
