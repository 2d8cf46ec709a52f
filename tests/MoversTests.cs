using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Vectrosity;
using Xunit;

/// <summary>
/// Jobs 13 (block mover) and 14 (movable objects), each in a level scene built in code with the
/// pieces a level holding them would have.
/// </summary>
public class MoversTests
{
	const int BLOCK_MOVER_SCENE = 20;
	const int MOVERS_SCENE = 21;
	const int LINE_NODE_LAYER = 12;
	const int SIDES_LAYER = 13;

	static readonly Vector3 NodeA = new Vector3 (-3, 2, -3);
	static readonly Vector3 NodeB = new Vector3 (-9, 2, -3);
	static readonly Vector3 NodeC = new Vector3 (-9, 2, -9);
	static readonly Vector3 NodeD = new Vector3 (-3, 2, -9);

	// ---------- scene builders ----------

	/// <summary>
	/// Level 2 with a movable 3x3x3 voxel group standing on line node A; the lines run A-B (-x), B-C
	/// (-z) and C-D (+x), so D lies -z of A without a line to it. The block mover is the level's
	/// first weapon, so it starts selected; the level also holds the block-mover ball's prefab.
	/// </summary>
	public static void BuildBlockMoverScene ()
	{
		Scenes.Audio ();
		// Built before the level's managers, as in a scene file: the TimeKeeper finds the movers at
		// its Awake.
		GameObject nodes = Scenes.Obj ("LineNodesContainer");
		LineNodeScript a = Node ("NodeA", nodes.transform, NodeA);
		LineNodeScript b = Node ("NodeB", nodes.transform, NodeB);
		LineNodeScript c = Node ("NodeC", nodes.transform, NodeC);
		LineNodeScript d = Node ("NodeD", nodes.transform, NodeD);
		a.connectedNodes.Add (b);
		b.connectedNodes.Add (c);
		c.connectedNodes.Add (d);
		nodes.AddComponent<LineNodesContainerScript> ();
		GameObject group = Scenes.BuildVoxelGroup ("MovableGroup", null, new Scenes.VoxelGroup (NodeA.x, NodeA.y, NodeA.z, EVoxelBlockType.LIGHT), true);

		Scenes.BuildLevel (2);
		group.transform.SetParent (GameObject.Find ("BlocksMainContainer").transform, true);
		TouchAimScript.Get ().lineNodesMask = 1 << LINE_NODE_LAYER;

		// The level's weapons: the block mover first, and a meteor.
		GameObject managerObj = GameObject.Find ("WeaponsManager");
		WeaponsManager old = managerObj.GetComponent<WeaponsManager> ();
		Transform meteorPrefab = old.meteorPrefab;
		Transform forceFieldPrefab = old.meteorForceFieldPrefab;
		WeaponsManager.WeaponsInVoxels[] inVoxels = old.weaponsInVoxelsSetup;
		UnityEngine.Object.DestroyImmediate (old);
		Transform ballPrefab = BlockMoverBallPrefab (meteorPrefab.parent);
		Scenes.Configured<WeaponsManager> (managerObj, m => {
			m.meteorPrefab = meteorPrefab;
			m.meteorForceFieldPrefab = forceFieldPrefab;
			m.blockMoverPrefab = ballPrefab;
			m.weaponsOnLevel = new[] {
				new WeaponsManager.AvailableWeapon { weaponType = EWeaponType.BLOCK_MOVER, count = 1 },
				new WeaponsManager.AvailableWeapon { weaponType = EWeaponType.METEOR, count = 1 }
			};
			m.weaponsInVoxelsSetup = inVoxels;
		});
	}

	static LineNodeScript Node (string name, Transform parent, Vector3 position)
	{
		GameObject go = GameObject.CreatePrimitive (PrimitiveType.Sphere);
		go.name = name;
		go.tag = LayersAndTags.Tag.LINE_NODE;
		go.layer = LINE_NODE_LAYER;
		go.transform.SetParent (parent, false);
		go.transform.position = position;
		go.transform.localScale = Vector3.one * 0.6f;
		go.GetComponent<SphereCollider> ().isTrigger = true;
		return go.AddComponent<LineNodeScript> ();
	}

	static Transform BlockMoverBallPrefab (Transform prefabs)
	{
		GameObject ball = GameObject.CreatePrimitive (PrimitiveType.Sphere);
		ball.name = "BlockMoverBall";
		ball.transform.SetParent (prefabs, false);
		ball.AddComponent<Rigidbody> ().useGravity = false;
		ball.AddComponent<MeshRendererColorScript> ();
		ball.AddComponent<BlockMoverScript> ();
		return ball.transform;
	}

