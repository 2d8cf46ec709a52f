/*
 * Builds the rope demo's scenes in code and checks each demo's key controls by driving the engine
 * frame by frame. RopeScenes sets up a camera, ground, canvas and help text, creates ropes from
 * control points, and hands the help text and other objects to that scene's events component. Each
 * test first calls TestHost.Begin to reset the engine, then builds a scene and steps the engine so
 * the ropes build their segments. It then presses keys through Hold and runs simulated seconds,
 * checking segments, lengths, joints, torques and console output.
 */
using System.Collections.Generic;
using System.Linq;
using PhysicsTools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rope demo's scenes, built in code as the demo scenes hold them.</summary>
static class RopeScenes
{
	/// <summary>
	/// The defaults give an attached point with slack fraction 1, and no object means the point is
	/// not tied to any game object.
	/// </summary>
	public static ControlPoint Cp (Vector3 pos, GameObject obj = null, bool attached = true, float slack = 1f)
	{
		return new ControlPoint { obj = obj, localPos = pos, attached = attached, slackFraction = slack };
	}

	/// <summary>A rope object; it wakes (and builds) when active is true, as a loaded scene's rope does.</summary>
	public static Rope Rope (string name, bool box, bool active, params ControlPoint[] cps)
	{
		GameObject go = new GameObject (name);
		// The object is switched off before the Rope is added, so the rope cannot wake and build
		// before its control points and segment type are set.
		go.SetActive (false);
		Rope r = go.AddComponent<Rope> ();
		if (box)
			r.segmentProperties.setType (SegmentProperties.Type.BOX);
		r.controlPoints = new List<ControlPoint> (cps);
		// Ropes created with active false build only when the caller activates them, which lets a
		// test subscribe to Created or change the joint type first.
		go.SetActive (active);
		return r;
	}

	/// <summary>Camera, ground, canvas; returns the help text.</summary>
	public static Text Common ()
	{
		GameObject cam = Scenes.Obj ("Main Camera", null, typeof(Camera));
		// Camera.main looks up the MainCamera tag, so without this tag the camera would not be
		// found.
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3 (0, 4, -12);
		GameObject ground = GameObject.CreatePrimitive (PrimitiveType.Cube);
		ground.name = "Ground";
		ground.transform.position = new Vector3 (0, -0.5f, 0);
		// A 1-unit-thick cube centred at y = -0.5 puts the ground's top face at y = 0.
		ground.transform.localScale = new Vector3 (40, 1, 40);
		Scenes.Canvas ("Canvas");
		// The canvas must exist first, because Status looks it up by the name "Canvas".
		return Status ("Help");
	}

	public static Text Status (string name)
	{
		// The text sits at the canvas centre at 300 by 200. GameObject.Find returns null when no
		// Canvas has been built, so Common must run before this.
		return Scenes.UI (name, GameObject.Find ("Canvas").transform, Vector2.zero, new Vector2 (300, 200), typeof(Text)).GetComponent<Text> ();
	}

	public static void Scene1 ()
	{
		Text help = Common ();
		// Two ropes 2 units apart in z are built: a plain one and a box-segment chain, each with a
		// starting slack fraction of 1.2 and an EventHandler.
		Rope ("Rope", false, true, Cp (new Vector3 (-3, 6, 0), null, true, 1.2f), Cp (new Vector3 (3, 6, 0))).gameObject.AddComponent<EventHandler> ();
		Rope ("Chain", true, true, Cp (new Vector3 (-3, 6, 2), null, true, 1.2f), Cp (new Vector3 (3, 6, 2))).gameObject.AddComponent<EventHandler> ();
		Scenes.Obj ("Events", null, typeof(Scene1Events)).GetComponent<Scene1Events> ().txtHelp = help;
	}

	public static void Scene2 (float bottom)
	{
		Text help = Common ();
		// The rope hangs from y = 8 to a loose end at the given height. With bottom = 6 it is 2
		// units long, which the tests expect to give two segments.
		Rope ("Rope", false, true, Cp (new Vector3 (0, 8, 0)), Cp (new Vector3 (0, bottom, 0), null, false));
		Scenes.Obj ("Events", null, typeof(Scene2Events)).GetComponent<Scene2Events> ().txtHelp = help;
	}

