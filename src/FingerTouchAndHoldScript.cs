using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

/// <summary>
/// The tutorial's press-and-hold mark: it appears under the finger, stays while the finger drags
/// toward the target, then lets go and starts the tutorial's gesture again, until it is faded out.
/// </summary>
public class FingerTouchAndHoldScript : MonoBehaviour {

	// Seconds the mark stays once shown; covers the tutorial's drag, which ends 0.9 s after the start.
	public float holdTime = 1.0f;
	public float releaseTime = 0.2f;

	private Image image;
	private Coroutine holdCoroutine;

	void Awake () {
		image = GetComponent<Image>();
		Color color = image.color;
		color.a = 0f;
		image.color = color;
	}

	public void FadeIn(float time, float delay) {
		StopHold();
		DOTween.Kill(image);
		image.DOFade(1f, time).SetDelay(delay);
		holdCoroutine = StartCoroutine(HoldAndReleaseCO(delay + time + holdTime));
	}

	public void FadeOut(float time) {
		StopHold();
		DOTween.Kill(image);
		image.DOFade(0f, time);
	}

	private IEnumerator HoldAndReleaseCO(float holdFor) {
		yield return new WaitForSeconds(holdFor);
		image.DOFade(0f, releaseTime);
		yield return new WaitForSeconds(releaseTime);
		holdCoroutine = null;
		TutorialScript.Get().RestartAnimation();
	}

	private void StopHold() {
		if (holdCoroutine != null) {
			StopCoroutine(holdCoroutine);
			holdCoroutine = null;
		}
	}
}
