using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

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
}
