using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: Xunit.CollectionBehavior (DisableTestParallelization = true)]

/// <summary>Starts each test on a fresh engine: scenes registered, an empty prefs file, console captured.</summary>
public static class TestHost
{
	static StringWriter output;

	/// <summary>Resets the engine, points PlayerPrefs at a new file and captures the console.</summary>
	public static void Begin ()
	{
		string prefs = Path.Combine (Path.GetTempPath (), "prefs-" + Guid.NewGuid ().ToString ("N") + ".txt");
		Environment.SetEnvironmentVariable ("UNITY_PREFS_FILE", prefs);
		EngineHost.Reset ();
		PlayerPrefs.Reload ();
		UnityEngine.Random.InitState (1);
		output = new StringWriter ();
		Console.SetOut (output);
		Scenes.RegisterAll ();
	}

	/// <summary>Loads a registered scene and runs its first frame.</summary>
	public static void Load (int buildIndex)
	{
		SceneManager.LoadScene (buildIndex);
		EngineHost.Step ();
		EngineHost.Step ();
	}

	public static void Run (float seconds)
	{
		EngineHost.Run (seconds);
	}

	/// <summary>Everything printed since Begin.</summary>
	public static string Output {
		get { return output.ToString (); }
	}

	// ---- playing the example's levels ----

	/// <summary>Starts a level as reached from scene 0 (the audio object lives on), with saved prefs.</summary>
	public static void Play (int level, params (string key, int value)[] prefs)
	{
		Begin ();
		foreach (var p in prefs)
			PlayerPrefs.SetInt (p.key, p.value);
		Scenes.Audio ();
		Load (level);
	}

	public static bool RunUntil (Func<bool> condition, float seconds)
	{
		for (float t = 0; t < seconds && !condition (); t += EngineHost.FrameTime)
			EngineHost.Step ();
		return condition ();
	}

	/// <summary>Waits out the intro: weapon buttons built, camera turned in and unlocked.</summary>
	public static void Intro ()
	{
		Assert.True (RunUntil (() => !CameraTopDownRotator.Get ().levelStartLock && !UIScript.Get ().isUILocked, 20f));
		Run (0.2f);
	}

	public static AimNode Node (int group)
	{
		return UnityEngine.Object.FindObjectsOfType<AimNode> ().Single (n => n.transform.parent.name == "VoxelBlocksContainer" + group);
	}

	public static VoxelBlock[] Voxels (int group)
	{
		return Node (group).transform.parent.GetComponentsInChildren<VoxelBlock> ();
	}

	/// <summary>Drags from the group's centre on screen by dx, dy pixels, as the player does.</summary>
	public static void Drag (int group, float dx, float dy)
	{
		Vector3 p = Camera.main.WorldToScreenPoint (Node (group).transform.position);
		Program.Run (FormattableString.Invariant ($"drag {p.x:F0} {p.y:F0} {p.x + dx:F0} {p.y + dy:F0}"));
	}
}
