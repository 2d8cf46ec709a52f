/*
 * Makes a UI image flash. Blink fades its alpha from 0 to full over 0.05 seconds, and a completion
 * callback then fades it back to 0 over 0.1 seconds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WeaponButtonBlinkSprite : MonoBehaviour
{
    private Image image;
    private void Awake()
    {
        image = GetComponent<Image>();
        image.GetComponent<Canvas>().sortingOrder = -9;
    }

    public void Blink()
    {
        FadeBlinkIn(0.05f);
        
    }


    private void FadeBlinkIn(float duration)
    {
        if (image != null)
        {
            // Stops any tween tagged with this image through SetTarget, so a new blink restarts
            // from transparent instead of competing with a fade that is still running.
            DOTween.Kill(image);
            var color = image.color;
            color.a = 0;
            image.color = color;
            DOTween.ToAlpha(() => image.color, x => image.color = x, 1, duration).SetTarget(image).OnComplete(FadeBlinkOut);
        }
    }

    private void FadeBlinkOut()
    {
        if (image != null)
        {
            DOTween.Kill(image);
            DOTween.ToAlpha(() => image.color, x => image.color = x, 0, 0.1f).SetTarget(image);

        }
    }
}
