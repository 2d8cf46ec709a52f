// Bomb blocks, shooting blocks and force fields (jobs 10-12), placed in the example's level 2 as a
// level's scene holds them, started the player's way: a drag fires, UI events press, rewind undoes.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestHost;

public class BombsShootersForceFieldsTests
{
	const int SCENE = 40;

	// ---- scene builders ----

	/// <summary>
	/// Level 2 with extra pieces. `pieces` runs before the level's managers are made (the time keeper
	/// gathers bombs, shooters and buttons when it wakes, as it finds them in a loaded scene);
	/// `after` runs once they exist.
	/// </summary>
	static void Play (Action pieces, Action after = null)
	{
		TestHost.Begin ();
		Scenes.Audio ();
		EngineHost.RegisterScene (SCENE, "Pieces", () => {
			pieces ();
			Scenes.BuildLevel (2);
			ExplosionPrefabs ();
			if (after != null)
				after ();
		});
		TestHost.Load (SCENE);
	}

	/// <summary>The weapons manager's explosion prefabs, which the bombs copy.</summary>
	static void ExplosionPrefabs ()
	{
		Transform prefabs = Program.Find ("Prefabs").transform;
		Func<string, Transform> sphere = name => Mesh (name, prefabs).AddComponent<BombExplosionSphere> ().transform;
		Func<string, Transform> burst = name => Scenes.Obj (name, prefabs, typeof(ParticleSystem)).transform;
		WeaponsManager m = WeaponsManager.Get ();
		m.explosionMeteorBombSpherePrefab = sphere ("ExplosionSphere");
		m.explosionSuperballBombSpherePrefab = sphere ("ExplosionSphereSuperball");
		m.explosionForceFieldBallBombSpherePrefab = sphere ("ExplosionSphereForceField");
		m.explosionBombPrefab = burst ("ExplosionBomb");
		m.explosionBombSuperballPrefab = burst ("ExplosionBombSuperball");
		m.explosionBombForceFieldBallPrefab = burst ("ExplosionBombForceField");
	}

	static GameObject Mesh (string name, Transform parent)
	{
		GameObject go = Scenes.Obj (name, parent, typeof(MeshFilter), typeof(MeshRenderer));
		go.GetComponent<MeshRenderer> ().sharedMaterial = Scenes.Material (name);
		return go;
	}

	static GameObject Cube (string name, Transform parent, Vector3 localPosition, Vector3 scale, PrimitiveType type = PrimitiveType.Cube)
	{
		GameObject go = GameObject.CreatePrimitive (type);
		go.name = name;
		go.transform.SetParent (parent, false);
		go.transform.localPosition = localPosition;
		go.transform.localScale = scale;
		return go;
	}

	static readonly EBlockSides[] SIDES = {
		EBlockSides.X_FORWARD, EBlockSides.X_BACKWARD, EBlockSides.Y_FORWARD, EBlockSides.Y_BACKWARD, EBlockSides.Z_FORWARD, EBlockSides.Z_BACKWARD
	};
	static readonly Vector3[] NORMALS = { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back };

	/// <summary>
	/// A bomb block: the solid core holds the block script and its bomb, the centre cube blinks the
	/// core out, six side panels (trigger bodies without gravity) sit around it under the block.
	/// </summary>
	static BombBlockScript BombBlock (string name, Vector3 at)
	{
		GameObject block = Scenes.Obj (name);
		block.transform.position = at;
		GameObject core = Cube (name + "Core", block.transform, Vector3.zero, Vector3.one);
		core.AddComponent<Bomb> ().voxelsMask = (1 << Scenes.VOXEL_BLOCK_LAYER) | (1 << 0);
		GameObject center = Mesh (name + "Center", core.transform);
		center.transform.localScale = Vector3.one * 0.8f;
		center.AddComponent<BlinkOutDestroyer> ();
		center.AddComponent<BombCenterCube> ();
		for (int i = 0; i < SIDES.Length; i++) {
			Vector3 n = NORMALS [i];
			GameObject panel = Cube (name + "Side" + i, block.transform, n * 0.55f, Vector3.one - 0.9f * new Vector3 (n.x * n.x, n.y * n.y, n.z * n.z));
			panel.GetComponent<BoxCollider> ().isTrigger = true;
			panel.AddComponent<Rigidbody> ().useGravity = false;
			panel.AddComponent<BombSideScript> ().side = SIDES [i];
		}
		return core.AddComponent<BombBlockScript> ();
	}

