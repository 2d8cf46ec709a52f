/*
 * Sets the frame rate and turns off the camera's depth-of-field effect on the last level. In
 * Start, it saves progress and updates the level-number UI in every scene except index 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DarkTonic.MasterAudio;

public class GameManagaer : MonoBehaviour {

  public const int LAST_LEVEL = 75;

  void Awake() {
    Application.targetFrameRate = 60;
    if (SceneManager.GetActiveScene().buildIndex == LAST_LEVEL)
      Camera.main.GetComponent<PrismEffects>().useDof = false;
  }

	void Start () {
    // Index 0 is skipped, and only indices above 1 are written to "last_level", so scene 1 is
    // never stored.
    if (SceneManager.GetActiveScene().buildIndex != 0) {
      MasterAudio.PlaySound("new_level");
      if (SceneManager.GetActiveScene().buildIndex > 1)
            PlayerPrefs.SetInt("last_level", SceneManager.GetActiveScene().buildIndex);
      if (LevelNumberChangerScript.Get() != null)
        LevelNumberChangerScript.Get().ChangeLevelNumberTo(SceneManager.GetActiveScene().buildIndex);
      if (GoToLevelButton.Get() != null)
        GoToLevelButton.Get().ChangeLevelNumber();
      if (MenuCanvasScript.Get() != null)
        MenuCanvasScript.Get().UpdateNextPreviousLevelButtons();
    }
	}

  // Update is called once per frame
  void Update () {

	}
}
