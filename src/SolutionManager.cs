/*
 * Decides when a level is won and what happens next. Start collects every VoxelBlock, bomb and
 * shooter in the scene, and CheckLevelComplete asks AllSolutionsReady whether the level is solved.
 * On the first success it annihilates the remaining voxels, changes the UI, unlocks achievements,
 * saves progress and slows time. Completion and RestartLevelCO share the nextLevelCOStarted flag,
 * so once either has run the other does nothing. CheckGameOver only signals a lost state by
 * blinking the rewind button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class SolutionManager : MonoBehaviour {

  private static SolutionManager instance = null;
  private VoxelBlock[] allVoxels;
  private BombBlockScript[] bombs;
  private ShootingBlockScript[] shooters;
  private IEnumerator restartCoroutine;
  /// <summary>
  /// Set by the first successful completion or restart; after that, both paths stay blocked for the
  /// rest of the scene.
  /// </summary>
  public bool nextLevelCOStarted;
  public bool isLevelComplete;

  public static SolutionManager Get() {
    if (instance == null)
      instance = (SolutionManager)FindObjectOfType(typeof(SolutionManager));
    return instance;
  }

  /// <summary>
  /// Checks the level complete.
  /// </summary>
  public void CheckLevelComplete() {
    // Must run after Start, because the voxel loop below reads the array that Start fills.
    if (!nextLevelCOStarted && AllSolutionsReady()) {
      nextLevelCOStarted = true;
      isLevelComplete = true;
      // Cancels any coroutine held in restartCoroutine so it cannot reload the scene after the
      // win.
      StopRestartCoroutine();
      for (int i = 0; i<allVoxels.Length; i++) {
        if (!allVoxels[i].IsAnnihilated()) {
          Annihilator.Get().Annihilate(allVoxels[i]);
          allVoxels[i].Fall();
        }
      }
      // Scene 1 passes 1.5 instead of 0 as the button's second argument and also stops and hides
      // the tutorial.
      if (SceneManager.GetActiveScene().buildIndex == 1) {
        GoToNextLevelButtonScript.Get().ActivateButton(0.2f, 1.5f);
        TutorialScript.Get().StopAndHide();
      }
      else
        GoToNextLevelButtonScript.Get().ActivateButton(0.2f, 0);
      if (SceneManager.GetActiveScene().buildIndex == GameManagaer.LAST_LEVEL)
        SteamWorksScript.UnlockAchievement(SteamWorksScript.ACHIEVEMENT_1);
      // Each listed scene unlocks its own ball-saver achievement only if WeaponsManager still
      // reports weapons left at the moment of the win.
      if (SceneManager.GetActiveScene().buildIndex == 11 && !WeaponsManager.Get().IsOutOfWeapons()) {
        SteamWorksScript.UnlockAchievement(SteamWorksScript.BALL_SAVER_11);
      }
      if (SceneManager.GetActiveScene().buildIndex == 46 && !WeaponsManager.Get().IsOutOfWeapons()) {
        SteamWorksScript.UnlockAchievement(SteamWorksScript.BALL_SAVER_46);
      }
      if (SceneManager.GetActiveScene().buildIndex == 50 && !WeaponsManager.Get().IsOutOfWeapons()) {
        SteamWorksScript.UnlockAchievement(SteamWorksScript.BALL_SAVER_50);
      }
      if (SceneManager.GetActiveScene().buildIndex == 53 && !WeaponsManager.Get().IsOutOfWeapons()) {
        SteamWorksScript.UnlockAchievement(SteamWorksScript.BALL_SAVER_53);
      }
      if (SceneManager.GetActiveScene().buildIndex == 61 && !WeaponsManager.Get().IsOutOfWeapons()) {
        SteamWorksScript.UnlockAchievement(SteamWorksScript.BALL_SAVER_61);
      }
      if (SceneManager.GetActiveScene().buildIndex == 62 && !WeaponsManager.Get().IsOutOfWeapons()) {
        SteamWorksScript.UnlockAchievement(SteamWorksScript.BALL_SAVER_62);
      }
      if (SceneManager.GetActiveScene().buildIndex == 65 && !WeaponsManager.Get().IsOutOfWeapons()) {
        SteamWorksScript.UnlockAchievement(SteamWorksScript.BALL_SAVER_65);
      }
      if (SceneManager.GetActiveScene().buildIndex == GameManagaer.LAST_LEVEL && !WeaponsManager.Get().IsOutOfWeapons()) {
        SteamWorksScript.UnlockAchievement(SteamWorksScript.BALL_SAVER_75);
      }
      RewindButtonScript.Get().DeActivateButton(0.2f);
      WeaponButtonsManager.Get().RemoveFromScreen(0.2f);
      LevelFinishLightsScript.Get().TurnOnLights();
      LightSwitchScript.Get().DimOnly();
      // Progress only grows: winning scene 12 with saved progress 10 stores 13, while later
      // replaying scene 5 leaves 13 in place.
      if (PlayerPrefs.GetInt("level_progress") < SceneManager.GetActiveScene().buildIndex + 1)
        PlayerPrefs.SetInt("level_progress", SceneManager.GetActiveScene().buildIndex + 1);
      MasterAudio.PlaySound("level_finished", 0.4f);
      if (SceneManager.GetActiveScene().buildIndex == 1) {
        LogoScript logoScript = FindObjectOfType<LogoScript>();
        if (logoScript != null)
          logoScript.ShowLogo();
      }
      if (LineNodesContainerScript.Get() != null)
        LineNodesContainerScript.Get().FadeLinesOut();
      TimeKeeper.Get().SlowdownTimeScale(true);
      // Every level except the last moves the camera's level centre down.
      if (SceneManager.GetActiveScene().buildIndex != GameManagaer.LAST_LEVEL)
        CameraTopDownRotator.Get().MoveLevelCenterDown();
      MenuUIButtonScript.Get().MoveOut();
    }
  }

  private IEnumerator DimLightsOnLevel32() {
    Debug.Log("Launch next scene start CO");
    // Counts real seconds, so changes to Time.timeScale do not stretch this 3-second wait.
    yield return new WaitForSecondsRealtime(3f);
    LogoScript logoScript = FindObjectOfType<LogoScript>();
    if (logoScript != null)
      logoScript.ShowLogo();
    LevelFinishLightsScript.Get().DimLightsTo(0.2f, 1);
  }

  /// <summary>
  /// Stops the restart coroutine.
  /// </summary>
  private void StopRestartCoroutine() {
    if (restartCoroutine != null) {
      StopCoroutine(restartCoroutine);
      restartCoroutine = null;
    }
  }

  private IEnumerator FadeLevelOutCO() {
    Debug.Log("Launch next scene start CO");
    yield return new WaitForSeconds(0.9f);
  }

  /// <summary>
  /// Loads the next level.
  /// </summary>
  /// <returns>The next level.</returns>
  private IEnumerator LoadNextLevelCO() {
    Debug.Log("Launch next scene start CO");
    yield return new WaitForSeconds(1.5f);
    // Stops every DOTween tween before loading the scene at the next build index, so none of them
    // outlives the scene it animates.
    DOTween.KillAll();
    Debug.Log("Launch next scene " + (SceneManager.GetActiveScene().buildIndex + 1));
    SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
  }

  /// <summary>
  /// Reloads the current scene after 0.1 seconds unless a completion or restart has already run or
  /// TimeKeeper is rewinding; in those cases the coroutine ends at once.
  /// </summary>
  private IEnumerator RestartLevelCO() {
    if (!nextLevelCOStarted && !TimeKeeper.Get().isRewinding) {
      nextLevelCOStarted = true;
      DOTween.KillAll();
      yield return new WaitForSeconds(0.1f);
      SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
  }

  /// <summary>
  /// Checks the game over.
  /// </summary>
  public void CheckGameOver() {
    // Blinks the rewind button only when weapons are used up, none are left on screen and no more
    // than 20 voxels are flying; for example, 21 flying voxels hold it back. Nothing happens
    // during a rewind.
    if (WeaponsManager.Get() != null && !TimeKeeper.Get().isRewinding && WeaponsManager.Get().IsOutOfWeapons()) {
      if (WeaponsManager.Get().weaponsOnScreenCounter <= 0 && Annihilator.Get().flyingVoxels <= 20) {
        RewindButtonScript.Get().BlinkAnimation();
      }
    }
  }

  /// <summary>
  /// Determines whether this instance all solutions ready.
  /// </summary>
  /// <returns><c>true</c> if this instance all solutions ready; otherwise, <c>false</c>.</returns>
  private bool AllSolutionsReady() {
    // Needs exactly 100 percent. A null or empty bombs or shooters array counts as all done, and a
    // missing ConnectorsSolutionManager counts as solved.
    bool isPercentAimNodesReady = Annihilator.Get().GetPercentAimNodes() == 100;
    bool allBombsDetonated = true, allShootersFired = true;
    if (bombs != null) {
      for (int i = 0; i < bombs.Length; i++) {
        if (!bombs[i].IsDetonated()) {
          allBombsDetonated = false;
          break;
        }
      }
    }
    if (shooters != null) {
      for (int i = 0; i < shooters.Length; i++) {
        if (!shooters[i].IsFired()) {
          allShootersFired = false;
          break;
        }
      }
    }
    bool isConnectors = ConnectorsSolutionManager.Get() == null || ConnectorsSolutionManager.Get().IsSolved();
    return isPercentAimNodesReady && allShootersFired && allBombsDetonated && isConnectors;
  }

  /// <summary>
  /// Start this instance.
  /// </summary>
  void Start() {
    // These are gathered only once, so blocks created later are never checked by AllSolutionsReady
    // or annihilated on completion.
    allVoxels = FindObjectsOfType<VoxelBlock>();
    bombs = FindObjectsOfType<BombBlockScript>();
    shooters = FindObjectsOfType<ShootingBlockScript>();
  }

  /// <summary>
  /// Update this instance.
  /// </summary>
  void Update() {

  }
}