	/// <summary>
	/// A shooting block: its balls (dimmed, trigger bodies without gravity, facing outward) sit around
	/// the solid core, which holds the block script and blinks out.
	/// </summary>
	static ShootingBlockScript Shooter (string name, Vector3 at, params Vector3[] directions)
	{
		GameObject block = Scenes.Obj (name);
		block.transform.position = at;
		return ShooterIn (block, directions);
	}

	static ShootingBlockScript ShooterIn (GameObject block, Vector3[] directions)
	{
		string name = block.name;
		for (int i = 0; i < directions.Length; i++) {
			GameObject ball = Cube (name + "Ball" + i, block.transform, directions [i] * 0.8f, Vector3.one * 0.5f, PrimitiveType.Sphere);
			ball.tag = LayersAndTags.Tag.METEOR;
			ball.layer = DIMMED_LAYER;
			ball.transform.rotation = Quaternion.LookRotation (directions [i]);
			ball.GetComponent<SphereCollider> ().isTrigger = true;
			ball.AddComponent<Rigidbody> ().useGravity = false;
			ball.AddComponent<MeshRendererColorScript> ();
			ball.AddComponent<LightLayerSwitch> ();
			ball.AddComponent<ShooterSideScript> ();
		}
		GameObject core = Cube (name + "Core", block.transform, Vector3.zero, Vector3.one);
		core.AddComponent<BlinkOutDestroyer> ();
		return core.AddComponent<ShootingBlockScript> ();
	}

	const int DIMMED_LAYER = 12;

	/// <summary>A force-field wall and its action points (the first where it stands), in world space.</summary>
	static ForceWallScript Wall (string name, Transform walls, Vector3 at, params Vector3[] points)
	{
		GameObject wall = Cube (name, walls, at, new Vector3 (0.4f, 4, 4));
		wall.tag = "ForceFieldWall";
		foreach (Vector3 point in points) {
			GameObject p = Scenes.Obj (name + "Point", wall.transform, typeof(ButtonActionPoint));
			p.transform.position = point;
		}
		ForceWallScript script = wall.AddComponent<ForceWallScript> ();
		script.targetPoint = wall.transform.GetChild (0);
		return script;
	}

	/// <summary>A rotator wall: a shooting block whose balls hang on the wall script's object.</summary>
	static ForceWallScript RotatorWall (string name, Transform walls, Vector3 at, params Vector3[] directions)
	{
		GameObject wall = Scenes.Obj (name, walls);
		wall.transform.position = at;
		wall.SetActive (false);
		ForceWallScript script = wall.AddComponent<ForceWallScript> ();
		ShooterIn (wall, directions);
		wall.SetActive (true);
		return script;
	}

	/// <summary>A force-field button on its own canvas: holder, view positions, inner part, index marks.</summary>
	static ForceFieldActionButtonScript FieldButton (string name, Vector2 position, params ForceWallScript[] walls)
	{
		GameObject canvas = Scenes.Canvas (name + "Canvas");
		GameObject holder = Scenes.UI (name + "Holder", canvas.transform, position, new Vector2 (80, 80), typeof(ButtonNewScript));
		for (int i = 0; i < 4; i++)
			Scenes.UI (name + "Position" + i, holder.transform, Vector2.zero, new Vector2 (80, 80), typeof(ButtonPosition));
		GameObject button = Scenes.UI (name, holder.transform, Vector2.zero, new Vector2 (80, 80), typeof(Image), typeof(Button));
		Scenes.UI (name + "Inner", button.transform, Vector2.zero, new Vector2 (60, 60), typeof(InnerButton));
		for (int i = 0; i < 4; i++)
			Scenes.UI (name + "Index" + i, button.transform, Vector2.zero, new Vector2 (8, 8), typeof(ButtonActiveIndex)).GetComponent<ButtonActiveIndex> ().index = i;
		return Scenes.Configured<ForceFieldActionButtonScript> (button, b => b.connectedFields = walls.ToList ());
	}

