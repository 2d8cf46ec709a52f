using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

/// <summary>
/// The menu panel (restart, previous, next, go to level, exit): hidden at start, faded in and out
/// by UIScript; shows the previous and next level buttons only where those levels can be played.
/// </summary>
public class MenuCanvasScript : MonoBehaviour {

	private static MenuCanvasScript instance;

	private CanvasGroup canvasGroup;
	private Tween fadeTween;
	private NextLevelButtonScript nextLevelButton;
	private PreviousLevelButtonScript previousLevelButton;

	public static MenuCanvasScript Get() {
		if (instance == null) {
			instance = FindObjectOfType<MenuCanvasScript>();
		}
		return instance;
	}

	void Awake() {
		canvasGroup = GetComponent<CanvasGroup>();
		nextLevelButton = GetComponentInChildren<NextLevelButtonScript>();
		previousLevelButton = GetComponentInChildren<PreviousLevelButtonScript>();

		canvasGroup.alpha = 0f;
		SetInteractable(false);
	}

	public void Show(float time) {
		SetInteractable(true);
		FadeTo(1f, time);
	}

	public void Hide(float time) {
		SetInteractable(false);
		FadeTo(0f, time);
	}

	// Independent of the time scale, which the level slows down.
	private void FadeTo(float alpha, float time) {
		if (fadeTween != null) {
			fadeTween.Kill();
		}
		fadeTween = DOTween.To(() => canvasGroup.alpha, x => canvasGroup.alpha = x, alpha, time).SetUpdate(UpdateType.Normal, true);
	}

	/// <summary>
	/// Previous shows past level 1; next shows when the next level has been reached before and
	/// this is not the last level.
	/// </summary>
	public void UpdateNextPreviousLevelButtons() {
		int level = SceneManager.GetActiveScene().buildIndex;

		bool isPrevious = level > 1;
		if (previousLevelButton != null) {
			if (isPrevious) {
				previousLevelButton.FadeIn();
			} else {
				previousLevelButton.FadeOut();
			}
			previousLevelButton.GetComponent<Button>().interactable = isPrevious;
		}

		bool isNext = level < GameManagaer.LAST_LEVEL && PlayerPrefs.GetInt(PrefsConfig.LEVEL_PROGRESS) > level;
		if (nextLevelButton != null) {
			if (isNext) {
				nextLevelButton.FadeIn();
			} else {
				nextLevelButton.FadeOut();
			}
			nextLevelButton.GetComponent<Button>().interactable = isNext;
		}
	}

	private void SetInteractable(bool state) {
		canvasGroup.interactable = state;
		canvasGroup.blocksRaycasts = state;
	}
}
