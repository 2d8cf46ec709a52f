// Rewind (job 9): each shot takes a snapshot, the rewind button steps the level back one shot,
// the menu hides and shows the button, and out of weapons it blinks.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestHost;

public class RewindTests
{
	static void Play (int level)
	{
		TestHost.Begin ();
		Scenes.Audio ();
		TestHost.Load (level);
		Assert.True (RunUntil (() => !CameraTopDownRotator.Get ().levelStartLock && !UIScript.Get ().isUILocked, 20f));
		TestHost.Run (0.2f);
	}

	static Vector3[] Positions (int group)
	{
		return Voxels (group).Select (v => v.transform.position).ToArray ();
	}

	static Button Rewind {
		get { return GameObject.Find ("RewindButton").GetComponent<Button> (); }
	}

	static float RewindAlpha {
		get { return GameObject.Find ("RewindButton").GetComponent<Image> ().color.a; }
	}

	/// <summary>The weapon panel as the player sees it: texts, and each icon's place, size and parent.</summary>
	static string Panel ()
	{
		Transform panel = WeaponButtonsManager.Get ().transform;
		var texts = panel.GetComponentsInChildren<Text> ().Select (t => t.name + "=" + t.text);
		var icons = panel.GetComponentsInChildren<WeaponImageUI> ().Select (i => i.transform.parent.name + ":" + i.rectTransform.anchoredPosition3D.ToString ("F1") + "x" + i.transform.localScale.x.ToString ("F2"));
		return string.Join (" ", texts.Concat (icons.OrderBy (s => s)));
	}

	static void AssertAt (Vector3[] expected, int group)
	{
		Vector3[] now = Positions (group);
		for (int i = 0; i < now.Length; i++)
			Assert.True (Vector3.Distance (expected [i], now [i]) < 0.01f, "voxel " + i + " at " + now [i] + ", expected " + expected [i]);
	}

	[Fact]
	public void Job9_AShotShowsRewindWhichRestoresTheLevelAndHides ()
	{
		Play (1);
		Assert.False (Rewind.interactable);
		Vector3[] start = Positions (1);
		string panel = Panel ();
		Drag (1, 250, 0);
		TestHost.Run (0.5f);
		Assert.True (Rewind.interactable);
		Assert.Equal (1f, RewindAlpha, 2);
		TestHost.Run (3f);
		Assert.True (Node (1).isDisabled);
		Assert.Equal (100f, WeaponsManager.Get ().GetWeaponPointsPercent (EWeaponType.METEOR));

		// The menu hides the button while it is open.
		Program.Run ("press MenuUIButton");
		TestHost.Run (0.5f);
		Assert.False (Rewind.interactable);
		Assert.Equal (0f, RewindAlpha, 2);
		Program.Run ("press MenuUIButton");
		TestHost.Run (0.5f);
		Assert.True (Rewind.interactable);
		Assert.Equal (1f, RewindAlpha, 2);

		Program.Run ("press RewindButton");
		TestHost.Run (1f);
		AssertAt (start, 1);
		Assert.All (Voxels (1), v => Assert.False (v.IsAnnihilated ()));
		Assert.False (Node (1).isDisabled);
		Assert.Equal (0f, WeaponsManager.Get ().GetWeaponPointsPercent (EWeaponType.METEOR));
		Assert.Equal (1, WeaponsManager.Get ().GetAvailableWeaponOfType (EWeaponType.METEOR));
		Assert.Empty (UnityEngine.Object.FindObjectsOfType<Meteor> ());
		Assert.Equal (panel, Panel ());
		// No snapshot left: the button hides.
		Assert.False (Rewind.interactable);
		Assert.Equal (0f, RewindAlpha, 2);
	}

	// ---- the snapshot rules rewind rests on ----

	[Fact]
	public void FiftySnapshotsStackAndRewindBackToTheStart ()
	{
		Play (1);
		Vector3[] start = Positions (1);
		for (int i = 0; i < 60; i++) {
			TimeKeeper.Get ().TakeSnapshot ();
			Voxels (1) [0].transform.position += Vector3.up;
		}
		// Past 50 each later snapshot overwrites the top, as in every part: 50 rewinds, the last back
		// to the level's start, then the button hides.
		int presses = 0;
		while (Rewind.interactable && presses < 100) {
			Program.Run ("press RewindButton");
			Assert.True (RunUntil (() => TimeKeeper.Get ().isRewinding, 0.2f));
			Assert.True (RunUntil (() => !TimeKeeper.Get ().isRewinding, 1f));
			presses++;
		}
		Assert.Equal (TimeKeeper.MAX_SNAPSHOTS, presses);
		Assert.DoesNotContain ("Exception", TestHost.Output);
		AssertAt (start, 1);
		Assert.Equal (1, WeaponsManager.Get ().GetAvailableWeaponOfType (EWeaponType.METEOR));
	}