	/// <summary>The level's weapons manager as set up with other weapons.</summary>
	static void Weapons (params WeaponsManager.AvailableWeapon[] weapons)
	{
		WeaponsManager old = WeaponsManager.Get ();
		Transform meteor = old.meteorPrefab, field = old.meteorForceFieldPrefab;
		WeaponsManager.WeaponsInVoxels[] earns = old.weaponsInVoxelsSetup;
		UnityEngine.Object.DestroyImmediate (old);
		Scenes.Configured<WeaponsManager> (Program.Find ("WeaponsManager"), m => {
			m.meteorPrefab = meteor;
			m.meteorForceFieldPrefab = field;
			m.weaponsOnLevel = weapons;
			m.weaponsInVoxelsSetup = earns;
		});
	}

	static void Click (string button)
	{
		Program.Run ("call " + button + " OnPointerDown");
		Program.Run ("call " + button + " OnPointerUp");
		TestHost.Run (1f);
	}

	/// <summary>The line drawn from the force-field button to the wall.</summary>
	static Vectrosity.VectorLine Line (ForceWallScript wall)
	{
		return UnityEngine.Object.FindObjectsOfType<MyVectorLine> ().Select (l => l.vectorLine).Single (l => l.points3 [1] == wall.transform.position);
	}

	// ---- playing ----

	/// <summary>Drags right from the group's centre on screen: a ball comes from +x along its row.</summary>
	static void Fire (int group)
	{
		Vector3 p = Camera.main.WorldToScreenPoint (Node (group).transform.position);
		Program.Drag (p, p + new Vector3 (250, 0, 0));
	}

	// ---- job 10: bomb blocks ----

	static Vector3[] Positions (Component[] parts)
	{
		return parts.Select (p => p.transform.position).ToArray ();
	}

	[Fact]
	public void Job10_BallHitsBombBlockWhichBlastsAndRewindRestoresIt ()
	{
		// The bomb sits in the path of a ball fired at group 2, in blast range of it, not of group 1.
		BombBlockScript bomb = null;
		Play (() => bomb = BombBlock ("BombBlock", new Vector3 (7, 2, -3)));
		Intro ();
		BombSideScript[] sides = UnityEngine.Object.FindObjectsOfType<BombSideScript> ();
		Vector3[] sidesAt = Positions (sides);
		Vector3[] near = Positions (Voxels (2)), far = Positions (Voxels (1));

		Fire (2);
		Assert.True (RunUntil (bomb.IsDetonated, 3f));
		TestHost.Run (0.1f);
		// The sides fall free and spin; the blast pushed group 2 and left group 1 alone.
		foreach (BombSideScript side in sides) {
			Assert.Null (side.transform.parent);
			Assert.True (side.GetComponent<Rigidbody> ().useGravity);
			Assert.True (side.GetComponent<Rigidbody> ().angularVelocity.magnitude > 1);
		}
		Assert.True (Voxels (2).All (v => v.GetComponent<Rigidbody> ().velocity.magnitude > 5));
		Assert.Equal (far, Positions (Voxels (1)));
		// The centre cube shrinks away and takes the core (and its bomb) with it.
		Transform center = bomb.GetComponentInChildren<BombCenterCube> ().transform;
		Assert.True (RunUntil (() => !bomb.gameObject.activeSelf, 3f));
		Assert.Equal (Vector3.zero, center.localScale);
		for (int i = 0; i < sides.Length; i++)
			Assert.True (Vector3.Distance (sides [i].transform.position, bomb.transform.position) > 1.2f);
		// Level completion was checked: group 1 still stands, so the level goes on.
		Assert.False (SolutionManager.Get ().isLevelComplete);

		TestHost.Run (1f);
		Program.Press ("RewindButton");
		TestHost.Run (1.5f);
		Assert.False (bomb.IsDetonated ());
		Assert.True (bomb.gameObject.activeSelf);
		Assert.Equal (Vector3.one * 0.8f, center.localScale);
		Assert.False (bomb.GetComponent<Collider> ().isTrigger);
		for (int i = 0; i < sides.Length; i++) {
			Assert.Equal (bomb.transform.parent, sides [i].transform.parent);
			Assert.Equal (sidesAt [i], sides [i].transform.position);
			Assert.True (sides [i].GetComponent<Collider> ().isTrigger);
		}
		for (int i = 0; i < near.Length; i++)
			Assert.True (Vector3.Distance (near [i], Voxels (2) [i].transform.position) < 0.01f);
	}

