// The menu and the tutorial in the example's levels (jobs 19, 20), the main container's rotator
// (21), the voxel ring (22) and the small level helpers (23), each in the scene it acts in.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using ParticlePlayground;
using static TestHost;

public class MenuTutorialHelpersTests
{
	/// <summary>
	/// Build index under which each test here registers the scene it builds in code and then loads
	/// it.
	/// </summary>
	const int SCENE = 90;

	/// <summary>A scene a developer put together for one script.</summary>
	static void Scene (Action build)
	{
		// Begin comes first so the host starts fresh before the builder is registered and loaded.
		// The tests use objects captured inside the lambda right after Scene returns, so the
		// builder has run by the time Load finishes.
		TestHost.Begin ();
		EngineHost.RegisterScene (SCENE, "Helpers", build);
		TestHost.Load (SCENE);
	}

	static float Alpha (string name)
	{
		// GameObject.Find sees only active objects and returns null when none matches, so a
		// missing name throws NullReferenceException here rather than returning a value.
		return GameObject.Find (name).GetComponent<Image> ().color.a;
	}

	static bool Interactable (string name)
	{
		return GameObject.Find (name).GetComponent<Button> ().interactable;
	}

	/// <summary>Opens the menu, presses one of its buttons and waits for the level it loads.</summary>
	static int FromMenu (string button)
	{
		// The current GameManagaer is taken before the menu opens. Unity's overloaded == reports
		// it as null once the level that holds it is destroyed, which is how the wait below
		// notices the new level.
		GameManagaer old = UnityEngine.Object.FindObjectOfType<GameManagaer> ();
		Program.Run ("press MenuUIButton");
		// Gives the menu time to open before one of its buttons is pressed.
		TestHost.Run (0.3f);
		Program.Run ("press " + button);
		// Fails the test if the old level has not been torn down within 3 seconds.
		Assert.True (RunUntil (() => old == null, 3f));
		// Lets the newly loaded level settle before its build index is read.
		TestHost.Run (1.5f);
		return SceneManager.GetActiveScene ().buildIndex;
	}

	// ---- 19: menu ----

	[Fact]
	public void Job19_MenuRestartsChangesLevelsAndExitsAndHidesRewind ()
	{
		// Starts at build index 2 with level_progress 3, so level 3 is the furthest reached. The
		// neighbour-button checks below depend on this.
		Play (2, ("level_progress", 3));
		Intro ();
		// A first shot gives the rewind button something to undo, so it should now be shown and
		// usable.
		Drag (1, 250, 0);
		TestHost.Run (2f);
		Assert.True (Interactable ("RewindButton"));
		Assert.Equal (1f, Alpha ("RewindButton"), 2);

		// Open: the menu fades in, the rewind button goes; close: it comes back.
		CanvasGroup menu = GameObject.Find ("MenuCanvas").GetComponent<CanvasGroup> ();
		Program.Run ("press MenuUIButton");
		TestHost.Run (1f);
		Assert.Equal (1f, menu.alpha, 2);
		Assert.True (menu.interactable);
		Assert.False (Interactable ("RewindButton"));
		Assert.Equal (0f, Alpha ("RewindButton"), 2);
		// The UI stays locked for as long as the menu is open.
		Assert.True (UIScript.Get ().isUILocked);
		Program.Run ("press MenuUIButton");
		TestHost.Run (1f);
		Assert.Equal (0f, menu.alpha, 2);
		Assert.True (Interactable ("RewindButton"));
		Assert.Equal (1f, Alpha ("RewindButton"), 2);
		// Level 2 of 3 reached: both neighbours offered.
		Assert.Equal (1f, Alpha ("PreviousLevelButton"), 2);
		Assert.Equal (1f, Alpha ("NextLevelButton"), 2);

		// Restart reloads the same build index, 2.
		Assert.Equal (2, FromMenu ("RestartButton"));
		Assert.Equal (3, FromMenu ("NextLevelButton"));
		// Level 3 is the furthest reached: no next.
		Assert.False (Interactable ("NextLevelButton"));
		Assert.Equal (0f, Alpha ("NextLevelButton"), 2);
		// Loading level 3 stores it as last_level, which GoToLevelButton later returns to from
		// level 1.
		Assert.Equal (3, PlayerPrefs.GetInt ("last_level"));
		// Away from level 1 the go-to-level button goes to level 1, where there is no previous...
		Assert.Equal (1, FromMenu ("GoToLevelButton"));
		Assert.False (Interactable ("PreviousLevelButton"));
		Assert.Equal (0f, Alpha ("PreviousLevelButton"), 2);
		// ...and from level 1 to the saved last level.
		Assert.Equal (3, FromMenu ("GoToLevelButton"));
		Assert.Equal (2, FromMenu ("PreviousLevelButton"));

		// The menu is opened again without waiting for its fade. QuitRequested is checked both
		// before and after the press, so the exit button alone is what sets it.
		Program.Run ("press MenuUIButton");
		Assert.False (EngineHost.QuitRequested);
		Program.Run ("press ExitGameButton");
		Assert.True (EngineHost.QuitRequested);
	}