	public static void Scene3 ()
	{
		Text help = Common ();
		Rope ("MainRope", false, true, Cp (new Vector3 (-4, 6, 0)), Cp (new Vector3 (4, 6, 0)));
		// Prefabs live under an inactive root: Instantiate copies them.
		GameObject prefabs = new GameObject ("Prefabs");
		prefabs.SetActive (false);
		GameObject lamp = new GameObject ("Lamp");
		lamp.transform.SetParent (prefabs.transform, false);
		// The wire's two points are both unattached and 2 units apart. It is built inactive and
		// turned on only once it sits under the inactive root, so it does not build here, while
		// copies of the lamp carry it as active.
		Rope wire = Rope ("Wire", false, false, Cp (Vector3.zero, null, false), Cp (new Vector3 (0, -2, 0), null, false));
		wire.transform.SetParent (lamp.transform, false);
		wire.gameObject.SetActive (true);
		Scene3Events events = Scenes.Obj ("Events", null, typeof(Scene3Events)).GetComponent<Scene3Events> ();
		events.txtHelp = help;
		events.prefab = lamp;
	}

	public static Winch Scene4 ()
	{
		Text help = Common ();
		GameObject drum = GameObject.CreatePrimitive (PrimitiveType.Cylinder);
		drum.name = "Winch";
		drum.transform.position = new Vector3 (0, 10, 0);
		Winch winch = drum.AddComponent<Winch> ();
		winch.radius = 0.5f;
		winch.inertia = 10f;
		winch.maxRPM = 60f;
		winch.minRopeLength = 2f;
		winch.maxRopeLength = 9f;
		winch.brakeForce = 2000f;
		GameObject load = GameObject.CreatePrimitive (PrimitiveType.Cube);
		load.name = "Load";
		load.transform.position = new Vector3 (0, 3, 0);
		load.AddComponent<Rigidbody> ().mass = 20f;
		// The rope joins a point on the drum to a point on the 20 kg load. The winch needs this
		// rope to turn tension into torque.
		winch.rope = Rope ("Rope", false, true, Cp (new Vector3 (0, -1, 0), drum), Cp (new Vector3 (0, 0.5f, 0), load));
		Scene4Events events = Scenes.Obj ("Events", null, typeof(Scene4Events)).GetComponent<Scene4Events> ();
		events.txtHelp = help;
		// The status text is a second text under the same canvas, where the winch events write
		// their torques.
		events.txtStatus = Status ("Status");
		events.winch = winch;
		return winch;
	}

	public static void Scene5 ()
	{
		Text help = Common ();
		GameObject cube = GameObject.CreatePrimitive (PrimitiveType.Cube);
		cube.name = "Cube";
		cube.transform.position = new Vector3 (0, 1, 0);
		// The rope runs from the cube at (0, 1, 0) to a fixed point at (5, 1, 0), so it starts 5
		// units apart with slack fraction 1.5.
		Rope rope = Rope ("Rope", false, true, Cp (Vector3.zero, cube, true, 1.5f), Cp (new Vector3 (5, 1, 0)));
		cube.AddComponent<MoveCube> ().rope = rope;
		Scene5Events events = Scenes.Obj ("Events", null, typeof(Scene5Events)).GetComponent<Scene5Events> ();
		events.txtHelp = help;
		events.cube = cube;
	}
}

public class RopeDemoTests
{
	static void Hold (KeyCode key, int frames)
	{
		// The key is held for the given number of frames, then released with one more frame. So
		// Hold (key, 1) is one pressed frame plus a release frame.
		Input.SetKey (key, true);
		for (int i = 0; i < frames; i++)
			EngineHost.Step ();
		Input.SetKey (key, false);
		EngineHost.Step ();
	}

	static Rope Find (string name)
	{
		// This throws if no object has the name, so it is only used after the scene has been
		// built.
		return GameObject.Find (name).GetComponent<Rope> ();
	}

