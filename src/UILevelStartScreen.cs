/*
 * Level start screen. Awake makes its child image named "Background" fully opaque. Start caches
 * the fader and begins a half-second fade-out at once. FadeIn and FadeOutAndDisable both fade
 * through the CanvasGroupFader over 0.5 seconds.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class UILevelStartScreen : MonoBehaviour {

	private static UILevelStartScreen instance;
	CanvasGroupFader canvasGroupFader;
	private WeaponsInCubesGenerator weaponsInCubesGenerator;
	private Image background;

    public static UILevelStartScreen Get()
    {
        if (instance == null) instance = (UILevelStartScreen) FindObjectOfType(typeof(UILevelStartScreen));
        return instance;
    }

	void Start () {
		canvasGroupFader = transform.GetComponent<CanvasGroupFader>();
		weaponsInCubesGenerator = GetComponentInChildren<WeaponsInCubesGenerator>();
		// The screen starts fading out as soon as the scene begins.
		FadeOutAndDisable();
	}

	void Awake()
	{
		Image[] images = GetComponentsInChildren<Image>();
		// Only the first child Image whose object is named "Background" is used; the loop stops at
		// that match.
		for(int i = 0; i < images.Length; i++)
		{
			if(images[i].transform.name.Equals("Background"))
			{
				background = images[i];
				break;
			}
		}
		// Only the alpha changes to 1; the authored RGB stays as it is.
		Color color = background.color;
		color.a = 1;
		background.color = color;
	}
	// Update is called once per frame
	void Update () {
	
	}

	public void FadeIn()
	{
		canvasGroupFader.FadeIn(0.5f);
	}

	public void FadeOutAndDisable()
	{
		canvasGroupFader.FadeOut(0.5f);
	}

	private IEnumerator DisableWeaponsInCubes(float time)
	{
		yield return new WaitForSeconds(time);
	}
}