	/// <summary>
	/// Level 2 with three groups of three unit blocks along x (GroupA at z=-2, GroupB and GroupC at
	/// z=-8), each with a landing side on every block's top (A0..A2, B0..B2, C0..C2), and GroupA a
	/// front side (-z) on its middle block. The objects stand on the far tops (1 and 2) so that they
	/// do not hide the free side 0 from the camera: Box1 and Block1 (MovableBlock) on GroupA, Box2
	/// and Laser (LaserShaft) on GroupB (Box2 is an IcoMover), the diamond shafts Shaft1 and Shaft2 on
	/// GroupC; an IcoTarget on C0, and a UsableObj that falls onto A0.
	/// </summary>
	public static void BuildMoversScene ()
	{
		Scenes.Audio ();
		Scenes.BuildLevel (2);
		// The manager's own raycast (used for movable blocks) looks for the landing sides' layer.
		Scenes.Configured<ObjectsMoverManager> (Scenes.Obj ("ObjectsMoverManager"), m => m.raycastLayerMask = 1 << SIDES_LAYER);
		Scenes.Obj ("DiamondLaserShaftsController", null, typeof(DiamondLaserShaftsController));

		GameObject a = Group ("GroupA", new Vector3 (-8, 0.5f, -2));
		GameObject b = Group ("GroupB", new Vector3 (-2, 0.5f, -8));
		GameObject c = Group ("GroupC", new Vector3 (-8, 0.5f, -8));
		Side ("A_Front", a.transform, new Vector3 (0, 0, -0.5f), Quaternion.Euler (-90, 0, 0));
		Movable<MovableBox> ("Box1", a.transform, 1);
		Movable<MovableBlock> ("Block1", a.transform, 2);
		Movable<MovableBox> ("Box2", b.transform, 1, typeof(IcoMover));
		Movable<LaserShaft> ("Laser", b.transform, 2);
		Movable<DiamondLaserShaft> ("Shaft1", c.transform, 1);
		Movable<DiamondLaserShaft> ("Shaft2", c.transform, 2);

		// A single-block group for the movable block, an ico target on C0, and a usable object
		// dropped onto A0.
		GameObject d = Scenes.Obj ("GroupD", null, typeof(GroupChildren));
		d.transform.position = new Vector3 (-5, 0.5f, -5);
		GameObject.CreatePrimitive (PrimitiveType.Cube).transform.SetParent (d.transform, false);
		Side ("D0", d.transform, new Vector3 (0, 0.5f, 0), Quaternion.identity);
		GameObject target = GameObject.CreatePrimitive (PrimitiveType.Sphere);
		target.name = "IcoTarget";
		target.transform.position = new Vector3 (-9, 1.3f, -8);
		target.transform.localScale = Vector3.one * 0.6f;
		target.AddComponent<Rigidbody> ().isKinematic = true;
		target.AddComponent<IcoTarget> ();
		GameObject usable = GameObject.CreatePrimitive (PrimitiveType.Cube);
		usable.name = "Usable";
		usable.transform.position = new Vector3 (-9, 3, -2);
		usable.transform.localScale = Vector3.one * 0.5f;
		usable.AddComponent<Rigidbody> ();
		usable.AddComponent<UsableObj> ();
	}

	/// <summary>Three static unit blocks along x with a landing side on each top.</summary>
	static GameObject Group (string name, Vector3 position)
	{
		GameObject group = Scenes.Obj (name, null, typeof(GroupChildren));
		group.transform.position = position;
		string prefix = name.Substring (name.Length - 1);
		for (int i = 0; i < 3; i++) {
			GameObject block = GameObject.CreatePrimitive (PrimitiveType.Cube);
			block.name = "Cube" + i;
			block.transform.SetParent (group.transform, false);
			block.transform.localPosition = new Vector3 (i - 1, 0, 0);
			Side (prefix + i, group.transform, new Vector3 (i - 1, 0.5f, 0), Quaternion.identity);
		}
		return group;
	}

	/// <summary>A thin trigger on a block face; its up vector is the face's outward normal.</summary>
	static DestinationSideScript Side (string name, Transform group, Vector3 local, Quaternion rotation)
	{
		GameObject side = Scenes.Obj (name, group, typeof(BoxCollider));
		side.layer = SIDES_LAYER;
		side.transform.localPosition = local;
		side.transform.localRotation = rotation;
		BoxCollider box = side.GetComponent<BoxCollider> ();
		box.size = new Vector3 (0.9f, 0.2f, 0.9f);
		box.isTrigger = true;
		return side.AddComponent<DestinationSideScript> ();
	}

