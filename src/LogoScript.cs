/*
 * Hides the logo's sprites and UI images by zeroing their alpha in Awake; ShowLogo fades all of
 * them to full over fadeInTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The game's logo, hidden until the first level is finished.
/// </summary>
public class LogoScript : MonoBehaviour {

	public float fadeInTime = 1f;

	private SpriteRenderer[] sprites;
	private Image[] images;

	void Awake() {
		sprites = GetComponentsInChildren<SpriteRenderer>();
		images = GetComponentsInChildren<Image>();
		// Only alpha changes, so each part keeps its own tint when it fades back in.
		for (int i = 0; i < sprites.Length; i++) {
			Color color = sprites[i].color;
			color.a = 0f;
			sprites[i].color = color;
		}
		for (int i = 0; i < images.Length; i++) {
			Color color = images[i].color;
			color.a = 0f;
			images[i].color = color;
		}
	}

	public void ShowLogo() {
		for (int i = 0; i < sprites.Length; i++) {
			sprites[i].DOFade(1f, fadeInTime);
		}
		for (int i = 0; i < images.Length; i++) {
			images[i].DOFade(1f, fadeInTime);
		}
	}
}
