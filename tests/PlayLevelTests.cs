// Playing the example's levels: level start, camera, weapon panel, aim and fire, breaking voxels,
// slow motion and level complete (jobs 2-8), driven by typed commands as a player would.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static TestHost;

public class PlayLevelTests
{
	static int Count (EWeaponType type)
	{
		return WeaponsManager.Get ().GetAvailableWeaponOfType (type);
	}

	static string Output (int from)
	{
		return TestHost.Output.Substring (from);
	}

	// ---- one test per job ----

	[Fact]
	public void Job2_LevelStartPlaysSavesAndShowsItsNumber ()
	{
		Play (2);
		TestHost.Run (1f);
		Assert.Contains ("sound: new_level", TestHost.Output);
		Assert.Equal (2, PlayerPrefs.GetInt ("last_level"));
		Assert.Contains ("image=\"digit_2\" alpha=1.00", Program.State ("LowerNumber"));
		Assert.Contains ("alpha=0.00", Program.State ("UpperNumber"));
		// Past level 1 the previous-level button shows; next waits for the level to be reached.
		Assert.True (GameObject.Find ("PreviousLevelButton").GetComponent<Button> ().interactable);
		Assert.False (GameObject.Find ("NextLevelButton").GetComponent<Button> ().interactable);
		// A press does only what a click could: not on a button turned off, nor in the closed menu.
		Program.Run ("press NextLevelButton");
		Program.Run ("press PreviousLevelButton");
		TestHost.Run (1f);
		Assert.Contains ("button not interactable: NextLevelButton", TestHost.Output);
		Assert.Contains ("button not interactable: PreviousLevelButton", TestHost.Output);
		Assert.Equal (2, SceneManager.GetActiveScene ().buildIndex);
		// The go-to-level button offers level 1.
		Assert.Contains ("image=\"digit_1\"", Program.State ("GoToLevelLowerNumber"));
	}

	[Fact]
	public void Job3_CameraTurnsInThenOrbitsAndSnapsAndLooksTopDown ()
	{
		Play (1);
		Transform pivot = Camera.main.transform.parent;
		Assert.Equal (270f, pivot.eulerAngles.y, 1);
		Intro ();
		Assert.Equal (0f, pivot.eulerAngles.y, 1);
		Program.Run ("drag 640 620 900 620");
		TestHost.Run (1f);
		Assert.Equal (90f, pivot.eulerAngles.y, 1);
		Assert.False (UIScript.Get ().isUILocked);
		float y = Camera.main.transform.position.y;
		Program.Run ("call TopDownButton PointerDown");
		TestHost.Run (1f);
		// Straight above the level centre, 50 up.
		Assert.Equal (new Vector3 (0, 52, 0), Camera.main.transform.position);
		Program.Run ("call TopDownButton PointerUp");
		TestHost.Run (1.5f);
		Assert.Equal (y, Camera.main.transform.position.y, 1);
	}

	[Fact]
	public void Job4_WeaponPanelHasAButtonPerWeaponAndPressSelects ()
	{
		Play (2);
		Intro ();
		WeaponButtonScript[] buttons = WeaponButtonsManager.Get ().GetComponentsInChildren<WeaponButtonScript> ();
		Assert.Equal (new[] { EWeaponType.METEOR, EWeaponType.SUPERBALL }, buttons.Select (b => b.weaponType));
		foreach (WeaponButtonScript b in buttons) {
			Assert.Equal ("x 1", b.GetComponentsInChildren<Text> ().Single (t => t.name == "Counter").text);
			// The loaded weapon's icon, and a row for the voxel type that earns it with one icon
			// (one cube of that type on the level).
			Assert.Equal (2, b.GetComponentsInChildren<WeaponImageUI> ().Length);
			Assert.Single (b.GetComponentInChildren<CubeTypeBlockUI> ().GetComponentsInChildren<WeaponImageUI> ());
		}
		Assert.True (buttons [0].isSelected);
		Program.Run ("press WeaponButton(Clone)#2");
		Assert.Equal (EWeaponType.SUPERBALL, WeaponsManager.Get ().GetSelectedWeapon ());
		Assert.True (buttons [1].isSelected);
		Assert.False (buttons [0].isSelected);
	}