	/// <summary>A cube with a kinematic body standing on top side number `top` (0..2) of the group.</summary>
	static T Movable<T> (string name, Transform group, int top, params Type[] extra) where T : MovableObject
	{
		GameObject go = GameObject.CreatePrimitive (PrimitiveType.Cube);
		go.name = name;
		go.transform.SetParent (group, false);
		go.transform.localPosition = new Vector3 (top - 1, 1, 0);
		go.transform.localScale = Vector3.one * 0.9f;
		Rigidbody body = go.AddComponent<Rigidbody> ();
		body.isKinematic = true;
		body.useGravity = false;
		foreach (Type t in extra)
			go.AddComponent (t);
		return go.AddComponent<T> ();
	}

	// ---------- input, the player's way ----------

	static Vector3 Screen (Vector3 world)
	{
		return Camera.main.WorldToScreenPoint (world);
	}

	static string F (float v)
	{
		return v.ToString ("0.0", CultureInfo.InvariantCulture);
	}

	static void Drag (Vector3 world, Vector3 by)
	{
		Vector3 s = Screen (world);
		Program.Run ("drag " + F (s.x) + " " + F (s.y) + " " + F (s.x + by.x) + " " + F (s.y + by.y));
	}

	static void Click (Vector3 world)
	{
		Vector3 s = Screen (world);
		Program.Run ("mouse " + F (s.x) + " " + F (s.y));
		Program.Run ("down");
		Program.Run ("up");
	}

	/// <summary>Clicks a side on its edge nearest the camera, beside the object standing on it.</summary>
	static void ClickSideEdge (string side)
	{
		Click (Find (side).transform.position + new Vector3 (0, 0, -0.44f));
	}

	static GameObject Find (string name)
	{
		return GameObject.Find (name);
	}

	static void StartLevel (int scene)
	{
		TestHost.Begin ();
		EngineHost.RegisterScene (BLOCK_MOVER_SCENE, "BlockMover", BuildBlockMoverScene);
		EngineHost.RegisterScene (MOVERS_SCENE, "Movers", BuildMoversScene);
		TestHost.Load (scene);
		// The camera's intro turn locks input until it ends.
		TestHost.Run (7f);
		Assert.False (CameraTopDownRotator.Get ().levelStartLock);
	}

	// ---------- job 13 ----------

	[Fact]
	public void BlockMoverDragsTheBlockAlongItsLineAndRewindBringsItBack ()
	{
		StartLevel (BLOCK_MOVER_SCENE);
		Assert.True (WeaponsManager.Get ().IsSelectedWeapon (EWeaponType.BLOCK_MOVER));
		Transform group = Find ("MovableGroup").transform;
		Vector3 down = Screen (group.position);

		// Press: the connected node B lights up, D (not connected to A) does not.
		Input.SetMousePosition (down);
		Input.SetMouseButton (0, true);
		TestHost.Run (0.5f);
		Color selected = ColorHelper.hexToColor (ColorConfig.Voxel.SELECTED);
		Assert.Equal (selected, Find ("NodeB").GetComponent<Renderer> ().material.color);
		Assert.NotEqual (selected, Find ("NodeD").GetComponent<Renderer> ().material.color);

		// Drag toward B: the aim helper stands on B.
		Input.SetMousePosition (down + TowardMinusX);
		TestHost.Run (0.2f);
		Assert.Contains (UnityEngine.Object.FindObjectsOfType<MovePointerScript> (), p => p.transform.position == NodeB);

		// Release: the block travels to B.
		Input.SetMouseButton (0, false);
		TestHost.Run (1.5f);
		Assert.Equal (NodeB, group.position);

		// Rewind: back to A.
		Program.Run ("press RewindButton");
		TestHost.Run (1f);
		Assert.Equal (NodeA, group.position);

		// The movable group is shot like any other: its node goes down.
		Program.Run ("press WeaponButton(Clone)#2");
		Drag (group.position, new Vector3 (250, 0, 0));
		AimNode node = group.GetComponentInChildren<AimNode> ();
		Assert.True (TestHost.RunUntil (() => node.isDisabled, 5f));
		Assert.DoesNotContain ("Exception", TestHost.Output);
	}

	// Screen drags that the aim reads as -x and -z (camera yaw 45 after the intro).
	static readonly Vector3 TowardMinusX = new Vector3 (-100, -80, 0);
	static readonly Vector3 TowardMinusZ = new Vector3 (120, -40, 0);

