/*
 * Fades the button's image in or out and, when pressed, plays two sounds and then asks UIScript to
 * advance the level.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NextLevelButtonScript : MonoBehaviour
{
    private Image image;

    private void Awake()
    {
        // Cached once here, so FadeIn and FadeOut need Awake to have run before they tween the
        // image's alpha.
        image = GetComponent<Image>();
    }

    public void FadeIn()
    {
        image.DOFade(1, 0.2f);
    }

    public void FadeOut()
    {
        image.DOFade(0, 0.2f);
    }

    public void NextLevel()
    {
        MasterAudio.PlaySound("click", 0.4f, 1f);
        MasterAudio.PlaySound("node_aimed", 0.1f, 0.4f);

        UIScript.Get().NextLevel();
    }
}