	[Fact]
	public void Job5_DragFromAGroupFiresFromThatSideAndShortDragCancels ()
	{
		Play (1);
		Intro ();
		int mark = TestHost.Output.Length;
		Drag (1, 20, 0);
		TestHost.Run (1f);
		Assert.Empty (UnityEngine.Object.FindObjectsOfType<Meteor> ());
		Assert.Equal (1, Count (EWeaponType.METEOR));
		Assert.DoesNotContain ("ball_charge", Output (mark));
		// A group outside the aim layers takes no press.
		Node (1).gameObject.layer = 0;
		Assert.All (Voxels (1), v => v.gameObject.layer = 0);
		int pressed = TestHost.Output.Length;
		Drag (1, 0, 0);
		Assert.DoesNotContain ("sound: node_aimed", Output (pressed));
		Node (1).gameObject.layer = Scenes.AIM_NODE_LAYER;
		Assert.All (Voxels (1), v => v.gameObject.layer = Scenes.VOXEL_BLOCK_LAYER);

		Drag (1, 250, 0);
		Assert.Equal (0, Count (EWeaponType.METEOR));
		TestHost.Run (0.6f);
		Meteor meteor = UnityEngine.Object.FindObjectOfType<Meteor> ();
		// Dragged right: the ball comes in from +x, at the group's row, flying toward -x.
		Assert.True (meteor.transform.position.x > Node (1).transform.position.x + 5);
		Assert.Equal (Node (1).transform.position.z, meteor.transform.position.z, 1);
		Assert.True (meteor.GetComponent<Rigidbody> ().velocity.x < -50);
		string log = Output (mark);
		Assert.True (log.IndexOf ("sound: ball_charge") < log.IndexOf ("sound: ball_flying_2"));
	}

	[Fact]
	public void FiringOneOfTwoQueuedIconsEndsOnlyItsOwnPanelAnimations ()
	{
		Play (3);
		Intro ();
		Program.Run ("press WeaponButton(Clone)#2");
		TestHost.Run (0.5f);
		Assert.Equal (EWeaponType.METEOR, WeaponsManager.Get ().GetSelectedWeapon ());
		Drag (1, 250, 0);
		// Another panel animation (a weapon earned at once) is still running.
		UIScript.Get ().IncrementUIAnimationsCount ();
		TestHost.Run (0.5f);
		Assert.Equal (1, Count (EWeaponType.METEOR));
		Assert.True (UIScript.Get ().IsUIAnimationsRunning ());
	}

	[Fact]
	public void AimLinesFadeOnceAndAreLetGo ()
	{
		Play (1);
		Intro ();
		Vector3 p = Camera.main.WorldToScreenPoint (Node (1).transform.position);
		Program.Run (FormattableString.Invariant ($"mouse {p.x:F0} {p.y:F0}"));
		Program.Run ("down");
		Program.Run (FormattableString.Invariant ($"mouse {p.x + 250:F0} {p.y:F0}"));
		TestHost.Run (0.2f);
		// Back over the group and held there: the touch line fades out once, not once a frame.
		Program.Run (FormattableString.Invariant ($"mouse {p.x + 5:F0} {p.y:F0}"));
		TestHost.Run (0.1f);
		// The level's own tweens number about 40; a fade started every frame would add some 50.
		Assert.True (DG.Tweening.DOTween.KillAll () < 50);
		// Released: once faded out, the lines are let go.
		Program.Run ("up");
		TestHost.Run (1f);
		BindingFlags own = BindingFlags.NonPublic | BindingFlags.Instance;
		Assert.Null (typeof(TouchAimScript).GetField ("touchLine", own).GetValue (TouchAimScript.Get ()));
		Assert.All ((Vectrosity.VectorLine[])typeof(TouchAimScript).GetField ("aimLines", own).GetValue (TouchAimScript.Get ()), Assert.Null);
	}

	[Fact]
	public void Job6_HitVoxelsFallAreAnnihilatedNodeGoesDownWeaponEarned ()
	{
		Play (1);
		Intro ();
		float[] startY = Voxels (1).Select (v => v.transform.position.y).ToArray ();
		Drag (1, 250, 0);
		Assert.Equal (0, Count (EWeaponType.METEOR));
		Assert.True (RunUntil (() => Node (1).isDisabled, 5f));
		TestHost.Run (3f);
		VoxelBlock[] voxels = Voxels (1);
		Assert.All (voxels, v => Assert.True (v.IsAnnihilated ()));
		Assert.True (voxels.Where ((v, i) => v.transform.position.y < startY [i] - 0.5f).Count () > 20);
		Assert.All (Voxels (2), v => Assert.False (v.IsAnnihilated ()));
		Assert.False (Node (2).isDisabled);
		// A whole ultra-light cube earns a meteor: the count is back and the percent full.
		Assert.Equal (100f, WeaponsManager.Get ().GetWeaponPointsPercent (EWeaponType.METEOR));
		Assert.Equal (1, Count (EWeaponType.METEOR));
		Assert.Contains ("sound: new_weapon", TestHost.Output);
		// The earned icon has flown in: the selected weapon's overlay shows again.
		Assert.False (UIScript.Get ().IsUIAnimationsRunning ());
		Assert.Contains ("alpha=0.60", Program.State ("SelectedWeaponOverlay"));
	}