	/// <summary>A block flying at a speed: a cube tagged as a voxel, with a body without gravity.</summary>
	static void Block (Vector3 at, Vector3 velocity)
	{
		GameObject block = Cube ("Block", null, at, Vector3.one);
		block.tag = VoxelBlock.TAG;
		block.AddComponent<Rigidbody> ().useGravity = false;
		block.GetComponent<Rigidbody> ().velocity = velocity;
	}

	[Fact]
	public void BombDetonatesOnlyOnAFastImpactAndAForceFieldWallShieldsWhatLiesBehindIt ()
	{
		// The bomb stands between the groups; a wall between it and group 2.
		BombBlockScript bomb = null;
		Play (() => {
			bomb = BombBlock ("BombBlock", new Vector3 (0, 2, 0));
			Cube ("ForceFieldWall", null, new Vector3 (1.2f, 2, -2.5f), new Vector3 (0.4f, 4, 5)).tag = "ForceFieldWall";
		});
		Vector3[] shielded = Positions (Voxels (2));
		// A block touching it at 1.5 (squared 2.25, under 10) leaves it be.
		Block (new Vector3 (0, 2, 2), new Vector3 (0, 0, -1.5f));
		TestHost.Run (3f);
		Assert.False (bomb.IsDetonated ());
		// One at 6 sets it off.
		Block (new Vector3 (0, 3.5f, 0), new Vector3 (0, -6, 0));
		Assert.True (RunUntil (bomb.IsDetonated, 2f));
		TestHost.Run (0.1f);
		Assert.True (Voxels (1).All (v => v.GetComponent<Rigidbody> ().velocity.magnitude > 5));
		Assert.Equal (shielded, Positions (Voxels (2)));
	}

	// ---- job 11: shooting blocks ----

	[Fact]
	public void Job11_BallHitsShooterWhoseBallsFlyOutOneSpawnsAMeteorFromStrongVoxels ()
	{
		// The shooter sits in the path of a ball fired at group 2 (from +x along its row); its back
		// ball faces a group of strong voxels, its front ball open space.
		ShootingBlockScript shooter = null;
		Play (() => shooter = Shooter ("Shooter", new Vector3 (8, 2, -3), Vector3.back, Vector3.forward),
			() => Scenes.BuildVoxelGroup ("StrongGroup", Program.Find ("BlocksMainContainer").transform, new Scenes.VoxelGroup (8, 2, -10, EVoxelBlockType.STRONG)));
		Intro ();
		ShooterSideScript[] balls = shooter.transform.parent.GetComponentsInChildren<ShooterSideScript> ();
		Vector3[] ballsAt = Positions (balls);

		Fire (2);
		Assert.True (RunUntil (shooter.IsFired, 3f));
		TestHost.Run (0.05f);
		// Every ball left the block, lit, flying the way it faced.
		for (int i = 0; i < balls.Length; i++) {
			Assert.Null (balls [i].transform.parent);
			Assert.Equal (0, balls [i].gameObject.layer);
			Assert.Equal (balls [i].transform.forward * 70, balls [i].GetComponent<Rigidbody> ().velocity);
		}
		// The back ball meets the strong voxels: a new meteor comes at them from beyond.
		Assert.True (RunUntil (() => UnityEngine.Object.FindObjectsOfType<Meteor> ().Any (m => m.transform.position.z < -12 && m.GetComponent<Rigidbody> ().velocity.z > 50), 2f));

		TestHost.Run (1f);
		Program.Press ("RewindButton");
		TestHost.Run (1.5f);
		Assert.False (shooter.IsFired ());
		Assert.True (shooter.gameObject.activeInHierarchy);
		for (int i = 0; i < balls.Length; i++) {
			Assert.Equal (shooter.transform.parent, balls [i].transform.parent);
			Assert.Equal (ballsAt [i], balls [i].transform.position);
			Assert.Equal (Vector3.zero, balls [i].GetComponent<Rigidbody> ().velocity);
		}
	}