	// ---- 20: tutorial ----

	[Fact]
	public void Job20_FingerHintStartsAfterTheIntroAndHidesOnTheFirstShot ()
	{
		// Level 1 without the intro: the finger hint must stay hidden until Intro runs.
		Play (1);
		TestHost.Run (1f);
		Assert.Equal (0f, Alpha ("Finger"));
		Intro ();
		Transform tutorial = GameObject.Find ("Tutorial").transform;
		Assert.True (RunUntil (() => Alpha ("Finger") > 0.99f, 3f));
		// Once the finger is visible, the Tutorial transform moving past x 150 shows the gesture
		// is playing.
		Assert.True (RunUntil (() => tutorial.localPosition.x > 150f, 3f));
		Drag (1, 250, 0);
		// The first shot must hide the finger within a second.
		Assert.True (RunUntil (() => Alpha ("Finger") == 0f, 1f));
		// It stays hidden: the gesture does not start again.
		for (int i = 0; i < 300; i++) {
			EngineHost.Step ();
			Assert.Equal (0f, Alpha ("Finger"));
			Assert.Equal (0f, Alpha ("FingerTouchAndHold"));
		}
	}

	[Fact]
	public void LevelCompleteStopsTheRunningHint ()
	{
		Play (1);
		Intro ();
		Assert.True (RunUntil (() => Alpha ("Finger") > 0.99f, 3f));
		// Both nodes go down without a shot (as AimNode counts it): the level is complete.
		for (int group = 1; group <= 2; group++) {
			// The first six VoxelBlocks under each node's parent are annihilated before the node
			// is asked to disable. The isLevelComplete assertion after the loop shows this
			// finishes the level.
			AimNode node = Node (group);
			foreach (VoxelBlock v in node.transform.parent.GetComponentsInChildren<VoxelBlock> ().Take (6))
				v.SetIsAnnihilated (true);
			node.TryToDisableAimNode (false);
		}
		Assert.True (SolutionManager.Get ().isLevelComplete);
		// No shot is fired here, so the hint staying hidden for 300 frames comes from completing
		// the level alone.
		for (int i = 0; i < 300; i++)
			EngineHost.Step ();
		Assert.Equal (0f, Alpha ("Finger"));
		Assert.Equal (0f, Alpha ("FingerTouchAndHold"));
	}

	// ---- 21: container rotation ----

	[Fact]
	public void Job21_RotateTurnsTheContainer90PerPlaneAndIgnoresCallsWhileTurning ()
	{
		BlockMainContainerRotator rotator = null;
		// A scene holding only the container and its rotator.
		Scene (() => rotator = Scenes.Obj ("BlocksMainContainer", null, typeof(BlockMainContainerRotator)).GetComponent<BlockMainContainerRotator> ());
		Transform t = rotator.transform;
		// PLANE_Y with true ends at -90 about y. The PLANE_Z call 0.1 s later lands mid-turn and
		// must leave no trace, which is why the final rotation shows only the y turn.
		rotator.Rotate (EBlockSides.PLANE_Y, true);
		TestHost.Run (0.1f);
		rotator.Rotate (EBlockSides.PLANE_Z, false);
		TestHost.Run (0.3f);
		Assert.True (Quaternion.Angle (Quaternion.Euler (0, -90, 0), t.rotation) < 0.1f);
		// The same plane with false turns back, ending at identity.
		rotator.Rotate (EBlockSides.PLANE_Y, false);
		TestHost.Run (0.3f);
		Assert.True (Quaternion.Angle (Quaternion.identity, t.rotation) < 0.1f);
		// About its own z axis.
		rotator.Rotate (EBlockSides.PLANE_Z, true);
		TestHost.Run (0.3f);
		Assert.True (Quaternion.Angle (Quaternion.Euler (0, 0, 90), t.rotation) < 0.1f);
		// Split returns one more piece than there are matches. Three logs give four pieces, so 3
		// here means the ignored call logged nothing.
		Assert.Equal (3, TestHost.Output.Split ("Rotate blocks main container").Length - 1);
	}

