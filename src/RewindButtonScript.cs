using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DarkTonic.MasterAudio;

/// <summary>
/// The rewind button: shown once a shot has been taken, it brings the level back one shot when
/// clicked, and blinks when the player is out of weapons. Its Button's click is wired in Awake.
/// </summary>
public class RewindButtonScript : MonoBehaviour {

	private static RewindButtonScript instance;

	private Button button;
	private Image image;
	private Tween blinkTween;
	private bool isBlinking;

	public static RewindButtonScript Get() {
		if (instance == null) {
			instance = FindObjectOfType<RewindButtonScript>();
		}
		return instance;
	}

	void Awake() {
		button = GetComponent<Button>();
		image = GetComponent<Image>();

		button.onClick.AddListener(Rewind);
		button.interactable = false;
		image.DOFade(0f, 0f);
	}

	public void Rewind() {
		if (!button.interactable) {
			return;
		}
		MasterAudio.PlaySound("click", 0.4f, 1f);
		TimeKeeper.Get().RevertVoxelsToInitPositions();
	}

	public void ActivateButton(float time) {
		button.interactable = true;
		DOTween.Kill(image);
		image.DOFade(1f, time);
		if (isBlinking) {
			StartBlink();
		}
	}

	/// <summary>
	/// Hides the button; a blink that was running comes back when the button is shown again.
	/// </summary>
	public void DeActivateButton(float time) {
		button.interactable = false;
		KillBlink();
		DOTween.Kill(image);
		image.DOFade(0f, time);
	}

	public void BlinkAnimation() {
		if (isBlinking) {
			return;
		}
		isBlinking = true;
		if (button.interactable) {
			StartBlink();
		}
	}

	public void StopBlinkAnimation() {
		isBlinking = false;
		KillBlink();
		if (button.interactable) {
			image.DOFade(1f, 0.1f);
		}
	}

	private void StartBlink() {
		KillBlink();
		DOTween.Kill(image);
		image.DOFade(1f, 0f);
		blinkTween = image.DOFade(0.2f, 0.4f).SetLoops(-1, LoopType.Yoyo).SetUpdate(UpdateType.Normal, true);
	}

	private void KillBlink() {
		if (blinkTween != null) {
			blinkTween.Kill();
			blinkTween = null;
		}
	}
}
