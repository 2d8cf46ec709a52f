using System;
using UnityEngine;

namespace PhysicsTools
{
	internal class SCapsulePos
	{
		public Vector3 vPos;
		public Vector3 vDir;
		public Vector3 vPrevPos;
		public Vector3 vPrevDir;
		public float fLen;

		public SCapsulePos ()
		{
			vPos = new Vector3 (0.0f, 0.0f, 0.0f);
			vDir = new Vector3 (0.0f, 0.0f, 0.0f);
			vPrevPos = new Vector3 (0.0f, 0.0f, 0.0f);
			vPrevDir = new Vector3 (0.0f, 0.0f, 0.0f);
			fLen = 0.0f;
		}
	}
	
	[Serializable]
	public class PosOri
	{
		public Vector3 pos;
		public Quaternion rot;

		public PosOri (Vector3 p, Quaternion q)
		{
			pos = p;
			rot = q;
		}
	}

	/// <summary>
	/// One rigid link of a rope, joined to its neighbours through prev and next.
	/// </summary>
	public class Segment
	{
		public GameObject seg;
		public Rigidbody body;
		public Joint prev;
		public Joint next;

		public Segment (string name, float len, Vector3 pos, Quaternion q, 
				SegmentPropertiesBase segProperties, Rope r)
		{
			// Only cylinder and box properties build anything; any other type leaves seg and body
			// null.
			if (segProperties is SegmentPropertiesCylinder) {
				SegmentPropertiesCylinder p = (SegmentPropertiesCylinder)segProperties;
				float radius = p.radius;
				seg = GameObject.CreatePrimitive (PrimitiveType.Capsule);
				seg.GetComponent<CapsuleCollider> ().sharedMaterial = r.ropeMaterial;
				// Recorded in the rope's created list.
				r.lstComponentsCreated.Add (seg);
				seg.hideFlags = r.HideChildren ? HideFlags.HideInHierarchy : HideFlags.None;
				seg.GetComponent<MeshRenderer> ().enabled = r.rendererType == Rope.RendererType.Segment;
				// Store mesh and material before modifying the scale
				r.linkMesh.defaultMesh = seg.GetComponent<MeshFilter> ().sharedMesh;
				r.linkMesh.defaultMeshMaterial = seg.GetComponent<MeshRenderer> ().sharedMaterial;
				r.linkMesh.defaultTransform = Matrix4x4.identity;
				// A custom link mesh replaces the primitive's mesh and material only when getMesh
				// returns one.
				if (r.linkMesh.getMesh () != null) {
					seg.GetComponent<MeshFilter> ().sharedMesh = r.linkMesh.getMesh ();
					seg.GetComponent<MeshRenderer> ().sharedMaterial = r.linkMesh.meshMaterial;
				}

				seg.name = name;
				// Unity's capsule is 2 units tall and 1 wide, so this gives diameter 2r and height
				// len, e.g. r 0.1 and len 1 give scale (0.2, 0.5, 0.2).
				seg.transform.localScale = new Vector3 (radius * 2, len / 2, radius * 2);
				seg.transform.localPosition = pos;
				seg.transform.localRotation = q;
				body = seg.AddComponent<Rigidbody> ();
				// Caps spin at 1 rad/s.
				body.maxAngularVelocity = 1f;
				body.angularDrag = p.angularDamping;
				body.drag = p.linearDamping;
				// Mass uses the properties' length, not len, so every segment gets the same mass,
				// e.g. 10 * 1 = 10.
				body.mass = p.massPerUnitLength * p.length;
				body.solverIterations = p.solverCount;
				// Kinematic bodies follow their transforms and ignore forces.
				body.isKinematic = r.kinematic;
			} else if (segProperties is SegmentPropertiesBox) {
				SegmentPropertiesBox p = (SegmentPropertiesBox)segProperties;
				seg = GameObject.CreatePrimitive (PrimitiveType.Cube);
				r.lstComponentsCreated.Add (seg);
				seg.GetComponent<MeshRenderer> ().enabled = r.rendererType == Rope.RendererType.Segment;
				seg.GetComponent<BoxCollider> ().sharedMaterial = r.ropeMaterial;

				// Store mesh and material before modifying the scale
				r.linkMesh.defaultMesh = seg.GetComponent<MeshFilter> ().sharedMesh;
				r.linkMesh.defaultMeshMaterial = seg.GetComponent<MeshRenderer> ().sharedMaterial;
				r.linkMesh.defaultTransform = Matrix4x4.identity; // no transformation to make in this primitive case
				if (r.linkMesh.getMesh () != null) {
					// change mesh and materials if primitive is changed for a custom mesh link
					seg.GetComponent<MeshFilter> ().sharedMesh = r.linkMesh.getMesh ();
					seg.GetComponent<MeshRenderer> ().sharedMaterial = r.linkMesh.meshMaterial;
				}

				seg.hideFlags = r.HideChildren ? HideFlags.HideInHierarchy : HideFlags.None;
				seg.name = name;
				// The unit cube needs no halving; the scale equals width × len × height.
				seg.transform.localScale = new Vector3 (p.width, len, p.height);
				seg.transform.localPosition = pos;
				seg.transform.localRotation = q;
				body = seg.AddComponent<Rigidbody> ();
				body.angularDrag = p.angularDamping;
				body.drag = p.linearDamping;
				body.maxAngularVelocity = 1f;
				body.mass = p.massPerUnitLength * p.length;
				body.solverIterations = p.solverCount;
				body.isKinematic = r.kinematic;
			}
		}
	}

	// Used with bones, where the bone transform should coincide with the segment transform
	internal class BoneSegment : Segment
	{
		public GameObject bone;

		public Matrix4x4 initTransform;

		public BoneSegment (string name, float len, Vector3 pos, Quaternion q, 
				SegmentPropertiesBase segProperties, Rope r, GameObject b)
			: base(name, len, pos, q, segProperties, r)
		{
			// The coordinates of the seg in the bone's CS
			bone = b;
			// Maps bone-local coordinates into segment-local ones, captured once at creation.
			// Combining it with the segment's later transform places the bone.
			initTransform = seg.transform.worldToLocalMatrix * bone.transform.localToWorldMatrix;
		}
	}
}
