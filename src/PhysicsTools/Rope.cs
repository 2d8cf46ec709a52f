using System;
using System.Collections.Generic;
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

	public delegate void RopeEventHandler (object sender);

	/// <summary>
	/// A rope or chain of rigid segments laid through its control points and joined by
	/// PhysicsTools.Joint. The ends hold on to their control points when those are attached.
	/// Length is paid out or hauled in at the start (the first control point, e.g. a winch drum).
	/// </summary>
	public class Rope : MonoBehaviour
	{
		public enum RendererType
		{
			Segment	// every segment renders its own mesh
		}

		public List<ControlPoint> controlPoints = new List<ControlPoint> ();
		public SegmentProperties segmentProperties = new SegmentProperties ();
		public JointProperties jointProperties = new JointProperties ();
		public LinkMesh linkMesh = new LinkMesh ();
		public PhysicMaterial ropeMaterial;
		public RendererType rendererType = RendererType.Segment;
		public bool HideChildren = true;
		public bool kinematic = false;
		/// <summary>
		/// Length change per physics step: positive pays rope out, negative hauls it in.
		/// </summary>
		public float rate = 0f;
		public SerializedSoftJointLimitSpring startJtSpring = new SerializedSoftJointLimitSpring ();
		public SerializedSoftJointLimitSpring endJtSpring = new SerializedSoftJointLimitSpring ();
		/// <summary>
		/// Objects the rope made (its segments); they go when the rope goes.
		/// </summary>
		[HideInInspector]
		public List<GameObject> lstComponentsCreated = new List<GameObject> ();

		public event RopeEventHandler Created;
		public event RopeEventHandler Broken;
		public event RopeEventHandler Deleted;

		List<Segment> segments = new List<Segment> ();
		// For each control point, the segment boundary it sits on: 0 is the start of segment 0,
		// segments.Count the end of the last segment.
		List<int> cpBoundaries = new List<int> ();
		Joint startJoint;
		Joint endJoint;
		bool built;
		int segmentCounter;
		// Set while a broken-off part is being made, so its Awake builds nothing.
		static bool adoptingPart;

		void Awake ()
		{
			segments = new List<Segment> ();
			cpBoundaries = new List<int> ();
			lstComponentsCreated = new List<GameObject> ();
			startJoint = null;
			endJoint = null;
			built = false;
			if (!adoptingPart) {
				createRope ();
			}
		}

		void Start ()
		{
			// A rope given its control points after it woke is built now.
			if (!built) {
				createRope ();
			}
		}

		void FixedUpdate ()
		{
			if (rate != 0f) {
				changeLength (rate);
			}
		}

		void OnDestroy ()
		{
			foreach (GameObject g in lstComponentsCreated) {
				if (g != null) {
					Destroy (g);
				}
			}
			lstComponentsCreated.Clear ();
			segments.Clear ();
			if (Deleted != null) {
				Deleted (this);
			}
		}

		public List<Segment> getSegments ()
		{
			return segments;
		}

		/// <summary>
		/// Length of rope along its segments, joint overlaps left out.
		/// </summary>
		public float getLength ()
		{
			float len = 0f;
			foreach (Segment s in segments) {
				len += segmentLength (s) * effectiveFactor ();
			}
			return len;
		}

		/// <summary>
		/// Static estimate of the tension at the start: the weight of the segments plus that of a
		/// free body hanging on the attached end.
		/// </summary>
		public float getTension ()
		{
			float mass = 0f;
			foreach (Segment s in segments) {
				if (s.body != null) {
					mass += s.body.mass;
				}
			}
			if (controlPoints.Count > 0) {
				ControlPoint end = controlPoints [controlPoints.Count - 1];
				if (end.attached && end.obj != null && endJoint != null) {
					Rigidbody load = end.obj.GetComponent<Rigidbody> ();
					if (load != null && !load.isKinematic) {
						mass += load.mass;
					}
				}
			}
			return mass * Physics.gravity.magnitude;
		}

		public SoftJointLimitSpring getStartJtSpring ()
		{
			return startJtSpring;
		}

		public SoftJointLimitSpring getEndJtSpring ()
		{
			return endJtSpring;
		}

		/// <summary>
		/// Pays out (delta > 0) or hauls in (delta < 0) rope at the start. The first segment
		/// grows or shrinks; past a full segment a new one is added at the start, and a segment
		/// hauled in completely is removed. The last segment is never removed.
		/// </summary>
		public void changeLength (float delta)
		{
			if (segments.Count == 0 || delta == 0f) {
				return;
			}
			float eff = effectiveFactor ();
			float nominal = segmentProperties.properties.length * eff;
			float minimum = nominal * 0.05f;
			Vector3 start = segmentEnd (segments [0], false);
			float firstLength = segmentLength (segments [0]) * eff + delta;

			if (firstLength > nominal) {
				float extra = firstLength - nominal;
				resizeFirst (nominal, start);
				while (extra > 0f) {
					float insertLength = Mathf.Min (extra, nominal);
					insertAtStart (insertLength, start);
					extra -= insertLength;
				}
				return;
			}

			while (firstLength < minimum && segments.Count > 1) {
				Segment removed = segments [0];
				Segment next = segments [1];
				firstLength += segmentLength (next) * eff;
				segments.RemoveAt (0);
				lstComponentsCreated.Remove (removed.seg);
				Destroy (removed.seg);
				next.prev = null;
				for (int i = 1; i < cpBoundaries.Count; i++) {
					cpBoundaries [i] = Mathf.Max (0, cpBoundaries [i] - 1);
				}
				// The next segment takes the hauled-in one's place at the start.
				next.seg.transform.position += start - segmentEnd (next, false);
				attachStart ();
			}
			resizeFirst (Mathf.Max (firstLength, minimum), start);
		}

		/// <summary>
		/// Breaks the joint at the given fraction (0..1) of the segments. The segments past it
		/// become a second rope, which takes the end attachment and the listeners of this one.
		/// </summary>
		public void breakRope (float fraction)
		{
			int n = segments.Count;
			if (n < 2) {
				return;
			}
			int breakIndex = Mathf.Clamp ((int)(fraction * (n - 1)), 0, n - 2);
			Segment a = segments [breakIndex];
			Segment b = segments [breakIndex + 1];
			if (a.next != null && a.next.joint != null) {
				Destroy (a.next.joint);
			}
			a.next = null;
			b.prev = null;
			Vector3 breakPoint = segmentEnd (a, true);

			GameObject go = new GameObject (gameObject.name + "_part");
			Rope part;
			adoptingPart = true;
			try {
				part = go.AddComponent<Rope> ();
			} finally {
				adoptingPart = false;
			}
			part.segmentProperties = segmentProperties;
			part.jointProperties = jointProperties;
			part.linkMesh = linkMesh;
			part.ropeMaterial = ropeMaterial;
			part.rendererType = rendererType;
			part.HideChildren = HideChildren;
			part.kinematic = kinematic;
			part.startJtSpring = startJtSpring;
			part.endJtSpring = endJtSpring;
			part.Created = Created;
			part.Broken = Broken;
			part.Deleted = Deleted;

			part.segments = segments.GetRange (breakIndex + 1, n - breakIndex - 1);
			segments.RemoveRange (breakIndex + 1, n - breakIndex - 1);
			foreach (Segment s in part.segments) {
				lstComponentsCreated.Remove (s.seg);
				part.lstComponentsCreated.Add (s.seg);
			}

			// Control points past the break go with the part; each side gets a loose end there.
			part.controlPoints = new List<ControlPoint> ();
			part.cpBoundaries = new List<int> ();
			List<ControlPoint> kept = new List<ControlPoint> ();
			List<int> keptBoundaries = new List<int> ();
			for (int i = 0; i < controlPoints.Count; i++) {
				int boundary = i < cpBoundaries.Count ? cpBoundaries [i] : n;
				if (boundary <= breakIndex) {
					kept.Add (controlPoints [i]);
					keptBoundaries.Add (boundary);
				} else {
					if (part.controlPoints.Count == 0 && boundary > breakIndex + 1) {
						part.controlPoints.Add (looseEnd (part, breakPoint));
						part.cpBoundaries.Add (0);
					}
					part.controlPoints.Add (controlPoints [i]);
					part.cpBoundaries.Add (boundary - (breakIndex + 1));
				}
			}
			kept.Add (looseEnd (this, breakPoint));
			keptBoundaries.Add (breakIndex + 1);
			controlPoints = kept;
			cpBoundaries = keptBoundaries;

			part.endJoint = endJoint;
			endJoint = null;
			part.built = true;

			if (Broken != null) {
				Broken (this);
			}
			if (part.Created != null) {
				part.Created (part);
			}
		}

		void createRope ()
		{
			SegmentPropertiesBase props = segmentProperties != null ? segmentProperties.properties : null;
			if (controlPoints == null || controlPoints.Count < 2 ||
			    !(props is SegmentPropertiesCylinder || props is SegmentPropertiesBox)) {
				return;
			}
			linkMesh.update ();
			float eff = effectiveFactor ();
			float nominal = props.length * eff;

			// Boundary points of the segments, span by span.
			List<Vector3> pts = new List<Vector3> ();
			pts.Add (controlPoints [0].globalPos (this));
			cpBoundaries.Add (0);
			for (int k = 0; k + 1 < controlPoints.Count; k++) {
				Vector3 a = controlPoints [k].globalPos (this);
				Vector3 b = controlPoints [k + 1].globalPos (this);
				float len = Vector3.Distance (a, b) * Mathf.Max (1f, controlPoints [k].slackFraction);
				int count = Mathf.Max (1, Mathf.RoundToInt (len / nominal));
				appendSpan (pts, a, b, len, count);
				cpBoundaries.Add (pts.Count - 1);
			}

			for (int i = 0; i + 1 < pts.Count; i++) {
				Vector3 d = pts [i + 1] - pts [i];
				float chord = d.magnitude;
				Vector3 dir = chord > 0f ? d / chord : Vector3.up;
				// Keep a usable length where two control points coincide.
				float effLen = Mathf.Max (chord, nominal * 0.05f);
				Segment s = new Segment (nextSegmentName (), effLen / eff, (pts [i] + pts [i + 1]) * 0.5f,
					Quaternion.FromToRotation (Vector3.up, dir), props, this);
				segments.Add (s);
				if (i > 0) {
					join (segments [i - 1], s, twist (i));
				}
			}

			attachStart ();
			attachEnd ();
			for (int k = 1; k + 1 < controlPoints.Count; k++) {
				ControlPoint cp = controlPoints [k];
				if (cp.attached && cpBoundaries [k] < segments.Count) {
					GameObject seg = segments [cpBoundaries [k]].seg;
					new Joint (seg, cp.obj, cp.globalPos (this), seg.transform.up, jointProperties, this, 2);
				}
			}

			built = true;
			if (Created != null) {
				Created (this);
			}
		}

		// Adds count points after a along a path of length len to b: straight when taut, else
		// sagging along gravity as a parabola stretched to that length.
		void appendSpan (List<Vector3> pts, Vector3 a, Vector3 b, float len, int count)
		{
			Vector3 sag = sagDirection (a, b);
			float h = 0f;
			if (len > Vector3.Distance (a, b) * 1.0001f) {
				float lo = 0f, hi = len;
				for (int it = 0; it < 40; it++) {
					float mid = (lo + hi) * 0.5f;
					if (pathLength (a, b, sag, mid) < len) {
						lo = mid;
					} else {
						hi = mid;
					}
				}
				h = (lo + hi) * 0.5f;
			}
			float total = pathLength (a, b, sag, h);
			int samples = 32 * count;
			Vector3 prev = a;
			float walked = 0f;
			int next = 1;
			for (int i = 1; i <= samples && next < count; i++) {
				Vector3 p = pathPoint (a, b, sag, h, (float)i / samples);
				float step = Vector3.Distance (prev, p);
				while (next < count && step > 0f && walked + step >= total * next / count) {
					float t = (total * next / count - walked) / step;
					pts.Add (Vector3.Lerp (prev, p, t));
					next++;
				}
				walked += step;
				prev = p;
			}
			while (next < count) {
				pts.Add (Vector3.Lerp (a, b, (float)next / count));
				next++;
			}
			pts.Add (b);
		}

		static Vector3 pathPoint (Vector3 a, Vector3 b, Vector3 sag, float h, float t)
		{
			return Vector3.Lerp (a, b, t) + sag * (4f * h * t * (1f - t));
		}

		static float pathLength (Vector3 a, Vector3 b, Vector3 sag, float h)
		{
			const int samples = 64;
			float len = 0f;
			Vector3 prev = a;
			for (int i = 1; i <= samples; i++) {
				Vector3 p = pathPoint (a, b, sag, h, (float)i / samples);
				len += Vector3.Distance (prev, p);
				prev = p;
			}
			return len;
		}

		// Gravity's direction across the span; sideways if the span is vertical.
		static Vector3 sagDirection (Vector3 a, Vector3 b)
		{
			Vector3 g = Physics.gravity.sqrMagnitude > 0f ? Physics.gravity.normalized : Vector3.down;
			Vector3 d = b - a;
			if (d.sqrMagnitude < 1e-8f) {
				return g;
			}
			d.Normalize ();
			Vector3 s = g - d * Vector3.Dot (g, d);
			if (s.sqrMagnitude < 1e-6f) {
				s = Vector3.Cross (d, Vector3.right);
				if (s.sqrMagnitude < 1e-6f) {
					s = Vector3.Cross (d, Vector3.forward);
				}
			}
			return s.normalized;
		}

		void join (Segment a, Segment b, Quaternion twistOffset)
		{
			Joint j = new Joint (a, b, jointProperties, segmentProperties.properties, twistOffset);
			a.next = j;
			b.prev = j;
		}

		void attachStart ()
		{
			startJoint = null;
			if (segments.Count == 0 || controlPoints.Count == 0 || !controlPoints [0].attached) {
				return;
			}
			ControlPoint cp = controlPoints [0];
			GameObject seg = segments [0].seg;
			startJoint = new Joint (seg, cp.obj, segmentEnd (segments [0], false), seg.transform.up, jointProperties, this, 0);
		}

		void attachEnd ()
		{
			endJoint = null;
			if (segments.Count == 0 || controlPoints.Count == 0 || !controlPoints [controlPoints.Count - 1].attached) {
				return;
			}
			ControlPoint cp = controlPoints [controlPoints.Count - 1];
			Segment last = segments [segments.Count - 1];
			endJoint = new Joint (last.seg, cp.obj, segmentEnd (last, true), last.seg.transform.up, jointProperties, this, 1);
		}

		// Adds a segment of effective length effLen at the start, pushing the old first one along.
		void insertAtStart (float effLen, Vector3 start)
		{
			float eff = effectiveFactor ();
			Segment old = segments [0];
			Vector3 dir = old.seg.transform.up;
			old.seg.transform.position += dir * effLen;
			if (startJoint != null && startJoint.joint != null) {
				Destroy (startJoint.joint);
			}
			// Twisted back by one step, so the old first segment keeps its twist to the new one.
			Quaternion q = old.seg.transform.rotation * Quaternion.Inverse (twist (1));
			Segment s = new Segment (nextSegmentName (), effLen / eff, start + dir * (effLen * 0.5f), q,
				segmentProperties.properties, this);
			segments.Insert (0, s);
			join (s, old, Quaternion.identity);
			for (int i = 1; i < cpBoundaries.Count; i++) {
				cpBoundaries [i]++;
			}
			attachStart ();
		}

		// Sets the first segment's length, its start staying at start.
		void resizeFirst (float effLen, Vector3 start)
		{
			Segment first = segments [0];
			setSegmentLength (first, effLen / effectiveFactor ());
			first.seg.transform.position = start + first.seg.transform.up * (effLen * 0.5f);
		}

		ControlPoint looseEnd (Rope owner, Vector3 worldPos)
		{
			return new ControlPoint { obj = null, localPos = owner.transform.InverseTransformPoint (worldPos), attached = false };
		}

		// Share of a segment's length between its two joint anchors.
		float effectiveFactor ()
		{
			return 1f - jointProperties.offsetScale;
		}

		// Half the height of the segment's primitive in its own units (capsule 2, cube 1).
		float localHalfHeight ()
		{
			return segmentProperties.properties is SegmentPropertiesCylinder ? 1f : 0.5f;
		}

		float segmentLength (Segment s)
		{
			return s.seg.transform.localScale.y * localHalfHeight () * 2f;
		}

		void setSegmentLength (Segment s, float len)
		{
			Vector3 scale = s.seg.transform.localScale;
			scale.y = len / (localHalfHeight () * 2f);
			s.seg.transform.localScale = scale;
		}

		// The world point where the segment joins its neighbour on the top (+y) or bottom side.
		Vector3 segmentEnd (Segment s, bool top)
		{
			float y = localHalfHeight () * effectiveFactor ();
			return s.seg.transform.TransformPoint (new Vector3 (0f, top ? y : -y, 0f));
		}

		Quaternion twist (int steps)
		{
			return Quaternion.AngleAxis (jointProperties.twistOffsetDeg * steps, Vector3.up);
		}

		string nextSegmentName ()
		{
			segmentCounter++;
			return gameObject.name + "_segment_" + segmentCounter;
		}
	}
}