	[Fact]
	public void ForceFieldBallFiresAShooterWhoseBallsBreakThroughAndTakeTheirMassBack ()
	{
		// A force-field ball fired at group 2 meets the shooter: its back ball breaks through a group
		// and then bursts a wall far beyond, while its front ball flies on.
		ShootingBlockScript shooter = null;
		ForceWallScript wall = null;
		Play (() => {
			shooter = Shooter ("Shooter", new Vector3 (8, 2, -3), Vector3.back, Vector3.forward);
			wall = Wall ("FarWall", Scenes.Obj ("ForceFieldWalls").transform, new Vector3 (8, 2, -110), new Vector3 (8, 2, -110));
			wall.transform.localScale = new Vector3 (10, 10, 6);
		}, () => {
			Weapons (new WeaponsManager.AvailableWeapon { weaponType = EWeaponType.METEOR_FORCE_FIELD, count = 1 });
			Scenes.BuildVoxelGroup ("BackGroup", Program.Find ("BlocksMainContainer").transform, new Scenes.VoxelGroup (8, 2, -9, EVoxelBlockType.MEDIUM));
		});
		Intro ();
		ShooterSideScript back = shooter.transform.parent.GetComponentsInChildren<ShooterSideScript> () [0];

		Fire (2);
		Assert.True (RunUntil (wall.IsDestroyed, 10f));
		Assert.Equal (1, CameraTopDownRotator.Get ().FlyingBallsCount ());

		TestHost.Run (1f);
		Program.Press ("RewindButton");
		TestHost.Run (1.5f);
		Assert.Equal (1f, back.GetComponent<Rigidbody> ().mass);
	}

	// ---- job 12: force fields ----

	[Fact]
	public void Job12_ButtonMovesWallsAndTurnsRotatorBallExplodesWallRewindRestores ()
	{
		// Wall 1 stands in the path of a ball fired at group 2 (from +x along its row).
		ForceWallScript wall1 = null, wall2 = null, rotator = null;
		Vector3 a = new Vector3 (7, 2, -3), b = new Vector3 (7, 2, 8);
		Vector3[] move = { Vector3.zero, Vector3.forward * 6, Vector3.forward * 12 };
		Play (() => {
			Transform walls = Scenes.Obj ("ForceFieldWalls").transform;
			wall1 = Wall ("Wall1", walls, a, move.Select (m => a - m).ToArray ());
			wall2 = Wall ("Wall2", walls, b, move.Select (m => b + m).ToArray ());
			rotator = RotatorWall ("RotatorWall", walls, new Vector3 (-9, 2, -9), Vector3.forward);
			FieldButton ("FieldButton", new Vector2 (-560, 0), wall1, wall2);
			FieldButton ("RotatorButton", new Vector2 (-560, -150), rotator);
		}, () => {
			Weapons (new WeaponsManager.AvailableWeapon { weaponType = EWeaponType.METEOR_FORCE_FIELD, count = 1 });
			Program.Find ("ForceFieldWalls").AddComponent<ForceFieldWallsContainer> ();
		});
		Intro ();
		TestHost.Run (1f);
		Assert.True (Program.Find ("FieldButton").GetComponent<Button> ().interactable);
		Assert.Equal (Vector3.one, Program.Find ("FieldButton").transform.localScale);
		Assert.Equal (1f, Line (wall2).color.a);

		// Each click moves both walls on to the next of their three points, then back to the first;
		// the lines follow.
		for (int i = 1; i <= 3; i++) {
			Click ("FieldButton");
			Assert.Equal (b + move [i % 3], wall2.transform.position);
			Assert.Equal (a - move [i % 3], wall1.transform.position);
			Assert.Equal (1f, Line (wall2).color.a);
		}
		// The rotator turns 90 degrees per click.
		Click ("RotatorButton");
		Assert.True (Quaternion.Angle (Quaternion.Euler (90, 0, 0), rotator.transform.rotation) < 0.1f);

		// The force-field ball bursts wall 1; its line fades.
		Fire (2);
		Assert.True (RunUntil (wall1.IsDestroyed, 3f));
		TestHost.Run (0.5f);
		Assert.False (wall1.gameObject.activeSelf);
		Assert.Equal (0f, Line (wall1).color.a);
		Click ("FieldButton");
		Assert.Equal (b + move [1], wall2.transform.position);

		// Rewind: the wall is back, and the button's index with it (the walls return).
		Program.Press ("RewindButton");
		TestHost.Run (1.5f);
		Assert.True (wall1.gameObject.activeSelf);
		Assert.False (wall1.IsDestroyed ());
		Assert.Equal (b, wall2.transform.position);
		Click ("FieldButton");
		Assert.Equal (b + move [1], wall2.transform.position);
	}