	// ---- 22: voxel ring ----

	static CircleInstantiator Ring (bool vertical, float radiusY = 3f, bool circular = false)
	{
		CircleInstantiator ring = null;
		Scene (() => {
			// The holder's gravitable material is set before CircleInstantiator starts.
			Scenes.Obj ("GameAssetsHolder", null, typeof(GameAssetsHolder)).GetComponent<GameAssetsHolder> ().voxelBlockGravitableMaterial = Scenes.Material ("gravitable");
			GameObject prefabs = Scenes.Obj ("Prefabs");
			// The prefab's parent is inactive, so the template cube stays out of the scene's
			// physics and out of GetComponentsInChildren on the ring.
			prefabs.SetActive (false);
			GameObject voxel = GameObject.CreatePrimitive (PrimitiveType.Cube);
			voxel.name = "VoxelBlock";
			voxel.transform.SetParent (prefabs.transform, false);
			// Small enough that neighbours do not touch and push each other off the ring.
			voxel.transform.localScale = Vector3.one * 0.5f;
			voxel.AddComponent<Rigidbody> ();
			voxel.AddComponent<MeshRendererColorScript> ();
			voxel.AddComponent<VoxelBlock> ();
			GameObject go = Scenes.Obj ("Ring", Scenes.Obj ("Level").transform);
			// The tests measure every block against this position, the ring's centre.
			go.transform.position = new Vector3 (1, 10, 2);
			// radiusX is always 3; radiusY and the two flags vary per test.
			ring = Scenes.Configured<CircleInstantiator> (go, c => {
				c.pointPrefab = voxel;
				c.radiusX = 3f;
				c.radiusY = radiusY;
				c.isCircular = circular;
				c.vertical = vertical;
			});
		});
		return ring;
	}

	[Fact]
	public void Job22_CircleInstantiatorBuildsAVerticalJointedRing ()
	{
		CircleInstantiator ring = Ring (true);
		Vector3 c = ring.transform.position;
		VoxelBlock[] blocks = ring.GetComponentsInChildren<VoxelBlock> ();
		Assert.Equal (20, blocks.Length);
		// All 20 blocks lie 3 from the centre (to one decimal) and share its z, so the ring stands
		// in the x-y plane.
		Assert.All (blocks, b => Assert.Equal (3f, (b.transform.position - c).magnitude, 1));
		Assert.All (blocks, b => Assert.Equal (c.z, b.transform.position.z, 2));
		Assert.True (Quaternion.Angle (Quaternion.Euler (0, 0, 90), ring.transform.rotation) < 0.1f);
		// Blocks 1 and 9 are stationary; every block after the first is jointed.
		Assert.Equal (new[] { 1, 9 }, Enumerable.Range (0, 20).Where (i => blocks [i].GetComponent<Rigidbody> ().isKinematic));
		Assert.Equal (new[] { 1, 9 }, Enumerable.Range (0, 20).Where (i => !blocks [i].GetComponent<Rigidbody> ().useGravity));
		Assert.Equal (Enumerable.Range (1, 19), Enumerable.Range (0, 20).Where (i => blocks [i].GetComponent<FixedJoint> () != null));
		// Each joint links the block to the one before it.
		Assert.All (Enumerable.Range (1, 19), i => Assert.Same (blocks [i - 1].GetComponent<Rigidbody> (), blocks [i].GetComponent<FixedJoint> ().connectedBody));
	}

	[Fact]
	public void CircularRingTakesItsXRadiusOnBothAxes ()
	{
		// radiusY is 5 here, but with isCircular set every block still lies at 3.
		CircleInstantiator ring = Ring (true, 5f, true);
		Vector3 c = ring.transform.position;
		Assert.All (ring.GetComponentsInChildren<VoxelBlock> (), b => Assert.Equal (3f, (b.transform.position - c).magnitude, 1));
	}

	[Fact]
	public void HorizontalRingLiesFlatWithItsOwnRadius ()
	{
		// Unlike the vertical ring, the horizontal ring's blocks all stay at the centre's height,
		// have no joints and fall under gravity.
		CircleInstantiator ring = Ring (false);
		Vector3 c = ring.transform.position;
		VoxelBlock[] blocks = ring.GetComponentsInChildren<VoxelBlock> ();
		Assert.Equal (20, blocks.Length);
		Assert.All (blocks, b => Assert.Equal (3.7f, (b.transform.position - c).magnitude, 1));
		Assert.All (blocks, b => Assert.Equal (c.y, b.transform.position.y, 1));
		Assert.All (blocks, b => Assert.Null (b.GetComponent<FixedJoint> ()));
		Assert.All (blocks, b => Assert.True (b.GetComponent<Rigidbody> ().useGravity));
	}

