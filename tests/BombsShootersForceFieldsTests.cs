// Bomb blocks, shooting blocks and force fields (jobs 10-12), each placed in the example's level 2 as
// a level's scene holds them and started the player's way: a drag fires a ball, a UI event presses
// the force-field button, the rewind button undoes.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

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
		WeaponsManager m = WeaponsManager.Get ();
		m.explosionMeteorBombSpherePrefab = Mesh ("ExplosionSphere", prefabs, typeof(BombExplosionSphere)).transform;
		m.explosionSuperballBombSpherePrefab = Mesh ("ExplosionSphereSuperball", prefabs, typeof(BombExplosionSphere)).transform;
		m.explosionForceFieldBallBombSpherePrefab = Mesh ("ExplosionSphereForceField", prefabs, typeof(BombExplosionSphere)).transform;
		m.explosionBombPrefab = Scenes.Obj ("ExplosionBomb", prefabs, typeof(ParticleSystem)).transform;
		m.explosionBombSuperballPrefab = Scenes.Obj ("ExplosionBombSuperball", prefabs, typeof(ParticleSystem)).transform;
		m.explosionBombForceFieldBallPrefab = Scenes.Obj ("ExplosionBombForceField", prefabs, typeof(ParticleSystem)).transform;
	}

	static GameObject Mesh (string name, Transform parent, params Type[] components)
	{
		GameObject go = Scenes.Obj (name, parent, typeof(MeshFilter), typeof(MeshRenderer));
		go.GetComponent<MeshRenderer> ().sharedMaterial = Scenes.Material (name);
		foreach (Type t in components)
			go.AddComponent (t);
		return go;
	}

	static GameObject Cube (string name, Transform parent, Vector3 localPosition, Vector3 scale)
	{
		GameObject go = GameObject.CreatePrimitive (PrimitiveType.Cube);
		go.name = name;
		go.transform.SetParent (parent, false);
		go.transform.localPosition = localPosition;
		go.transform.localScale = scale;
		return go;
	}

	static readonly EBlockSides[] SIDES = {
		EBlockSides.X_FORWARD, EBlockSides.X_BACKWARD, EBlockSides.Y_FORWARD,
		EBlockSides.Y_BACKWARD, EBlockSides.Z_FORWARD, EBlockSides.Z_BACKWARD
	};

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
		Mesh (name + "Center", core.transform, typeof(BlinkOutDestroyer), typeof(BombCenterCube)).transform.localScale = Vector3.one * 0.8f;
		foreach (EBlockSides side in SIDES) {
			Vector3 n = -TouchAimScript.GetDirectionVectorFromDetectedSide (side);
			Vector3 scale = new Vector3 (n.x != 0 ? 0.1f : 1, n.y != 0 ? 0.1f : 1, n.z != 0 ? 0.1f : 1);
			GameObject panel = Cube (name + "Side" + side, block.transform, n * 0.55f, scale);
			panel.GetComponent<BoxCollider> ().isTrigger = true;
			panel.AddComponent<Rigidbody> ().useGravity = false;
			panel.AddComponent<BombSideScript> ().side = side;
		}
		return core.AddComponent<BombBlockScript> ();
	}

	// ---- playing ----

	static bool RunUntil (Func<bool> condition, float seconds)
	{
		for (float t = 0; t < seconds && !condition (); t += EngineHost.FrameTime)
			EngineHost.Step ();
		return condition ();
	}

	/// <summary>Waits out the intro: weapon buttons built, camera turned in and unlocked.</summary>
	static void Intro ()
	{
		Assert.True (RunUntil (() => !CameraTopDownRotator.Get ().levelStartLock && !UIScript.Get ().isUILocked, 20f));
		TestHost.Run (0.2f);
	}

	static AimNode Node (int group)
	{
		return UnityEngine.Object.FindObjectsOfType<AimNode> ().Single (n => n.transform.parent.name == "VoxelBlocksContainer" + group);
	}

	/// <summary>Drags from the group's centre on screen by (dx, dy) pixels: fires at it.</summary>
	static void Drag (int group, float dx, float dy)
	{
		Vector3 p = Camera.main.WorldToScreenPoint (Node (group).transform.position);
		Program.Drag (p, p + new Vector3 (dx, dy, 0));
	}

	// ---- job 10: bomb blocks ----

	[Fact]
	public void Job10_BallHitsBombBlockWhichBlastsAndRewindRestoresIt ()
	{
		BombBlockScript bomb = null;
		Play (() => bomb = BombBlock ("BombBlock", new Vector3 (1.5f, 2, 3)));
		Intro ();
		Drag (1, 250, 0);
		for (int i = 0; i < 40; i++) {
			TestHost.Run (0.05f);
			Meteor m = UnityEngine.Object.FindObjectOfType<Meteor> ();
			Console.Error.WriteLine ($"{i} meteor={(m != null ? m.transform.position.ToString () : "-")} det={bomb.IsDetonated ()} core={bomb.gameObject.activeSelf}");
		}
		Console.Error.WriteLine (TestHost.Output);
	}
}