	[Fact]
	public void ForceFieldButtonCyclesAsManyPointsAsItsWallsHaveAndFadesOnceItsRotatorHasFired ()
	{
		ForceWallScript two = null, four = null;
		Vector3 a = new Vector3 (-9, 2, -9), b = new Vector3 (-9, 2, 9);
		// The rotator's shooter stands in the path of a ball fired at group 1 (from +x along its row);
		// its ball faces group 2.
		Play (() => {
			Transform walls = Scenes.Obj ("ForceFieldWalls").transform;
			two = Wall ("Two", walls, a, a, a + Vector3.right * 2);
			four = Wall ("Four", walls, b, b, b + Vector3.right, b + Vector3.right * 2, b + Vector3.right * 3);
			ForceWallScript rotator = RotatorWall ("RotatorWall", walls, new Vector3 (3, 2, 3), Vector3.back);
			FieldButton ("TwoButton", new Vector2 (-560, 150), two);
			FieldButton ("FourButton", new Vector2 (-560, 0), four);
			FieldButton ("RotatorButton", new Vector2 (-560, -150), rotator);
		}, () => Program.Find ("ForceFieldWalls").AddComponent<ForceFieldWallsContainer> ());
		Intro ();
		TestHost.Run (1f);
		for (int i = 1; i <= 4; i++) {
			Click ("TwoButton");
			Click ("FourButton");
			Assert.Equal (a + Vector3.right * 2 * (i % 2), two.transform.position);
			Assert.Equal (b + Vector3.right * (i % 4), four.transform.position);
		}
		// The buttons turn by a step per point: half a turn for two, a quarter for four.
		Click ("TwoButton");
		Click ("FourButton");
		Assert.Equal (180f, Program.Find ("TwoButton").transform.localEulerAngles.z, 1);
		Assert.Equal (270f, Program.Find ("FourButton").transform.localEulerAngles.z, 1);

		// The buttons hide while balls fly and come back after; not one whose every wall has lost
		// its shooter.
		Transform button = Program.Find ("RotatorButton").transform, other = Program.Find ("FourButton").transform;
		Assert.Equal (Vector3.one, button.localScale);
		Fire (1);
		Assert.True (RunUntil (() => other.localScale == Vector3.zero, 2f));
		Assert.True (RunUntil (() => other.localScale == Vector3.one, 4f));
		Assert.True (UnityEngine.Object.FindObjectOfType<ShootingBlockScript> ().IsFired ());
		Assert.Equal (Vector3.zero, button.localScale);
		Assert.False (button.GetComponent<Button> ().interactable);
	}
}