	[Fact]
	public void Scene1_B_BreaksARandomRope ()
	{
		TestHost.Begin ();
		RopeScenes.Scene1 ();
		EngineHost.Step ();
		// The totals are taken before the break, keyed by rope name. Scene 1's names are unique,
		// so ToDictionary cannot meet a duplicate key.
		int before = Object.FindObjectsOfType<Rope> ().Sum (r => r.getSegments ().Count);
		Dictionary<string, List<Segment>> segs = Object.FindObjectsOfType<Rope> ().ToDictionary (r => r.name, r => new List<Segment> (r.getSegments ()));
		Dictionary<string, float> lengths = Object.FindObjectsOfType<Rope> ().ToDictionary (r => r.name, r => r.getLength ());
		Dictionary<string, ControlPoint> ends = Object.FindObjectsOfType<Rope> ().ToDictionary (r => r.name, r => r.controlPoints.Last ());
		// B breaks one rope picked at random. The test finds the broken rope by the "_part" suffix
		// instead of assuming which rope it was.
		Hold (KeyCode.B, 1);
		Rope[] ropes = Object.FindObjectsOfType<Rope> ();
		// The result is the two original ropes plus one new part.
		Assert.Equal (3, ropes.Length);
		Assert.Single (ropes, r => r.name.EndsWith ("_part") && r.getSegments ().Count > 0);
		Assert.Equal (before, ropes.Sum (r => r.getSegments ().Count));
		// The broken rope keeps the segments up to the break, unjoined there and with a loose end;
		// the part takes the rest and the end control point.
		Rope part = ropes.Single (r => r.name.EndsWith ("_part"));
		Rope rope = ropes.Single (r => r.name + "_part" == part.name);
		Segment last = rope.getSegments ().Last ();
		// Joined in order, the two ropes' segments must match the segments from before the break
		// exactly, so no segment is lost or reordered.
		Assert.Equal (segs [rope.name], rope.getSegments ().Concat (part.getSegments ()));
		Assert.Null (last.next);
		Assert.DoesNotContain (last.seg.GetComponents<ConfigurableJoint> (), j => j.connectedBody == part.getSegments () [0].body);
		Assert.False (rope.controlPoints.Last ().attached);
		Assert.Same (ends [rope.name], part.controlPoints.Last ());
		// The two pieces together keep the original length to three decimals.
		Assert.Equal (lengths [rope.name], rope.getLength () + part.getLength (), 3);
		Assert.Contains ("Rope Broken", TestHost.Output);
		Assert.Contains ("Rope Created", TestHost.Output);
	}

	[Fact]
	public void Scene2_IDS_ChangeLengthPerFixedUpdate ()
	{
		TestHost.Begin ();
		RopeScenes.Scene2 (2);
		EngineHost.Step ();
		Rope rope = Find ("Rope");
		float start = rope.getLength ();
		int segments = rope.getSegments ().Count;
		Hold (KeyCode.I, 1);
		EngineHost.Run (2f);
		Assert.Equal (0.01f, rope.rate);
		Assert.InRange (rope.getLength () - start, 0.95f, 1.1f);
		Assert.True (rope.getSegments ().Count > segments);
		Hold (KeyCode.S, 1);
		// S stops the change, so the length must hold to four decimals for a whole second.
		float held = rope.getLength ();
		EngineHost.Run (1f);
		Assert.Equal (held, rope.getLength (), 4);
		Hold (KeyCode.D, 1);
		EngineHost.Run (1f);
		// D hauls rope in, about half a unit in the second that follows.
		Assert.InRange (held - rope.getLength (), 0.45f, 0.55f);
		// Hauling in goes on past the demo's two-segment check (made only at the key press): segments
		// come off the start down to the last one, and their bodies go.
		EngineHost.Run (13f);
		Assert.Single (rope.getSegments ());
		// Only the last segment's body is left in the scene.
		Assert.Single (Object.FindObjectsOfType<Rigidbody> ());
	}

