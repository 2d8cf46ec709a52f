/*
 * Shows number sprites on this object's Image, fading its alpha with DOTween and tracking
 * visibility. A null sprite hides the image; otherwise a visible image fades out before the new
 * sprite fades in.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class NumberScript : MonoBehaviour {
    private Image image;
    private bool isVisible = true;

    private void Awake() {
        image = GetComponent<Image>();
    }

    public void ChangeNumberSpriteTo(Sprite sprite) {
        if (sprite == null) {
            image.DOFade(0f, 0.3f);
            isVisible = false;
            return;
        }

        if (isVisible) {
            // The sprite swaps only after the 0.1s fade-out completes.
            image.DOFade(0f, 0.1f).OnComplete(() => SetNewSpriteAndFadeIn(sprite));
        }
        else {
            image.DOFade(1f, 0f);
            image.sprite = sprite;
        }

        // Set at once, before the delayed fade-in has run.
        isVisible = true;
    }

    public void ChangeStartNumberSpriteTo(Sprite sprite) {
        if (sprite == null) {
            image.DOFade(0f, 0f);
            return;
        }

        // Reset to transparent so the 0.2s fade-in starts from zero.
        image.DOFade(0f, 0f);
        image.DOFade(1f, 0.2f);
        image.sprite = sprite;
    }

    public void FadeOut() {
        image.DOFade(0f, 0f);
    }

    public void FadeIn() {
        image.DOFade(1f, 0f);
    }

    private void SetNewSpriteAndFadeIn(Sprite sprite) {
        image.DOFade(1f, 0.2f);
        image.sprite = sprite;
    }

    // Update is called once per frame
    void Update () {
        
	}
}