	[Fact]
	public void ShortDragOrDragTowardAnUnlinkedNodeLeavesTheBlock ()
	{
		StartLevel (BLOCK_MOVER_SCENE);
		Transform group = Find ("MovableGroup").transform;
		Vector3 down = Screen (group.position);

		// D lies -z of A but has no line to it: no aim helper, and the release moves nothing.
		Input.SetMousePosition (down);
		Input.SetMouseButton (0, true);
		TestHost.Run (0.2f);
		Input.SetMousePosition (down + TowardMinusZ);
		TestHost.Run (0.2f);
		Assert.DoesNotContain (UnityEngine.Object.FindObjectsOfType<MovePointerScript> (), p => p.transform.position == NodeD);
		Input.SetMouseButton (0, false);
		TestHost.Run (1f);
		Assert.Equal (NodeA, group.position);

		// A drag shorter than the cancel distance toward B.
		Drag (group.position, new Vector3 (-5, -4, 0));
		TestHost.Run (1f);
		Assert.Equal (NodeA, group.position);
		Assert.NotEqual (ColorHelper.hexToColor (ColorConfig.Voxel.SELECTED), Find ("NodeB").GetComponent<Renderer> ().material.color);
	}

	[Fact]
	public void EachMoveIsOneRewindStep ()
	{
		StartLevel (BLOCK_MOVER_SCENE);
		Transform group = Find ("MovableGroup").transform;
		Drag (group.position, TowardMinusX);
		TestHost.Run (1f);
		Assert.Equal (NodeB, group.position);
		Drag (group.position, TowardMinusZ);
		TestHost.Run (1f);
		Assert.Equal (NodeC, group.position);

		Program.Run ("press RewindButton");
		TestHost.Run (1f);
		Assert.Equal (NodeB, group.position);
		Program.Run ("press RewindButton");
		TestHost.Run (1f);
		Assert.Equal (NodeA, group.position);
	}

	[Fact]
	public void BlockMoverBallFliesAtItsTargetAndRevertRemovesIt ()
	{
		StartLevel (BLOCK_MOVER_SCENE);
		Transform target = Find ("VoxelBlocksContainer2").GetComponentInChildren<AimNode> ().transform;
		BlockMoverScript ball = BlockMoverScript.CreateInstance (WeaponsManager.Get ().blockMoverPrefab);
		ball.Init (target, EBlockSides.X_BACKWARD);
		Vector3 start = ball.transform.position;
		Assert.True (Vector3.Distance (target.position + new Vector3 (3, 0, 0), start) < 0.01f);

		ball.Fire ();
		TestHost.Run (0.1f);
		Assert.True (ball.transform.position.x < start.x - 1);
		Assert.True (Mathf.Abs (ball.transform.position.z - start.z) < 0.01f);

		ball.RevertSnapshot ();
		TestHost.Run (1f);
		Assert.True (ball == null);
	}

	// ---------- job 14 ----------

	[Fact]
	public void ClickedObjectMovesToAFreeSideOfAnotherGroup ()
	{
		StartLevel (MOVERS_SCENE);
		Transform box = Find ("Box1").transform;
		DestinationSideScript from = Find ("A1").GetComponent<DestinationSideScript> ();
		DestinationSideScript to = Find ("B0").GetComponent<DestinationSideScript> ();

		Click (box.position);
		Assert.Equal (box.GetComponent<MovableObject> (), ObjectsMoverManager.Get ().GetActiveObject1 ());
		Click (to.transform.position);
		TestHost.Run (1.5f);

		Assert.Equal (to.transform.position + new Vector3 (0, 0.5f, 0), box.position);
		Assert.Equal (Find ("GroupB").transform, box.parent);
		Assert.False (from.IsOccupied ());
		Assert.True (to.IsOccupied ());
		Assert.Null (ObjectsMoverManager.Get ().GetActiveObject1 ());

		// The side clicked for the box is not taken for the next click: the block is selected, not moved.
		Transform block = Find ("Block1").transform;
		Vector3 blockStart = block.position;
		Click (block.position);
		TestHost.Run (1.5f);
		Assert.Equal (blockStart, block.position);
		Assert.Equal (block.GetComponent<MovableObject> (), ObjectsMoverManager.Get ().GetActiveObject1 ());
	}