	[Fact]
	public void Scene2_D_IgnoredAtTwoSegments ()
	{
		TestHost.Begin ();
		RopeScenes.Scene2 (6);
		EngineHost.Step ();
		Assert.Equal (2, Find ("Rope").getSegments ().Count);
		Hold (KeyCode.D, 1);
		// The rope has only two segments, so D is refused and the rate stays zero.
		Assert.Equal (0f, Find ("Rope").rate);
	}

	[Fact]
	public void Scene3_I_HangsPrefabs_D_DeletesOne ()
	{
		TestHost.Begin ();
		RopeScenes.Scene3 ();
		EngineHost.Step ();
		// The main rope's bodies are recorded so that each wire's anchor can be checked against
		// them.
		List<Rigidbody> main = Find ("MainRope").getSegments ().Select (s => s.body).ToList ();
		for (int i = 0; i < 3; i++)
			Hold (KeyCode.I, 1);
		// Wires are found by having a parent. The main rope has none, and the prefab's own wire
		// sits under the inactive root, so FindObjectsOfType skips it.
		Rope[] wires = Object.FindObjectsOfType<Rope> ().Where (r => r.transform.parent != null).ToArray ();
		Assert.Equal (3, wires.Length);
		List<Rigidbody> held = wires.Select (w => w.getSegments () [0].seg.GetComponent<FixedJoint> ().connectedBody).ToList ();
		Assert.All (held, b => Assert.Contains (b, main));
		// Each of the three lamps hangs from a different segment of the main rope.
		Assert.Equal (3, held.Distinct ().Count ());
		Hold (KeyCode.D, 1);
		Assert.Equal (2, Object.FindObjectsOfType<Rope> ().Count (r => r.transform.parent != null));
		// After D removes one lamp, exactly one FixedJoint goes with it.
		Assert.Equal (2, Object.FindObjectsOfType<FixedJoint> ().Length);
	}

	[Fact]
	public void Scene4_Keys_ChangeTorques_WinchPaysRopeWithinLimits ()
	{
		TestHost.Begin ();
		Winch winch = RopeScenes.Scene4 ();
		Rope rope = winch.rope;
		EngineHost.Run (0.5f);
		float start = rope.getLength ();
		// After half a second of settling, the tension torque must equal the rope tension times
		// the 0.5 radius, to two decimals.
		Assert.Equal (rope.getTension () * winch.radius, winch.tensionTorque, 2);
		Text status = GameObject.Find ("Status").GetComponent<Text> ();
		Assert.Contains ("Brake Torque: 1000.00", status.text);
		// Heave torque above the tension's torque hauls rope in, down to the minimum length.
		Hold (KeyCode.Q, 40);
		// Holding Q for 40 frames raises the heave torque to 2000.
		Assert.Equal (2000f, winch.heaveTorque);
		EngineHost.Run (4f);
		// Hauling stops within 0.1 below the 2-unit minimum length.
		Assert.InRange (rope.getLength (), winch.minRopeLength - 0.1f, winch.minRopeLength);
		Assert.Contains ("Heave Torque: 2000.00", status.text);
		// No heave, no brake: the load's weight pays rope out, up to the maximum length.
		Hold (KeyCode.A, 45);
		// A clears the heave torque and D clears the brake, so the load is free to fall.
		Hold (KeyCode.D, 45);
		Assert.Equal (0f, winch.heaveTorque);
		Assert.Equal (0f, winch.brakeForce);
		EngineHost.Run (6f);
		// Paying out stops within 0.1 above the 9-unit maximum.
		Assert.InRange (rope.getLength (), winch.maxRopeLength, winch.maxRopeLength + 0.1f);
		Assert.True (start < winch.maxRopeLength);
		Hold (KeyCode.E, 2);
		Assert.Equal (100f, winch.brakeForce);
		winch.heaveTorque = 9990f;
		Hold (KeyCode.Q, 1);
		// One press starting from 9990 ends at exactly 10000.
		Assert.Equal (10000f, winch.heaveTorque);
		Assert.Contains ("Tension Torque: " + winch.tensionTorque.ToString ("0.00"), status.text);
	}

