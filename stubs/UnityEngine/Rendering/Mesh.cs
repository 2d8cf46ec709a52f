// Stand-in for UnityEngine's Mesh and MeshFilter (vertex data held and copied as Unity does; nothing is drawn).

namespace UnityEngine
{
	public class Mesh : Object
	{
		private Vector3[] verticesValue = new Vector3[0];
		private Vector3[] normalsValue = new Vector3[0];
		private int[] trianglesValue = new int[0];
		// The filter that made this copy for itself (MeshFilter.mesh).
		internal MeshFilter owner;

		public Mesh()
		{
			name = "";
		}

		// The arrays are copies both ways, as in Unity.
		public Vector3[] vertices
		{
			get { return (Vector3[])verticesValue.Clone(); }
			set { verticesValue = (Vector3[])value.Clone(); }
		}

		public Vector3[] normals
		{
			get { return (Vector3[])normalsValue.Clone(); }
			set { normalsValue = (Vector3[])value.Clone(); }
		}

		public int[] triangles
		{
			get { return (int[])trianglesValue.Clone(); }
			set { trianglesValue = (int[])value.Clone(); }
		}
	}

	public class MeshFilter : Component
	{
		private Mesh shared;

		public Mesh sharedMesh
		{
			get { return shared; }
			set { shared = value; }
		}

		// Reading gives this filter its own copy of a mesh it does not own yet, as Unity does.
		public Mesh mesh
		{
			get
			{
				if (shared != null && !ReferenceEquals(shared.owner, this))
				{
					Mesh copy = new Mesh();
					copy.name = shared.name + " Instance";
					copy.vertices = shared.vertices;
					copy.normals = shared.normals;
					copy.triangles = shared.triangles;
					copy.owner = this;
					shared = copy;
				}
				return shared;
			}
			set { shared = value; }
		}
	}
}
