/*
 * Fades the button's Image alpha over 0.2 seconds, and on press plays two sounds before UIScript
 * steps back a level.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class PreviousLevelButtonScript : MonoBehaviour {
	Image image;
	void Awake () {
		// Cached here, so FadeIn and FadeOut need Awake to have run.
		image = GetComponent <Image> ();
	}
	public void FadeIn () {
		image.DOFade (1f, 0.2f);
	}
	public void FadeOut () {
		image.DOFade (0f, 0.2f);
	}
	public void PreviousLevel () {
		MasterAudio.PlaySound ("click", 0.4f, 1f);
		MasterAudio.PlaySound ("node_aimed", 0.3f, 0.4f);
		UIScript.Get ().PreviousLevel ();
	}
}
