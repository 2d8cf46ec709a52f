/*
 * Produces a transformed copy of a link's mesh. When no mesh is set, update falls back to the
 * default mesh and default matrix and recovers position, rotation and scale from that matrix. It
 * then copies the mesh and bakes the TRS transform into the copy's vertices, and getMesh returns
 * that copy.
 */
using UnityEngine;
using Vectrosity;

namespace PhysicsTools
{
	[System.Serializable]
	public class LinkMesh
	{
		[HideInInspector]
		public Mesh modifiedMesh;
		[HideInInspector]
		public Matrix4x4 transform;
		[HideInInspector]
		public Mesh defaultMesh;
		[HideInInspector]
		public Material defaultMeshMaterial;
		[HideInInspector]
		public Matrix4x4 defaultTransform;

		public Mesh mesh;
		public Material meshMaterial;
		public Vector3 position;
		public Vector3 rotation;
		public Vector3 scale;

		public LinkMesh()
		{	
			mesh = null;
			position = new Vector3(0, 0, 0);
			rotation = new Vector3(0, 0, 0);
			scale = new Vector3(1, 1, 1);
			defaultTransform = new Matrix4x4();
			defaultTransform.SetTRS(position, Quaternion.Euler(rotation), scale);

			transform = new Matrix4x4();
			transform.SetTRS(position, Quaternion.Euler(rotation), scale);
		}

		public void update()
		{
			if (mesh == null)
			{
				mesh = defaultMesh;
				transform = defaultTransform;

				Quaternion q;
				Utility.MatrixToTRS(transform, out position, out q, out scale);
				rotation = q.eulerAngles;
			}

			if (mesh != null)
			{
				// Only the copy is transformed, so the source mesh keeps its vertices; each update
				// makes a fresh copy.
				modifiedMesh = Object.Instantiate(mesh);
			}
				
			if (modifiedMesh != null)
			{
				transform.SetTRS(position, Quaternion.Euler(rotation), scale);
				ScaleMesh();
			}
		}

		public void ScaleMesh()
		{
			Vector3[] verts = modifiedMesh.vertices;

			for (int i = 0; i < verts.Length; ++i)
			{
				Vector3 coord = verts[i];
				// MultiplyPoint also applies translation, e.g. position (0,1,0) with unit scale
				// moves each vertex up by 1.
				coord = transform.MultiplyPoint(coord);

				verts[i] = coord;
			}

			modifiedMesh.vertices = verts;
		}

		public Mesh getMesh()
		{
			return modifiedMesh;
		}

		public Material getMaterial()
		{
			return null;
		}

	}
}