	[Fact]
	public void Scene5_FBS_MoveCube_RopePaysOutAsSlackRunsOut ()
	{
		TestHost.Begin ();
		RopeScenes.Scene5 ();
		EngineHost.Step ();
		Rope rope = Find ("Rope");
		GameObject cube = GameObject.Find ("Cube");
		float start = rope.getLength ();
		Hold (KeyCode.F, 1);
		// F starts the cube moving left at 1 unit per second.
		Assert.Equal (new Vector3 (-1, 0, 0), cube.GetComponent<MoveCube> ().velocity);
		EngineHost.Run (5f);
		float dist = Vector3.Distance (cube.transform.position, new Vector3 (5, 1, 0));
		Assert.True (dist > 9.5f);
		Assert.True (rope.getLength () > start + 1.5f);
		// Over 5 s the cube moves about 5 units away from the fixed end, and the rope pays out to
		// stay about one unit longer than that distance.
		Assert.InRange (rope.getLength () - dist, 0.9f, 1.1f);
		Hold (KeyCode.S, 1);
		Assert.Equal (Vector3.zero, cube.GetComponent<MoveCube> ().velocity);
		Hold (KeyCode.B, 1);
		float len = rope.getLength ();
		EngineHost.Run (1f);
		// After S stops the cube, B reverses it. Moving back does not change the rope's length
		// within the next second.
		Assert.Equal (new Vector3 (1, 0, 0), cube.GetComponent<MoveCube> ().velocity);
		Assert.Equal (len, rope.getLength (), 4);
	}

	[Fact]
	public void Rope_BuildsJoinedSegmentsBetweenControlPoints ()
	{
		TestHost.Begin ();
		Rope rope = RopeScenes.Rope ("Rope", false, false, RopeScenes.Cp (new Vector3 (0, 5, 0)), RopeScenes.Cp (new Vector3 (5, 5, 0), null, false));
		int created = 0;
		// The handler is added before the rope is activated, so the single Created event raised by
		// the build is counted.
		rope.Created += s => created++;
		rope.gameObject.SetActive (true);
		List<Segment> segs = rope.getSegments ();
		Assert.Equal (1, created);
		Assert.Equal (5, segs.Count);
		Assert.Equal (5f, rope.getLength (), 3);
		Assert.True (segs.All (s => s.seg.GetComponent<CapsuleCollider> () != null && s.body.mass == 10f));
		for (int i = 0; i + 1 < segs.Count; i++)
			Assert.Same (segs [i + 1].body, segs [i].next.joint.connectedBody);
		// Five segments over 5 units put the first one's centre at x = 0.5, halfway along its
		// 1-unit length.
		Assert.Equal (new Vector3 (0.5f, 5, 0), segs [0].seg.transform.position);
		// The attached start holds on to the world; the loose end has no joint.
		Assert.Equal (2, segs [0].seg.GetComponents<ConfigurableJoint> ().Length);
		Assert.Empty (segs [4].seg.GetComponents<ConfigurableJoint> ());
		Rope chain = RopeScenes.Rope ("Chain", true, true, RopeScenes.Cp (Vector3.zero), RopeScenes.Cp (new Vector3 (0, 3, 0)));
		// The 3-unit chain gives three segments, each with a box collider instead of a capsule.
		Assert.Equal (3, chain.getSegments ().Count);
		Assert.NotNull (chain.getSegments () [0].seg.GetComponent<BoxCollider> ());
		// Hinge links swing only within their limit.
		Rope hinged = RopeScenes.Rope ("Hinged", false, false, RopeScenes.Cp (new Vector3 (0, 5, 3)), RopeScenes.Cp (new Vector3 (3, 5, 3), null, false));
		// The joint type is set before activation, so the build uses hinge joints.
		hinged.jointProperties.type = JointProperties.Type.HINGE_JOINT;
		hinged.gameObject.SetActive (true);
		HingeJoint hinge = hinged.getSegments () [0].seg.GetComponent<HingeJoint> ();
		Assert.True (hinge.useLimits);
		Assert.Equal (50f, hinge.limits.max);
	}
}
