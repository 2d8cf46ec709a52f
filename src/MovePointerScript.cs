using UnityEngine;
using DG.Tweening;

/// <summary>
/// Pointer shown over a selected aim node; it shrinks, fades and destroys itself on FadeOut.
/// </summary>
public class MovePointerScript : MonoBehaviour {

	public float fadeOutTime = 0.2f;

	private SpriteRenderer[] spriteRenderers;
	private bool isFadingOut;

	void Awake () {
		spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
	}

	public void FadeOut() {
		if (isFadingOut) {
			return;
		}
		isFadingOut = true;

		for (int i = 0; i < spriteRenderers.Length; i++) {
			spriteRenderers[i].DOFade(0f, fadeOutTime);
		}
		transform.DOKill();
		transform.DOScale(Vector3.zero, fadeOutTime).OnComplete(OnFadeOutComplete);
	}

	void OnFadeOutComplete() {
		Destroy(gameObject);
	}

	public static MovePointerScript CreateInstance(Transform prefab) {
		// Returns null if the prefab has no MovePointerScript.
		return Object.Instantiate<Transform>(prefab).GetComponent<MovePointerScript>();
	}
}