	[Fact]
	public void SidesFacingAnotherWayRefuseAndAnOccupiedSidePassesTheClickToItsOccupant ()
	{
		StartLevel (MOVERS_SCENE);
		Transform box = Find ("Box1").transform, laser = Find ("Laser").transform;
		Vector3 boxStart = box.position, laserStart = laser.position;

		Click (box.position);
		Click (Find ("A_Front").transform.position);
		TestHost.Run (1f);
		Assert.Equal (boxStart, box.position);
		Assert.Equal (box.GetComponent<MovableObject> (), ObjectsMoverManager.Get ().GetActiveObject1 ());

		// B2 holds the laser shaft: the click selects it too and the two swap places and groups.
		ClickSideEdge ("B2");
		TestHost.Run (1.5f);
		Assert.Equal (laserStart, box.position);
		Assert.Equal (boxStart, laser.position);
		Assert.Equal (Find ("GroupB").transform, box.parent);
		Assert.Equal (Find ("GroupA").transform, laser.parent);
		Assert.True (Find ("A1").GetComponent<DestinationSideScript> ().IsOccupied ());
		Assert.True (Find ("B2").GetComponent<DestinationSideScript> ().IsOccupied ());
		Assert.Null (ObjectsMoverManager.Get ().GetActiveObject1 ());
		Assert.Null (ObjectsMoverManager.Get ().GetActiveObject2 ());
	}

	[Fact]
	public void AnotherMovablePassingThroughLeavesAnOccupiedSideHeld ()
	{
		StartLevel (MOVERS_SCENE);
		MovableObject passing = Find ("Box2").GetComponent<MovableObject> ();
		DestinationSideScript held = Find ("A1").GetComponent<DestinationSideScript> ();
		Vector3 start = passing.transform.position;
		Assert.True (held.IsOccupied ());

		passing.SetIsMoving (true);
		passing.transform.position = held.transform.position + new Vector3 (0.3f, 0.5f, 0);
		TestHost.Run (0.1f);
		passing.transform.position = start;
		TestHost.Run (0.1f);
		passing.SetIsMoving (false);
		Assert.True (held.IsOccupied ());
	}

	[Fact]
	public void DiamondShaftClickedAfterAnotherIsLinkedToItByALine ()
	{
		StartLevel (MOVERS_SCENE);
		DiamondLaserShaft shaft1 = Find ("Shaft1").GetComponent<DiamondLaserShaft> ();
		Transform shaft2 = Find ("Shaft2").transform;

		Click (shaft1.transform.position);
		Assert.True (DiamondLaserShaftsController.Get ().IsActiveLaserShaft (shaft1));
		Click (shaft2.position);
		TestHost.Run (0.2f);

		Assert.Null (DiamondLaserShaftsController.Get ().GetActiveLaserShaft ());
		Assert.Null (ObjectsMoverManager.Get ().GetActiveObject1 ());
		List<VectorLine> lines = (List<VectorLine>)typeof(DiamondLaserShaft).GetField ("myLines", BindingFlags.NonPublic | BindingFlags.Instance).GetValue (shaft1);
		VectorLine line = Assert.Single (lines);
		Assert.Equal (new List<Vector3> { shaft1.transform.position, shaft2.position }, line.drawnPoints3);
	}

	[Fact]
	public void SideHeldByAnIcoTargetTakesOnlyAnIcoMover ()
	{
		StartLevel (MOVERS_SCENE);
		Transform box1 = Find ("Box1").transform, box2 = Find ("Box2").transform;
		Vector3 box1Start = box1.position;

		Click (box1.position);
		ClickSideEdge ("C0");
		TestHost.Run (1f);
		Assert.Equal (box1Start, box1.position);

		Click (box1.position);
		Click (box2.position);
		ClickSideEdge ("C0");
		TestHost.Run (1.5f);
		Assert.Equal (Find ("C0").transform.position + new Vector3 (0, 0.5f, 0), box2.position);
		Assert.Equal (Find ("GroupC").transform, box2.parent);
	}

	[Fact]
	public void MovableBlockMovesOntoASideOfASingleBlockGroup ()
	{
		StartLevel (MOVERS_SCENE);
		Transform block = Find ("Block1").transform;

		Click (block.position);
		Assert.Equal (block.GetComponent<MovableObject> (), ObjectsMoverManager.Get ().GetActiveObject1 ());
		Click (Find ("D0").transform.position);
		TestHost.Run (1.5f);

		Assert.Equal (new Vector3 (-5, 1.5f, -5), block.position);
		Assert.Equal (Find ("GroupD").transform, block.parent);
		Assert.False (Find ("A2").GetComponent<DestinationSideScript> ().IsOccupied ());
		Assert.True (Find ("D0").GetComponent<DestinationSideScript> ().IsOccupied ());
	}

	[Fact]
	public void UsableObjectLandingOnASideJoinsItsGroup ()
	{
		StartLevel (MOVERS_SCENE);
		Assert.Equal (Find ("GroupA").transform, Find ("Usable").transform.parent);
	}
}