	// ---- 23: level helpers ----

	[Fact]
	public void Job23_BlockCenterOnLevelCentresTheContainerInXZ ()
	{
		GameObject marker = null;
		// This scene is built by hand rather than through Scene because the level needs its audio
		// and BuildLevel.
		TestHost.Begin ();
		Scenes.Audio ();
		EngineHost.RegisterScene (SCENE, "Level", () => {
			Scenes.BuildLevel (1);
			marker = Scenes.Obj ("BlockCenter", GameObject.Find ("BlocksMainContainer").transform, typeof(BlockCenterOnLevelScript));
			// After load the container sits at (-3,0,-2). With it unrotated and unscaled, the
			// marker's world x and z become -3+3 = 0 and -2+2 = 0, matching LevelCenter in x and
			// z. y is not checked.
			marker.transform.localPosition = new Vector3 (3, 1, 2);
		});
		TestHost.Load (SCENE);
		Vector3 center = GameObject.Find ("LevelCenter").transform.position;
		Assert.Equal (center.x, marker.transform.position.x, 3);
		Assert.Equal (center.z, marker.transform.position.z, 3);
		Assert.Equal (new Vector3 (-3, 0, -2), GameObject.Find ("BlocksMainContainer").transform.position);
	}

	[Fact]
	public void Job23_UILightFollowsTheCamera ()
	{
		GameObject light = null;
		Scene (() => {
			Scenes.Cameras ();
			light = Scenes.Obj ("UILight", null, typeof(Light), typeof(UILightScript));
			light.transform.position = new Vector3 (0, 5, 0);
		});
		// The light is reparented under the main camera while keeping its world position, so
		// moving the camera by 4 in x moves the light with it.
		Assert.Same (Camera.main.transform, light.transform.parent);
		Assert.Equal (new Vector3 (0, 5, 0), light.transform.position);
		Camera.main.transform.position += new Vector3 (4, 0, 0);
		Assert.Equal (new Vector3 (4, 5, 0), light.transform.position);
	}

	[Fact]
	public void Job23_CubeImageBGMovesUpToItsGrandparent ()
	{
		GameObject row = null, bg = null;
		Scene (() => {
			row = Scenes.UI ("CubeTypeBlockUI", null, Vector2.zero, new Vector2 (400, 100));
			GameObject image = Scenes.UI ("CubeImage", row.transform, new Vector2 (-150, 0), new Vector2 (80, 80));
			// The hierarchy is row > image > bg, with the script on bg.
			bg = Scenes.UI ("CubeImageBG", image.transform, Vector2.zero, new Vector2 (90, 90), typeof(CubeImageBGScript));
		});
		Assert.Same (row.transform, bg.transform.parent);
		// After the move to the row, bg keeps the image's x of -150, so it stays where it was
		// drawn.
		Assert.Equal (-150f, bg.transform.position.x, 3);
	}

	[Fact]
	public void Job23_SphereRingSpinsForever ()
	{
		GameObject ring = null;
		Scene (() => {
			ring = Scenes.Obj ("SphereRing");
			ring.transform.eulerAngles = new Vector3 (0, 0, 45);
			ring.AddComponent<SphereRingRotator> ();
		});
		// From where it stands, 72 degrees a second, one frame (1.2 degrees) already run by the load.
		TestHost.Run (1.25f);
		Assert.InRange (ring.transform.eulerAngles.z, 135f, 137.5f);
		TestHost.Run (10f);
		Assert.InRange (ring.transform.eulerAngles.z, 135f, 137.5f);
		TestHost.Run (1.25f);
		Assert.InRange (ring.transform.eulerAngles.z, 225f, 227.5f);
	}

