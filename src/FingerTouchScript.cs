using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The tutorial's touch mark under the finger; faded out when the tutorial hides.
/// </summary>
public class FingerTouchScript : MonoBehaviour {

	private Image image;

	void Awake () {
		image = GetComponent<Image>();
	}

	public void FadeOut(float time, float delay) {
		DOTween.Kill(image);
		image.DOFade(0f, time).SetDelay(delay);
	}
}