	[Fact]
	public void ARewoundNodeCountsAgainForTheLevel ()
	{
		Play (1);
		Drag (1, 250, 0);
		TestHost.Run (3f);
		Assert.True (Node (1).isDisabled);
		Program.Run ("press RewindButton");
		TestHost.Run (1f);
		// Group 1 stands again: downing group 2 alone does not finish the level.
		Drag (2, 0, 250);
		TestHost.Run (4f);
		Assert.True (Node (2).isDisabled);
		Assert.False (SolutionManager.Get ().isLevelComplete);
		Assert.Equal (1, WeaponsManager.Get ().GetAvailableWeaponOfType (EWeaponType.METEOR));
		Drag (1, 250, 0);
		Assert.True (RunUntil (() => SolutionManager.Get ().isLevelComplete, 5f));
	}

	[Fact]
	public void PressesWithNothingToRevertOrDuringARevertAreIgnored ()
	{
		Play (3);
		int mark = TestHost.Output.Length;
		Program.Run ("press RewindButton");
		TestHost.Run (0.5f);
		Assert.DoesNotContain ("ff_anihilate_voxels", TestHost.Output.Substring (mark));
		Vector3[] start1 = Positions (1), start3 = Positions (3);
		Drag (1, 250, 0);
		TestHost.Run (3f);
		Drag (3, 250, 0);
		TestHost.Run (3f);
		Assert.True (Node (1).isDisabled && Node (3).isDisabled);
		Program.Run ("press RewindButton");
		Assert.True (RunUntil (() => TimeKeeper.Get ().isRewinding, 0.2f));
		Program.Run ("press RewindButton");
		TestHost.Run (1f);
		// One step back: group 3 stands, group 1 is still down and one snapshot is left.
		AssertAt (start3, 3);
		Assert.False (Node (3).isDisabled);
		Assert.True (Node (1).isDisabled);
		Assert.True (Rewind.interactable);
		Program.Run ("press RewindButton");
		TestHost.Run (1f);
		AssertAt (start1, 1);
		Assert.False (Node (1).isDisabled);
		Assert.False (Rewind.interactable);
		mark = TestHost.Output.Length;
		Program.Run ("press RewindButton");
		TestHost.Run (0.5f);
		Assert.DoesNotContain ("ff_anihilate_voxels", TestHost.Output.Substring (mark));
		Assert.DoesNotContain ("Exception", TestHost.Output);
	}

	/// <summary>Level 1 with its second group medium, which earns no weapon there: one shot at it spends the last weapon.</summary>
	static void PlayWithoutEarning ()
	{
		TestHost.Begin ();
		EngineHost.RegisterScene (9, "RewindOutOfWeapons", () => {
			Scenes.BuildLevel (1);
			VoxelBlocksContainer group = GameObject.Find ("VoxelBlocksContainer2").GetComponent<VoxelBlocksContainer> ();
			group.type = EVoxelBlockType.MEDIUM;
			VoxelBlockConfig config = VoxelBlockConfig.Init (EVoxelBlockType.MEDIUM);
			foreach (VoxelBlock voxel in group.GetVoxelBlocks ())
				voxel.Init (config);
		});
		Scenes.Audio ();
		TestHost.Load (9);
		Assert.True (RunUntil (() => !CameraTopDownRotator.Get ().levelStartLock && !UIScript.Get ().isUILocked, 20f));
		TestHost.Run (0.2f);
	}

	/// <summary>Lets fades settle, then watches the button's alpha for a second: a blink swings it.</summary>
	static bool Blinking ()
	{
		TestHost.Run (0.6f);
		float min = 1, max = 0;
		for (int i = 0; i < 60; i++) {
			EngineHost.Step ();
			min = Math.Min (min, RewindAlpha);
			max = Math.Max (max, RewindAlpha);
		}
		return max - min > 0.5f;
	}

	[Fact]
	public void OutOfWeaponsTheButtonBlinksUntilRewoundAndAgainAfterRewinds ()
	{
		PlayWithoutEarning ();
		Drag (2, 250, 0);
		Assert.True (WeaponsManager.Get ().IsOutOfWeapons ());
		Assert.False (Blinking ());
		// The ball leaves first, the voxels it knocked off follow: then the button blinks.
		Assert.True (RunUntil (() => WeaponsManager.Get ().weaponsOnScreenCounter == 0, 10f));
		TestHost.Run (2f);
		Assert.True (Blinking ());
		// The menu hides it; closed, it blinks again.
		Program.Run ("press MenuUIButton");
		Assert.False (Blinking ());
		Assert.Equal (0f, RewindAlpha, 2);
		Program.Run ("press MenuUIButton");
		Assert.True (Blinking ());
		Program.Run ("press RewindButton");
		Assert.False (Blinking ());
		Assert.Equal (1, WeaponsManager.Get ().GetAvailableWeaponOfType (EWeaponType.METEOR));

		// Rewound while the ball still flies, the ball goes; the same shot again ends in a blink.
		Drag (2, 250, 0);
		TestHost.Run (1.5f);
		Program.Run ("press RewindButton");
		TestHost.Run (1f);
		Assert.Empty (UnityEngine.Object.FindObjectsOfType<Meteor> ());
		Assert.False (Node (2).isDisabled);
		Drag (2, 250, 0);
		Assert.True (RunUntil (() => WeaponsManager.Get ().weaponsOnScreenCounter == 0, 10f));
		TestHost.Run (2f);
		Assert.True (Blinking ());
	}
}
