using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The level number shown while the level plays; it fades out when the start screen fades in to
/// cover the level.
/// </summary>
public class LevelNumberStartScript : MonoBehaviour {

	private static LevelNumberStartScript instance;

	public float fadeOutTime = 0.2f;

	private Image[] images;

	public static LevelNumberStartScript Get()
	{
		if (instance == null)
		{
			instance = (LevelNumberStartScript) FindObjectOfType(typeof(LevelNumberStartScript));
		}
		return instance;
	}

	void Awake()
	{
		images = GetComponentsInChildren<Image>();
	}

	public void FadeOut()
	{
		for (int i = 0; i < images.Length; i++)
		{
			images[i].DOFade(0f, fadeOutTime);
		}
	}
}