	[Fact]
	public void Job23_MeshInverterFlipsItsMesh ()
	{
		GameObject go = null;
		Scene (() => {
			go = Scenes.Obj ("Inside", null, typeof(MeshFilter));
			Mesh mesh = new Mesh ();
			mesh.vertices = new[] { Vector3.zero, Vector3.right, Vector3.up, Vector3.one };
			mesh.normals = Enumerable.Repeat (Vector3.back, 4).ToArray ();
			// A quad of two triangles whose four normals all point back.
			mesh.triangles = new[] { 0, 1, 2, 2, 1, 3 };
			go.GetComponent<MeshFilter> ().sharedMesh = mesh;
			go.AddComponent<MeshInverter> ();
		});
		// The instance mesh is read, the one the inverter works on.
		Mesh flipped = go.GetComponent<MeshFilter> ().mesh;
		// Each triangle's first two indices swap: (0,1,2) becomes (1,0,2) and (2,1,3) becomes
		// (1,2,3). Every normal is negated.
		Assert.Equal (new[] { 1, 0, 2, 1, 2, 3 }, flipped.triangles);
		Assert.All (flipped.normals, n => Assert.Equal (Vector3.forward, n));
	}

	[Fact]
	public void Job23_ThanksEmitSwitchesItsParticles ()
	{
		PlaygroundParticlesC particles = null;
		// Emission starts off; Emit switches the component's emit flag both ways.
		Scene (() => particles = Scenes.Obj ("Thanks", null, typeof(PlaygroundParticlesC), typeof(ThanksEmitScript)).GetComponent<PlaygroundParticlesC> ());
		Assert.False (particles.emit);
		ThanksEmitScript.Get ().Emit (true);
		Assert.True (particles.emit);
		ThanksEmitScript.Get ().Emit (false);
		Assert.False (particles.emit);
	}

	static GameObject Ball (string name, Vector3 at, Vector3 velocity)
	{
		// With gravity off the ball keeps its set velocity in a straight line. The tests start it
		// 3 units away at 10 a second, so it arrives well within the 1 s they run.
		GameObject ball = GameObject.CreatePrimitive (PrimitiveType.Sphere);
		ball.name = name;
		ball.transform.position = at;
		Rigidbody rb = ball.AddComponent<Rigidbody> ();
		rb.useGravity = false;
		rb.velocity = velocity;
		return ball;
	}

	[Fact]
	public void Job23_HingeBlockExplodesItsPartOnANonMeteorHit ()
	{
		GameObject part = null;
		Scene (() => {
			GameObject block = GameObject.CreatePrimitive (PrimitiveType.Cube);
			block.name = "HingeBlock";
			// A kinematic body keeps the block in place when the balls hit it.
			block.AddComponent<Rigidbody> ().isKinematic = true;
			block.AddComponent<HingeBlockScript> ();
			part = Scenes.Obj ("Part", block.transform, typeof(ExplodableMy));
		});
		// The meteor-tagged ball hits from -x and must leave the part active.
		Ball ("Meteor", new Vector3 (-3, 0, 0), new Vector3 (10, 0, 0)).tag = LayersAndTags.Tag.METEOR;
		TestHost.Run (1f);
		Assert.True (part.activeSelf);
		// An untagged ball dropping from above must deactivate the part.
		Ball ("Voxel", new Vector3 (0, 3, 0), new Vector3 (0, -10, 0));
		TestHost.Run (1f);
		Assert.False (part.activeSelf);
	}

	[Fact]
	public void Job23_CenterCubeSwitchesItsTrigger ()
	{
		CenterCubeScript cube = null;
		Scene (() => {
			GameObject go = GameObject.CreatePrimitive (PrimitiveType.Cube);
			// CreatePrimitive already adds the BoxCollider that SetColliderTrigger switches.
			cube = go.AddComponent<CenterCubeScript> ();
		});
		cube.SetColliderTrigger (true);
		Assert.True (cube.GetComponent<BoxCollider> ().isTrigger);
		cube.SetColliderTrigger (false);
		Assert.False (cube.GetComponent<BoxCollider> ().isTrigger);
	}

	[Fact]
	public void Job23_TestHingeJointIgnorerDestroysWhatEntersAndLaunchesItself ()
	{
		Rigidbody body = null;
		Scene (() => {
			GameObject go = GameObject.CreatePrimitive (PrimitiveType.Cube);
			// A trigger collider lets the ball pass into the cube instead of bouncing off.
			go.GetComponent<BoxCollider> ().isTrigger = true;
			body = go.AddComponent<Rigidbody> ();
			body.useGravity = false;
			go.AddComponent<TestHingeJointIgnorer> ();
		});
		GameObject ball = Ball ("Ball", new Vector3 (0, 3, 0), new Vector3 (0, -10, 0));
		Assert.True (RunUntil (() => ball == null, 1f));
		// With gravity off and nothing in its way, the velocity the cube gives itself is still
		// (30,30,30) when read.
		Assert.Equal (Vector3.one * 30, body.velocity);
	}
}
