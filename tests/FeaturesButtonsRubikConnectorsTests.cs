/*
 * Builds scenes in code for block features, pressure and touch buttons with their receivers and
 * sequencer, Rubik cube groups and connector blocks. It drives them with simulated clicks, swipes
 * and drags and checks transforms, flags, colours and logged output. Builders often create an
 * object inactive, set its fields and then activate it, so components see their configuration when
 * they wake. Point, Click and Swipe project world positions through Camera.main, so each test
 * makes a main camera before any input. Private fields such as line lists and touched connectors
 * are read by reflection through Field.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Vectrosity;
using Xunit;

/// <summary>Jobs 15–18: block features, pressure buttons, Rubik cubes and connectors, in scenes built here.</summary>
public class FeaturesButtonsRubikConnectorsTests
{
	// ---- shared scene pieces ----

	static GameObject Obj (string name, Transform parent, Vector3 position, params Type[] components)
	{
		GameObject go = Scenes.Obj (name, parent, components);
		go.transform.position = position;
		return go;
	}

	static Camera MainCamera (Vector3 position, Quaternion rotation)
	{
		GameObject go = Obj ("Main Camera", null, position, typeof(Camera));
		go.tag = "MainCamera";
		go.transform.rotation = rotation;
		return go.GetComponent<Camera> ();
	}

	/// <summary>The sprites the features and connectors show (GameAssetsHolder of a level).</summary>
	static void Assets ()
	{
		// The tests compare the sprite names given here, such as "block_feature_rotator" and
		// "connector_dot".
		GameAssetsHolder holder = Scenes.Obj ("GameAssetsHolder", null, typeof(GameAssetsHolder)).GetComponent<GameAssetsHolder> ();
		holder.BLOCK_FEATURE_ROTATOR = Scenes.Sprite ("block_feature_rotator");
		holder.BLOCK_FEATURE_MOVER = Scenes.Sprite ("block_feature_mover");
		holder.CONNECTOR_TYPE_DOT = Scenes.Sprite ("connector_dot");
		holder.CONNECTOR_TYPE_SQUARE = Scenes.Sprite ("connector_square");
		holder.CONNECTOR_TYPE_X = Scenes.Sprite ("connector_x");
	}

	/// <summary>
	/// There is one normal per cube side, in X, Y, Z pairs with the positive direction first.
	/// </summary>
	static readonly Vector3[] Normals = { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back };

	static void Point (Vector3 world)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint (world);
		// Z is dropped so the mouse position is a plain screen point.
		Input.SetMousePosition (new Vector3 (screen.x, screen.y, 0));
		EngineHost.Step ();
	}

	static void Click (Vector3 world)
	{
		Point (world);
		Input.SetMouseButton (0, true);
		EngineHost.Step ();
		Input.SetMouseButton (0, false);
		EngineHost.Step ();
	}

	static void Near (Vector3 expected, Vector3 actual, float tolerance = 0.01f)
	{
		Assert.True (Vector3.Distance (expected, actual) < tolerance, "expected " + expected + " got " + actual);
	}

	static void Same (Quaternion expected, Quaternion actual)
	{
		Assert.True (Quaternion.Angle (expected, actual) < 0.5f, "expected " + expected.eulerAngles + " got " + actual.eulerAngles);
	}

	static object Field (object o, string name)
	{
		// Reads a private instance field by name. A wrong name makes GetField return null, and the
		// call then throws.
		return o.GetType ().GetField (name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue (o);
	}

	// ---- 15 Block features: a pivot holding a block with six clickable sides ----

	static BlockFeatureManager FeatureBlock (string name, Vector3 at, Action<BlockFeatureManager> set, bool clockwise = false)
	{
		// The block sits under its own pivot. Turns and slides are checked on the pivot, which is
		// the block's parent, not on the block.
		GameObject pivot = Obj (name + "Pivot", null, at);
		GameObject block = Scenes.Obj (name, pivot.transform);
		// The block stays inactive until every side exists and set has run, so the feature manager
		// wakes with its flags already chosen.
		block.SetActive (false);
		foreach (Vector3 n in Normals) {
			GameObject go = Scenes.Obj (SideName (n), block.transform, typeof(BoxCollider));
			// Each side sits half a unit out along its normal. Its collider loses 0.98 on the
			// normal axis, leaving a plate 0.02 thick and 1 wide.
			go.transform.localPosition = n * 0.5f;
			Vector3 thin = new Vector3 (Mathf.Abs (n.x), Mathf.Abs (n.y), Mathf.Abs (n.z));
			go.GetComponent<BoxCollider> ().size = Vector3.one - thin * 0.98f;
			Scenes.Obj ("Marker", go.transform, typeof(SpriteRenderer));
			BlockSide side = go.AddComponent<BlockSide> ();
			// The plane comes from the non-zero axis, and the direction is forward when that
			// component is positive. For example, Vector3.back gives PLANE_Z and
			// DIRECTION_BACKWARD.
			side.plane = n.x != 0 ? EBlockSides.PLANE_X : n.y != 0 ? EBlockSides.PLANE_Y : EBlockSides.PLANE_Z;
			side.direction = n.x + n.y + n.z > 0 ? EBlockSides.DIRECTION_FORWARD : EBlockSides.DIRECTION_BACKWARD;
			side.clockwise = clockwise;
		}
		BlockFeatureManager manager = block.AddComponent<BlockFeatureManager> ();
		block.AddComponent<BlockRotator> ();
		block.AddComponent<BlockMover> ();
		set (manager);
		block.SetActive (true);
		return manager;
	}

	static string SideName (Vector3 n)
	{
		// The names look like "ZBackward" for Vector3.back, which are the names SideOf and the
		// Rubik builder use.
		return (n.x != 0 ? "X" : n.y != 0 ? "Y" : "Z") + (n.x + n.y + n.z > 0 ? "Forward" : "Backward");
	}

	static BlockSide SideOf (BlockFeatureManager block, string name)
	{
		return block.transform.Find (name).GetComponent<BlockSide> ();
	}

	static Transform MarkerOf (BlockSide side)
	{
		return side.transform.Find ("Marker");
	}

	[Fact]
	public void BlockFeatures_ClickingSides_RotatesOrSlidesOnceAtATime_AndFlipsTheMarker ()
	{
		TestHost.Begin ();
		MainCamera (new Vector3 (0, 0, -10), Quaternion.identity);
		Assets ();
		// Both blocks use only the Z-backward side, the face toward the camera at z = -10.
		BlockFeatureManager rotating = FeatureBlock ("RotatingBlock", new Vector3 (-2, 0, 0), m => { m.Z_BACK = true; m.Z_BACK_TYPE = EBlockFeatureType.ROTAOR; });
		BlockFeatureManager sliding = FeatureBlock ("SlidingBlock", new Vector3 (2, 0, 0), m => { m.Z_BACK = true; m.Z_BACK_TYPE = EBlockFeatureType.MOVER; });
		EngineHost.Step ();
		BlockSide front = SideOf (rotating, "ZBackward");
		// Sides with no feature set are expected to be deactivated.
		Assert.False (SideOf (rotating, "XForward").gameObject.activeSelf);
		Assert.Equal ("block_feature_rotator", MarkerOf (front).GetComponent<SpriteRenderer> ().sprite.name);

		// A click turns the block 90° about Z; a second click while it turns is dropped.
		Click (front.transform.position);
		// The second click lands while the first turn runs, so it is refused and the message is
		// logged.
		Click (front.transform.position);
		Assert.Contains ("Can't launch feature as another feature is in progress", TestHost.Output);
		TestHost.Run (1f);
		// A non-clockwise Z-backward rotator turns the pivot +90° about Z. It then sets its
		// clockwise flag and turns its marker 180° about X.
		Same (Quaternion.Euler (0, 0, 90), rotating.transform.parent.rotation);
		Assert.True (front.clockwise);
		Same (Quaternion.Euler (180, 0, 0), MarkerOf (front).localRotation);
		// Now clockwise: the next click turns it back and the marker flips back.
		Click (front.transform.position);
		TestHost.Run (1f);
		Same (Quaternion.identity, rotating.transform.parent.rotation);
		Assert.False (front.clockwise);
		Same (Quaternion.identity, MarkerOf (front).localRotation);

		// The mover slides its block one unit along the side's axis, and back on the next click.
		BlockSide slide = SideOf (sliding, "ZBackward");
		Assert.Equal ("block_feature_mover", MarkerOf (slide).GetComponent<SpriteRenderer> ().sprite.name);
		Quaternion markerStart = MarkerOf (slide).localRotation;
		Click (slide.transform.position);
		TestHost.Run (1f);
		// The mover takes the pivot from (2,0,0) to (2,0,1), one unit along Z away from the
		// camera. The next click brings it back.
		Near (new Vector3 (2, 0, 1), sliding.transform.parent.position);
		Same (markerStart * Quaternion.Euler (180, 0, 0), MarkerOf (slide).localRotation);
		Click (slide.transform.position);
		TestHost.Run (1f);
		Near (new Vector3 (2, 0, 0), sliding.transform.parent.position);
	}

	[Fact]
	public void BlockFeatures_SideTypeFromPlaneAndDirection_ClockwiseRotatorAndForwardMover ()
	{
		TestHost.Begin ();
		// The camera is above, looking straight down, so the Y-forward tops face it.
		MainCamera (new Vector3 (0, 10, 0), Quaternion.Euler (90, 0, 0));
		Assets ();
		// Top sides (PLANE_Y, forward) are Y_FORWARD: Y_FRONT and Y_FRONT_TYPE apply to them.
		BlockFeatureManager rotating = FeatureBlock ("RotatingBlock", new Vector3 (-2, 0, 0), m => { m.Y_FRONT = true; m.Y_FRONT_TYPE = EBlockFeatureType.ROTAOR; }, true);
		BlockFeatureManager sliding = FeatureBlock ("SlidingBlock", new Vector3 (2, 0, 0), m => { m.Y_FRONT = true; m.Y_FRONT_TYPE = EBlockFeatureType.MOVER; });
		TestHost.Run (0.5f);
		BlockSide top = SideOf (rotating, "YForward");
		Assert.Equal (EBlockSides.Y_FORWARD, top.sideType);
		Assert.False (SideOf (rotating, "YBackward").gameObject.activeSelf);
		// A clockwise side starts with its marker flipped, turns the other way (+90° about Y)...
		Same (Quaternion.Euler (180, 0, 0), MarkerOf (top).localRotation);
		Click (top.transform.position);
		TestHost.Run (1f);
		Same (Quaternion.Euler (0, 90, 0), rotating.transform.parent.rotation);
		Assert.False (top.clockwise);

		// ...and a forward mover that is not clockwise moves against its axis: one unit down.
		BlockSide slide = SideOf (sliding, "YForward");
		Near (new Vector3 (0, 0, -0.2f), MarkerOf (slide).localPosition);
		Click (slide.transform.position);
		TestHost.Run (1f);
		// This mover, which is not clockwise, goes to y = -1 and afterwards is flagged clockwise.
		Near (new Vector3 (2, -1, 0), sliding.transform.parent.position);
		Assert.True (slide.clockwise);
	}

	// ---- 16 Pressure buttons ----

	static MovableBox Box (string name, Vector3 at)
	{
		GameObject go = GameObject.CreatePrimitive (PrimitiveType.Cube);
		go.name = name;
		go.transform.position = at;
		Rigidbody body = go.AddComponent<Rigidbody> ();
		// The box is kinematic with no gravity, so tests place it by setting its position and it
		// stays where it is put.
		body.isKinematic = true;
		body.useGravity = false;
		return go.AddComponent<MovableBox> ();
	}

	/// <summary>A pressure button: a flat trigger with its cylinder, linked to receivers.</summary>
	static ButtonObj PressureButton (string name, Vector3 at, int order, params GameObject[] connected)
	{
		GameObject go = Obj (name, null, at, typeof(BoxCollider));
		// The button is a flat 1 × 0.2 × 1 trigger. A unit box centred at y 0.5 spans y 0 to 1, so
		// it overlaps the trigger's top 0.1.
		go.GetComponent<BoxCollider> ().size = new Vector3 (1, 0.2f, 1);
		go.GetComponent<BoxCollider> ().isTrigger = true;
		// The cylinder starts 0.1 above the button. The tests expect it at 0.1 when up and at -0.3
		// when pressed.
		Obj ("Cylinder", go.transform, at + new Vector3 (0, 0.1f, 0), typeof(ButtonCylinder));
		// Every button in these tests uses orderInSequence -1.
		return Scenes.Configured<ButtonObj> (go, b => { b.connectedGameObjects = new List<GameObject> (connected); b.orderInSequence = order; });
	}

	static ButtonActionReceiver Receiver (string name, Transform parent, Vector3 at, Action<ButtonActionReceiver> set)
	{
		return Scenes.Configured (Obj (name, parent, at), set);
	}

	/// <summary>A receiver that moves itself up by `units` while pressed.</summary>
	static ButtonActionReceiver Lift (string name, Vector3 at, float units = 1)
	{
		return Receiver (name, null, at, r => {
			r.actionType = EButtonActionType.MOVE;
			r.planeOfMovement = EBlockSides.PLANE_Y;
			r.moveByUnits = units;
			r.isBlockActionReceiver = true;
		});
	}

	static float CylinderY (Component button)
	{
		// Returns the cylinder's local height, which shows how far the button is pressed.
		return button.transform.Find ("Cylinder").localPosition.y;
	}

	[Fact]
	public void PressureButton_ObjectOnIt_PressesAndReceiversAct_LeavingUndoes ()
	{
		TestHost.Begin ();
		MainCamera (new Vector3 (0, 3, -10), Quaternion.identity);
		GameObject figure = Obj ("Figure", null, new Vector3 (0, 0, 5));
		GameObject figureBlock = GameObject.CreatePrimitive (PrimitiveType.Cube);
		figureBlock.transform.SetParent (figure.transform, false);
		figureBlock.transform.localPosition = Vector3.right;
		ButtonActionReceiver turner = Receiver ("Turner", figure.transform, figure.transform.position, r => {
			r.actionType = EButtonActionType.ROTATE;
			r.planeOfRotation = EBlockSides.PLANE_Y;
		});
		// This lift moves up 2 units along Y while the button is pressed.
		ButtonActionReceiver lift = Lift ("Lift", new Vector3 (3, 0, 5), 2);
		Obj ("GuideSprite", lift.transform, new Vector3 (3, 0, 4), typeof(SpriteRenderer));
		// The guide line is expected to run from the sprite at z 4 to the lift, with both ends
		// raised by 2 while pressed.
		ActionReveicerSpriteGuideLine guide = lift.gameObject.AddComponent<ActionReveicerSpriteGuideLine> ();
		// The expander passes the button's press to both the turner and the lift.
		ButtonActionReceiver expander = Receiver ("Expander", null, Vector3.zero, r => {
			r.actionType = EButtonActionType.EXPAND_FIGURE;
			r.blockToTakeAction = new List<Transform> { turner.transform, lift.transform };
		});
		ButtonObj button = PressureButton ("Button", Vector3.zero, -1, expander.gameObject);
		MovableBox box = Box ("Box", new Vector3 (-4, 0.5f, 0));
		TestHost.Run (0.2f);
		Assert.False (button.IsPressed ());

		// Putting the box on the button presses it: the cylinder drops to -0.3, the figure turns
		// -90° about Y and the lift rises to y 2.
		box.transform.position = new Vector3 (0, 0.5f, 0);
		TestHost.Run (1f);
		Assert.True (button.IsPressed ());
		Assert.Same (button, box.GetButtonUnderObject ());
		Assert.Equal (-0.3f, CylinderY (button), 2);
		Same (Quaternion.Euler (0, -90, 0), figure.transform.rotation);
		// The block at local (1,0,0), turned -90° about Y, moves to (0,0,1) and ends at (0,0,6) in
		// the world.
		Near (new Vector3 (0, 0, 5) + Quaternion.Euler (0, -90, 0) * Vector3.right, figureBlock.transform.position);
		Near (new Vector3 (3, 2, 5), lift.transform.position);
		VectorLine line = (VectorLine)Field (guide, "myLine");
		Near (new Vector3 (3, 2, 4), line.drawnPoints3 [0]);
		Near (new Vector3 (3, 2, 5), line.drawnPoints3 [1]);

		// Taking the box away undoes everything. The turner is still a child of the figure
		// afterwards.
		box.transform.position = new Vector3 (-4, 0.5f, 0);
		TestHost.Run (1f);
		Assert.False (button.IsPressed ());
		Assert.Null (button.GetMovableObjectOnButton ());
		Assert.Equal (0.1f, CylinderY (button), 2);
		Same (Quaternion.identity, figure.transform.rotation);
		Near (new Vector3 (1, 0, 5), figureBlock.transform.position);
		Near (new Vector3 (3, 0, 5), lift.transform.position);
		Assert.Same (figure.transform, turner.transform.parent);
	}

	[Fact]
	public void Sequencer_PressesReceiversInOrder_UndoesInReverse ()
	{
		TestHost.Begin ();
		MainCamera (new Vector3 (0, 3, -10), Quaternion.identity);
		// There are two one-unit lifts in list order, and both buttons point at the sequencer, not
		// at the receivers.
		ButtonActionReceiver first = Lift ("First", new Vector3 (-2, 0, 5));
		ButtonActionReceiver second = Lift ("Second", new Vector3 (2, 0, 5));
		ButtonsActionSequencer sequencer = Obj ("Sequencer", null, Vector3.zero, typeof(ButtonsActionSequencer)).GetComponent<ButtonsActionSequencer> ();
		sequencer.actionReceivers = new List<ButtonActionReceiver> { first, second };
		ButtonObj left = PressureButton ("LeftButton", new Vector3 (-2, 0, 0), -1, sequencer.gameObject);
		ButtonObj right = PressureButton ("RightButton", new Vector3 (2, 0, 0), -1, sequencer.gameObject);
		MovableBox a = Box ("BoxA", new Vector3 (-6, 0.5f, 0));
		MovableBox b = Box ("BoxB", new Vector3 (6, 0.5f, 0));
		TestHost.Run (0.2f);
		// The entangled buttons are joined by a line.
		List<VectorLine> lines = (List<VectorLine>)Field (sequencer, "vectorLines");
		Assert.Single (lines);
		Near (right.transform.position, lines [0].points3 [0]);
		Near (left.transform.position, lines [0].points3 [1]);

		// Whichever button is pressed, the receivers act in the list's order.
		b.transform.position = new Vector3 (2, 0.5f, 0);
		TestHost.Run (1f);
		Near (new Vector3 (-2, 1, 5), first.transform.position);
		Near (new Vector3 (2, 0, 5), second.transform.position);
		a.transform.position = new Vector3 (-2, 0.5f, 0);
		TestHost.Run (1f);
		Near (new Vector3 (2, 1, 5), second.transform.position);

		// A release undoes the last one pressed first.
		b.transform.position = new Vector3 (6, 0.5f, 0);
		TestHost.Run (1f);
		Assert.False (right.IsPressed ());
		Near (new Vector3 (2, 0, 5), second.transform.position);
		Near (new Vector3 (-2, 1, 5), first.transform.position);
		a.transform.position = new Vector3 (-6, 0.5f, 0);
		TestHost.Run (1f);
		Near (new Vector3 (-2, 0, 5), first.transform.position);
	}

	[Fact]
	public void Sequencer_DrivenByATouchButtonAlone_PressesAndUndoes ()
	{
		// No pressure button registers with this sequencer before it starts.
		TestHost.Begin ();
		MainCamera (new Vector3 (0, 0, -10), Quaternion.identity);
		ButtonActionReceiver lift = Lift ("Lift", new Vector3 (-2, 2, 5));
		ButtonsActionSequencer sequencer = Obj ("Sequencer", null, Vector3.zero, typeof(ButtonsActionSequencer)).GetComponent<ButtonsActionSequencer> ();
		sequencer.actionReceivers = new List<ButtonActionReceiver> { lift };
		GameObject touch = Obj ("TouchButton", null, new Vector3 (0, -3, 0), typeof(BoxCollider));
		Obj ("Cylinder", touch.transform, new Vector3 (0, -2.9f, 0), typeof(ButtonCylinder));
		// The touch button is a collider with a cylinder child, connected only to the sequencer.
		// Each click toggles it, raising the lift by one and then lowering it.
		Scenes.Configured<ButtonTouchObj> (touch, b => b.connectedGameObjects = new List<GameObject> { sequencer.gameObject });
		TestHost.Run (0.2f);

		Click (touch.transform.position);
		TestHost.Run (1f);
		Near (new Vector3 (-2, 3, 5), lift.transform.position);
		Click (touch.transform.position);
		TestHost.Run (1f);
		Near (new Vector3 (-2, 2, 5), lift.transform.position);
		// No exception text may appear in the output during either toggle.
		Assert.DoesNotContain ("Exception", TestHost.Output);
	}

	static SpacesCubeScript SpacesCube (string name, Transform parent, Vector3 at)
	{
		GameObject go = GameObject.CreatePrimitive (PrimitiveType.Cube);
		go.name = name;
		go.transform.SetParent (parent, false);
		go.transform.position = at;
		// The body is non-kinematic. The drift test expects the script to turn its gravity off at
		// the start.
		go.AddComponent<Rigidbody> ();
		return go.AddComponent<SpacesCubeScript> ();
	}

	[Fact]
	public void TouchButton_ClickToggles_FlipAllLiftsAndSpinsTheSpacesCubes ()
	{
		TestHost.Begin ();
		Camera camera = MainCamera (new Vector3 (0, 0, -10), Quaternion.identity);
		camera.orthographicSize = 8;
		GameObject spaces = Obj ("Spaces", null, new Vector3 (0, 0, 5));
		SpacesCubeScript lifted = SpacesCube ("Lifted", spaces.transform, new Vector3 (-2, 0, 5));
		SpacesCubeScript other = SpacesCube ("Other", spaces.transform, new Vector3 (2, 0, 5));
		// Only Lifted gets the flip-all action, with Spaces as its main parent; Other is a plain
		// spaces cube.
		lifted.gameObject.AddComponent<ButtonActionFlipAll_1> ().mainParent = spaces.transform;
		GameObject touch = Obj ("TouchButton", null, new Vector3 (0, -3, 0), typeof(BoxCollider));
		Obj ("Cylinder", touch.transform, new Vector3 (0, -2.9f, 0), typeof(ButtonCylinder));
		ButtonTouchObj button = Scenes.Configured<ButtonTouchObj> (touch, b => b.connectedGameObjects = new List<GameObject> { lifted.gameObject });
		TestHost.Run (0.2f);

		// A click presses at once. Within a second the cylinder is down, Lifted is at local y 1
		// and turning, the orthographic size is between 5 and 8, and Other spins.
		Click (touch.transform.position);
		Assert.True (button.IsPressed ());
		TestHost.Run (1f);
		Assert.Equal (-0.3f, CylinderY (button), 2);
		Assert.Equal (1f, lifted.transform.localPosition.y, 2);
		Assert.True (lifted.IsUp ());
		Assert.True (camera.orthographicSize < 8 && camera.orthographicSize > 5);
		Quaternion spin = other.transform.rotation;
		TestHost.Run (0.1f);
		Assert.True (Quaternion.Angle (spin, other.transform.rotation) > 1f);
		Assert.True (Quaternion.Angle (Quaternion.identity, lifted.transform.rotation) > 1f);

		// The second click releases: the flip-all cube goes back down (its tweens killed); the rest spin on.
		Click (touch.transform.position);
		Assert.False (button.IsPressed ());
		TestHost.Run (1f);
		Assert.Equal (0.1f, CylinderY (button), 2);
		Assert.Equal (0f, lifted.transform.localPosition.y, 2);
		Assert.False (lifted.IsUp ());
		spin = other.transform.rotation;
		TestHost.Run (0.1f);
		Assert.True (Quaternion.Angle (spin, other.transform.rotation) > 1f);
		// Five seconds after the release, the orthographic size has settled at 5.
		TestHost.Run (5f);
		Assert.Equal (5f, camera.orthographicSize, 2);
	}

	[Fact]
	public void SpacesCube_SlowDriftStops_HardPushFalls_FreezeHoldsAndRestores ()
	{
		TestHost.Begin ();
		MainCamera (new Vector3 (0, 0, -10), Quaternion.identity);
		SpacesCubeScript cube = SpacesCube ("Cube", null, Vector3.zero);
		Rigidbody body = cube.GetComponent<Rigidbody> ();
		TestHost.Run (0.1f);
		Assert.False (body.useGravity);

		// A sideways speed of 1 is stopped to zero and gravity stays off. A speed of 2 turns
		// gravity on, so the cube falls.
		body.velocity = new Vector3 (1, 0, 0);
		TestHost.Run (0.05f);
		Assert.Equal (Vector3.zero, body.velocity);

		body.velocity = new Vector3 (2, 0, 0);
		TestHost.Run (0.05f);
		Assert.True (body.useGravity);
		Vector3 falling = body.velocity;
		// Freezing makes the body kinematic and holds its position. Unfreezing restores the
		// velocity it had before.
		cube.ToggleFreeze ();
		Assert.True (body.isKinematic);
		Vector3 held = cube.transform.position;
		TestHost.Run (0.5f);
		Near (held, cube.transform.position);
		cube.ToggleFreeze ();
		Assert.False (body.isKinematic);
		Near (falling, body.velocity);
	}

	// ---- 17 Rubik cubes: cubes in one group, each with six sides whose up points out ----

	const int RUBIK_LAYER = 12;

	static RubikSideManager RubikCube (string name, Transform group, Vector3 at)
	{
		GameObject cube = GameObject.CreatePrimitive (PrimitiveType.Cube);
		cube.name = name;
		cube.layer = RUBIK_LAYER;
		cube.transform.SetParent (group, false);
		cube.transform.position = at;
		foreach (Vector3 n in Normals) {
			GameObject side = Scenes.Obj (name + SideName (n), cube.transform, typeof(BoxCollider));
			side.transform.localPosition = n * 0.5f;
			// Each side's local up points out along its normal. Its collider is a thin 0.9 × 0.02
			// × 0.9 plate on that face.
			side.transform.localRotation = Quaternion.FromToRotation (Vector3.up, n);
			side.GetComponent<BoxCollider> ().size = new Vector3 (0.9f, 0.02f, 0.9f);
			side.AddComponent<RubikSideScript> ();
		}
		// Unselected cubes are white and selected ones are yellow, which the tests read back from
		// the material colour.
		Scenes.Configured<MeshRendererColorScript> (cube, c => { c.color = Color.white; c.colorChecked = Color.yellow; });
		return cube.AddComponent<RubikSideManager> ();
	}

	/// <summary>Root > group of cubes, the rotator at the root's centre, the touch controller.</summary>
	static TouchController Rubik (out Transform group)
	{
		MainCamera (new Vector3 (0, 0, -10), Quaternion.identity);
		GameObject root = Obj ("Rubik", null, Vector3.zero);
		group = Obj ("RubikCubes", root.transform, Vector3.zero).transform;
		Transform cubes = group;
		// The rotator holds the group as the original parent that the cubes return to after a
		// turn.
		RubikBlocksRotator rotator = Scenes.Configured<RubikBlocksRotator> (Obj ("RubikRotator", root.transform, Vector3.zero), r => r.originalParentGroup = cubes);
		TouchController touch = Obj ("TouchController", null, Vector3.zero, typeof(TouchController)).GetComponent<TouchController> ();
		touch.rubikCubeLayerMask = 1 << RUBIK_LAYER;
		touch.rubikBlocksRotator = rotator;
		return touch;
	}

	static void Swipe (Component cube, Vector2 by)
	{
		Vector3 from = Camera.main.WorldToScreenPoint (cube.transform.position);
		from.z = 0;
		// The drag starts at the cube's screen point and moves by the given pixel offset.
		Program.Drag (from, from + new Vector3 (by.x, by.y, 0));
	}

	static Color ColorOf (Component cube)
	{
		return cube.GetComponent<MeshRenderer> ().material.color;
	}

	[Fact]
	public void Rubik_SwipeTurnsTheLinkedRowTogether_ThenEverythingResets ()
	{
		TestHost.Begin ();
		Transform group;
		TouchController touch = Rubik (out group);
		RubikSideManager left = RubikCube ("Left", group, new Vector3 (-1, 0, 0));
		RubikSideManager middle = RubikCube ("Middle", group, Vector3.zero);
		RubikSideManager right = RubikCube ("Right", group, new Vector3 (1, 0, 0));
		RubikSideManager top = RubikCube ("Top", group, new Vector3 (-1, 1, 0));
		TestHost.Run (0.1f);
		// Left's X-forward side links to Middle, the cube one unit along +X.
		Assert.Same (middle, left.transform.Find ("LeftXForward").GetComponent<RubikSideScript> ().GetConnectedRubikCube ());

		// A swipe up and right (in the X plane) picks the row joined through X sides; the cube on top stays.
		Swipe (middle, new Vector2 (100, 173));
		Assert.True (new HashSet<RubikSideManager> (touch.selectedRubikCubes).SetEquals (new[] { middle, left, right }));
		Assert.Equal (Color.yellow, ColorOf (left));
		Assert.Equal (Color.white, ColorOf (top));
		TestHost.Run (1f);
		Quaternion turn = Quaternion.Euler (0, 0, -90);
		Near (turn * new Vector3 (-1, 0, 0), left.transform.position);
		Near (turn * new Vector3 (1, 0, 0), right.transform.position);
		Same (turn, middle.transform.rotation);
		Near (new Vector3 (-1, 1, 0), top.transform.position);
		Same (Quaternion.identity, top.transform.rotation);

		// Reset: selection cleared, colours back, the cubes back in their group, links worked out anew.
		Assert.Empty (touch.selectedRubikCubes);
		Assert.Equal (Color.white, ColorOf (left));
		Assert.Same (group, left.transform.parent);
		Same (Quaternion.identity, touch.rubikBlocksRotator.transform.rotation);
		// After the turn, Left sits at (0,1,0), so it is Top's +X neighbour, and Top's X-forward
		// side links to it.
		Assert.Same (left, top.transform.Find ("TopXForward").GetComponent<RubikSideScript> ().GetConnectedRubikCube ());
	}

	[Fact]
	public void Rubik_SwipeDirectionPicksThePlane_ShortSwipesAreIgnored ()
	{
		TestHost.Begin ();
		Transform group;
		TouchController touch = Rubik (out group);
		RubikSideManager bottom = RubikCube ("Bottom", group, Vector3.zero);
		RubikSideManager upper = RubikCube ("Upper", group, new Vector3 (0, 1, 0));
		RubikSideManager beside = RubikCube ("Beside", group, new Vector3 (1, 0, 0));
		RubikSideManager unmasked = RubikCube ("Unmasked", group, new Vector3 (-3, -2, 0));
		unmasked.gameObject.layer = 0;
		TestHost.Run (0.1f);

		// A short swipe is ignored, and the cube it touched is not turned by a later swipe on empty space.
		Swipe (bottom, new Vector2 (10, 5));
		TestHost.Run (1f);
		Assert.Empty (touch.selectedRubikCubes);
		Program.Drag (new Vector3 (1100, 100, 0), new Vector3 (1200, 273, 0));
		TestHost.Run (1f);
		Same (Quaternion.identity, bottom.transform.rotation);
		// A cube outside the touch controller's layer mask takes no swipe.
		Swipe (unmasked, new Vector2 (300, 20));
		TestHost.Run (1f);
		Same (Quaternion.identity, unmasked.transform.rotation);

		// A near-horizontal swipe works in the Y plane: the column joined through Y sides turns about Y.
		Swipe (bottom, new Vector2 (300, 20));
		Assert.True (new HashSet<RubikSideManager> (touch.selectedRubikCubes).SetEquals (new[] { bottom, upper }));
		TestHost.Run (1f);
		Same (Quaternion.Euler (0, -90, 0), bottom.transform.rotation);
		Same (Quaternion.Euler (0, -90, 0), upper.transform.rotation);
		Near (new Vector3 (0, 1, 0), upper.transform.position);
		Same (Quaternion.identity, beside.transform.rotation);
	}

	// ---- 18 Connectors: blocks (SideConnectorManager) whose children are connector fields ----

	static SideConnector Connector (Transform block, string name, Vector3 at, bool isConnector, EConnectorTypes type)
	{
		GameObject go = Obj (name, block, at, typeof(BoxCollider));
		// Each field is a 0.6 cube collider with a sprite child using the shared connector
		// material.
		go.GetComponent<BoxCollider> ().size = Vector3.one * 0.6f;
		GameObject sprite = Obj ("Sprite", go.transform, at, typeof(SpriteRenderer));
		sprite.GetComponent<SpriteRenderer> ().sharedMaterial = Scenes.Material ("connector");
		SideConnector connector = go.AddComponent<SideConnector> ();
		connector.isConnector = isConnector;
		connector.connectorType = type;
		return connector;
	}

	/// <summary>A block of connector fields, woken as a scene wakes: everything in place before any Awake.</summary>
	static SideConnectorManager ConnectorBlock (string name, Vector3 at, params Action<Transform>[] fields)
	{
		GameObject block = Obj (name, null, at);
		// The block stays inactive while fields are added, so SideConnectorManager wakes with all
		// its connector children present.
		block.SetActive (false);
		foreach (Action<Transform> field in fields)
			field (block.transform);
		SideConnectorManager manager = block.AddComponent<SideConnectorManager> ();
		block.SetActive (true);
		return manager;
	}

	/// <summary>What a connectors level adds to the pieces the code looks up: the touch controller and the solution manager.</summary>
	static void ConnectorManagers ()
	{
		Obj ("TouchController", null, Vector3.zero, typeof(TouchController));
		Obj ("ConnectorsSolutionManager", null, Vector3.zero, typeof(ConnectorsSolutionManager));
	}

	/// <summary>Press on one object and drag onto another, following it on screen as the camera moves; release.</summary>
	static void DragOnto (Component from, Component to, bool release)
	{
		Point (from.transform.position);
		Input.SetMouseButton (0, true);
		EngineHost.Step ();
		Vector3 start = Input.mousePosition;
		// The drag moves in 12 steps. Each step recomputes the target's screen point, because the
		// camera can move during the drag.
		for (int i = 1; i <= 12; i++) {
			Vector3 end = Camera.main.WorldToScreenPoint (to.transform.position);
			end.z = 0;
			Input.SetMousePosition (Vector3.Lerp (start, end, i / 12f));
			EngineHost.Step ();
		}
		// With release false the button stays held, so the caller can check the highlight before
		// letting go.
		if (release) {
			Input.SetMouseButton (0, false);
			EngineHost.Step ();
		}
	}

	/// <summary>
	/// A connectors level (build index 4): the example's level 2 with two connector blocks instead of
	/// voxel groups, so joining the connectors is all that is left to do.
	/// </summary>
	static void ConnectorsLevel ()
	{
		Scenes.Audio ();
		Scenes.BuildLevel (2);
		// The voxel container is destroyed at once, so only the connector blocks remain in the
		// level.
		UnityEngine.Object.DestroyImmediate (GameObject.Find ("BlocksMainContainer"));
		ConnectorManagers ();
		// Each block has one DOT connector and one DOT field that is not a connector.
		ConnectorBlock ("BlockA", new Vector3 (-1, 2, 1),
			t => Connector (t, "DotA", new Vector3 (-1, 2, 1), true, EConnectorTypes.DOT),
			t => Connector (t, "FieldA", new Vector3 (-1, 1, 1), false, EConnectorTypes.DOT));
		ConnectorBlock ("BlockB", new Vector3 (1, 2, -1),
			t => Connector (t, "DotB", new Vector3 (1, 2, -1), true, EConnectorTypes.DOT),
			t => Connector (t, "FieldB", new Vector3 (1, 1, -1), false, EConnectorTypes.DOT));
	}

	static SideConnector Find (string name)
	{
		return Program.Find (name).GetComponent<SideConnector> ();
	}

	[Fact]
	public void Connectors_DragOntoSameType_FadesBoth_EmptiedBlocksShrinkAway_LevelCompletes ()
	{
		TestHost.Begin ();
		EngineHost.RegisterScene (4, "Connectors", ConnectorsLevel);
		TestHost.Load (4);
		// Six seconds lets the loaded level settle before any input.
		TestHost.Run (6f);
		SideConnector dotA = Find ("DotA"), dotB = Find ("DotB");
		SideConnectorManager blockA = dotA.GetComponentInParent<SideConnectorManager> ();
		Assert.Equal ("connector_dot", dotA.GetComponentInChildren<SpriteRenderer> ().sprite.name);

		// The level's time may run slowed here (camera drag), so waits are generous.
		DragOnto (dotA, dotB, false);
		TestHost.Run (1f);
		// While held over each other, both dots are scaled to 1.2.
		Assert.Equal (1.2f, dotA.transform.localScale.x, 2);
		Assert.Equal (1.2f, dotB.transform.localScale.x, 2);
		Input.SetMouseButton (0, false);
		EngineHost.Step ();
		// The loop waits up to 300 steps for dotA to stop being a connector after the release.
		for (int i = 0; i < 300 && dotA.IsConnector (); i++)
			EngineHost.Step ();
		Assert.False (dotA.IsConnector ());
		Assert.Equal (0f, dotA.GetComponentInChildren<SpriteRenderer> ().material.color.a);
		TestHost.Run (0.1f);
		// The faded sprite is fully transparent, and the emptied block starts shrinking. Progress
		// stays 0 until both blocks are destroyed and the level is complete, then becomes 5.
		Assert.True (blockA != null && blockA.transform.localScale.x < 1f);
		Assert.Equal (0, PlayerPrefs.GetInt ("level_progress"));
		TestHost.Run (2f);
		Assert.True (blockA == null);
		Assert.True (Program.Find ("BlockB") == null);
		Assert.Equal (5, PlayerPrefs.GetInt ("level_progress"));
		Assert.True (SolutionManager.Get ().isLevelComplete);
		Assert.Contains ("sound: level_finished", TestHost.Output);
	}

	[Fact]
	public void Connectors_AJoinedPairDoesNotCompleteTheLevelWhileAConnectorIsLeft ()
	{
		TestHost.Begin ();
		EngineHost.RegisterScene (4, "Connectors", () => {
			ConnectorsLevel ();
			// The extra block's unpaired square connector keeps the level from completing.
			ConnectorBlock ("BlockC", new Vector3 (3, 2, 3),
				t => Connector (t, "SquareC", new Vector3 (3, 2, 3), true, EConnectorTypes.SQUARE));
		});
		TestHost.Load (4);
		TestHost.Run (6f);
		DragOnto (Find ("DotA"), Find ("DotB"), true);
		TestHost.Run (4f);
		Assert.True (Program.Find ("BlockA") == null);
		Assert.False (SolutionManager.Get ().isLevelComplete);
		Assert.Equal (0, PlayerPrefs.GetInt ("level_progress"));
	}

	[Fact]
	public void Connectors_DifferentTypesOrNoSecond_ResetHighlight_ABlockWithAConnectorLeftStays ()
	{
		TestHost.Begin ();
		MainCamera (new Vector3 (0, 0, -10), Quaternion.identity);
		Assets ();
		ConnectorManagers ();
		SideConnectorManager blockA = ConnectorBlock ("BlockA", new Vector3 (-2, 0, 0),
			t => Connector (t, "DotA", new Vector3 (-2, 0, 0), true, EConnectorTypes.DOT),
			t => Connector (t, "SquareA", new Vector3 (-2, -1.5f, 0), true, EConnectorTypes.SQUARE));
		SideConnectorManager blockB = ConnectorBlock ("BlockB", new Vector3 (2, 0, 0),
			t => Connector (t, "XB", new Vector3 (2, 0, 0), true, EConnectorTypes.X),
			t => Connector (t, "SquareB", new Vector3 (2, -1.5f, 0), true, EConnectorTypes.SQUARE));
		TestHost.Run (0.2f);
		SideConnector dotA = Find ("DotA"), xB = Find ("XB"), squareA = Find ("SquareA"), squareB = Find ("SquareB");

		// Pressed and released with no second connector: the highlight goes, and it is no longer touched.
		Click (dotA.transform.position);
		TestHost.Run (0.3f);
		Assert.Equal (1f, dotA.transform.localScale.x, 2);
		// After a lone click, the private touched list must be empty again.
		Assert.Empty ((List<SideConnector>)Field (ConnectorsSolutionManager.Get (), "touchedSideConnectors"));

		// Dragged onto another type: both were highlighted, both go back.
		DragOnto (dotA, xB, false);
		TestHost.Run (0.3f);
		Assert.Equal (1.2f, xB.transform.localScale.x, 2);
		Input.SetMouseButton (0, false);
		EngineHost.Step ();
		TestHost.Run (0.3f);
		Assert.Equal (1f, dotA.transform.localScale.x, 2);
		Assert.Equal (1f, xB.transform.localScale.x, 2);
		// Resetting the highlight also turns the sprite white again, and both connectors keep
		// their connector state.
		Assert.Equal (Color.white, xB.GetComponentInChildren<SpriteRenderer> ().material.color);
		Assert.True (dotA.IsConnector () && xB.IsConnector ());

		// Same types fade, but each block still holds a connector, so neither goes.
		DragOnto (squareA, squareB, true);
		TestHost.Run (1f);
		Assert.False (squareA.IsConnector () || squareB.IsConnector ());
		// Each block still holds its other connector, DOT or X, so neither counts as solved and
		// neither shrinks.
		Assert.False (blockA.CheckConnectorsSolved () || blockB.CheckConnectorsSolved ());
		Assert.True (blockA != null && blockB != null);
		Assert.Equal (1f, blockA.transform.localScale.x, 2);
	}
}
