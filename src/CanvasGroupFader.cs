/*
 * Fades a CanvasGroup's alpha with DOTween and switches its input on and off. FadeIn first fades
 * out any level-number display, then raises alpha to 1 and re-enables input only when the tween
 * ends. FadeOut cuts input at once, then lowers alpha to 0.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CanvasGroupFader : MonoBehaviour
{
	
	private CanvasGroup canvasGroup;
	// Use this for initialization
	void Awake ()
	{
		canvasGroup = transform.GetComponent<CanvasGroup> ();
        GetComponent<Canvas>().worldCamera = CameraUtil.GetUICamera();
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	public void FadeIn (float time)
	{
        if (LevelNumberStartScript.Get() != null) {
            LevelNumberStartScript.Get().FadeOut();
        }
        DOTween.To (() => canvasGroup.alpha, x => canvasGroup.alpha = x, 1f, time)
			.SetEase (Ease.OutCirc).OnComplete (EnableCanvas);

    }
  
    public void FadeOut(float time)
	{
        DisableCanvas ();
		Tween myTween = DOTween.To (() => canvasGroup.alpha, x => canvasGroup.alpha = x, 0f, time)
			.SetEase (Ease.OutCirc).OnComplete (DisableCanvas);
        if (SceneManager.GetActiveScene().buildIndex != 0)
        {
            if (PlayerPrefs.GetInt("LEVEL_CHANGE_BY_BUTTON") == 1)
            {
                
                // Outside scene 0, a stored LEVEL_CHANGE_BY_BUTTON value of 1 makes the fade start
                // 0.7 seconds later.
                myTween.SetDelay(0.7f);
            }
        }
        
    }

    public void DisableCanvas ()
	{
		canvasGroup.interactable = false;
		canvasGroup.blocksRaycasts = false;
	}

	public void EnableCanvas ()
	{
		canvasGroup.interactable = true;
		canvasGroup.blocksRaycasts = true;
	}
}