	[Fact]
	public void Job7_ImpactSlowsTimeAndItComesBack ()
	{
		Play (1);
		Intro ();
		Assert.Equal (0.4f, Time.timeScale, 3);
		Drag (1, 250, 0);
		Assert.True (RunUntil (() => Time.timeScale <= 0.2f + 1e-4f, 3f));
		Assert.False (Node (1).isDisabled);
		Assert.True (RunUntil (() => Time.timeScale >= 0.4f - 1e-4f, 3f));
		Assert.True (Node (1).isDisabled);
	}

	[Fact]
	public void Job8_AllNodesDownCompletesAndTheButtonLoadsTheNextLevel ()
	{
		Play (3);
		Intro ();
		Drag (1, 250, 0);
		TestHost.Run (4f);
		Drag (2, 250, 0);
		TestHost.Run (4f);
		Assert.False (SolutionManager.Get ().isLevelComplete);
		Drag (3, 0, 250);
		Assert.True (RunUntil (() => SolutionManager.Get ().isLevelComplete, 5f));
		Assert.Equal (4, PlayerPrefs.GetInt ("level_progress"));
		Assert.Contains ("sound: level_finished", TestHost.Output);
		Button next = GameObject.Find ("GoToNextLevelButton").GetComponent<Button> ();
		Assert.True (next.interactable);
		Assert.True (RunUntil (() => next.GetComponent<Image> ().color.a > 0.99f, 8f));
		Program.Run ("press GoToNextLevelButton");
		// The start screen fades in over the level, and the level number fades out (in slowed time).
		TestHost.Run (1f);
		Assert.Contains ("alpha=0.00", Program.State ("LowerNumber"));
		// Past the example's three levels the next one is there too.
		Assert.True (RunUntil (() => SceneManager.GetActiveScene ().buildIndex == 4, 3f));
		TestHost.Run (0.5f);
		Assert.Equal (4, PlayerPrefs.GetInt ("last_level"));
	}

	[Fact]
	public void Job8_TheLastLevelUnlocksTheAchievement ()
	{
		Play (GameManagaer.LAST_LEVEL);
		Intro ();
		Drag (1, 250, 0);
		TestHost.Run (4f);
		Drag (2, 250, 0);
		TestHost.Run (4f);
		Assert.DoesNotContain ("achievement:", TestHost.Output);
		Drag (3, 0, 250);
		Assert.True (RunUntil (() => SolutionManager.Get ().isLevelComplete, 5f));
		Assert.Contains ("achievement: " + SteamWorksScript.ACHIEVEMENT_1, TestHost.Output);
	}

	// ---- rules the jobs rest on ----

	[Fact]
	public void Level1DoesNotSaveLastLevelAndShowsNextOnlyWhenReached ()
	{
		Play (1, ("level_progress", 2));
		TestHost.Run (1f);
		Assert.Equal (0, PlayerPrefs.GetInt ("last_level"));
		Assert.False (GameObject.Find ("PreviousLevelButton").GetComponent<Button> ().interactable);
		Assert.True (GameObject.Find ("NextLevelButton").GetComponent<Button> ().interactable);
	}

	[Fact]
	public void NothingFiresDuringTheIntro ()
	{
		Play (1);
		TestHost.Run (2f);
		Assert.True (CameraTopDownRotator.Get ().levelStartLock);
		Drag (1, 250, 0);
		TestHost.Run (0.5f);
		Assert.Empty (UnityEngine.Object.FindObjectsOfType<Meteor> ());
		Assert.Equal (1, Count (EWeaponType.METEOR));
	}

	[Fact]
	public void AimNodeGoesDownOnlyAtItsThreshold ()
	{
		Play (1);
		Intro ();
		AimNode node = Node (1);
		VoxelBlock[] voxels = Voxels (1);
		// 27 voxels, threshold 0.8: 22 standing (0.81) keeps the node, 21 (0.78) takes it down.
		for (int i = 0; i < 5; i++)
			voxels [i].SetIsAnnihilated (true);
		node.TryToDisableAimNode (false);
		Assert.False (node.isDisabled);
		voxels [5].SetIsAnnihilated (true);
		node.TryToDisableAimNode (false);
		Assert.True (node.isDisabled);
		Assert.All (voxels, v => Assert.True (v.IsAnnihilated ()));
	}
}
