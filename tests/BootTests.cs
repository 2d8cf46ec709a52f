/*
 * Checks the boot flow: each test starts a fresh host, loads a scene, advances time, then reads
 * the active build index and saved PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests
{
	[Fact]
	public void StartSceneFadesAndLoadsTheNextScene ()
	{
		TestHost.Begin ();
		TestHost.Load (0);
		SpriteRenderer logo = GameObject.Find ("HamsterLogo").GetComponent<SpriteRenderer> ();
		TestHost.Run (0.6f);
		Assert.Equal (1f, logo.color.a, 2);
		TestHost.Run (2.3f);
		// At 2.9 seconds the start scene is still active; one more second later scene 1 is.
		Assert.Equal (0, SceneManager.GetActiveScene ().buildIndex);
		TestHost.Run (1f);
		Assert.Equal (1, SceneManager.GetActiveScene ().buildIndex);
		Assert.Equal (1, PlayerPrefs.GetInt ("LEVEL_CHANGE_BY_BUTTON"));
	}

	[Fact]
	public void SavedLastLevelIsLoadedInsteadOfTheNextScene ()
	{
		TestHost.Begin ();
		// Saved before loading, so the start scene finds it.
		PlayerPrefs.SetInt ("last_level", 2);
		TestHost.Load (0);
		TestHost.Run (3.5f);
		Assert.Equal (2, SceneManager.GetActiveScene ().buildIndex);
	}

	[Fact]
	public void LevelOpenedWithoutAudioSavesItsIndexAndGoesToTheStart ()
	{
		TestHost.Begin ();
		EngineHost.RegisterScene (3, "Level3", () => new GameObject ("SoundTest").AddComponent<SoundTestSceneScript> ());
		TestHost.Load (3);
		// The switch to scene 0 happens during Load, with no time run.
		Assert.Equal (0, SceneManager.GetActiveScene ().buildIndex);
		Assert.Equal (3, PlayerPrefs.GetInt ("last_level"));
	}
}
