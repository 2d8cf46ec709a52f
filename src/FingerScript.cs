using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The tutorial's finger image: hidden until the tutorial shows it.
/// </summary>
public class FingerScript : MonoBehaviour {

	private Image image;

	void Awake () {
		image = GetComponent<Image>();
		Color color = image.color;
		color.a = 0f;
		image.color = color;
	}

	public void FadeIn(float time) {
		DOTween.Kill(image);
		image.DOFade(1f, time);
	}

	public void FadeOut(float time) {
		DOTween.Kill(image);
		image.DOFade(0f, time);
	}
}
