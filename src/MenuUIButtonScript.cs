using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DarkTonic.MasterAudio;

/// <summary>
/// The button that opens and closes the menu; it slides off screen when the level is finished.
/// Its Button's click is wired in Awake.
/// </summary>
public class MenuUIButtonScript : MonoBehaviour {

	private static MenuUIButtonScript instance;

	private Button button;

	public static MenuUIButtonScript Get() {
		if (instance == null) {
			instance = FindObjectOfType<MenuUIButtonScript>();
		}
		return instance;
	}

	void Awake() {
		button = GetComponent<Button>();
		button.onClick.AddListener(ToggleMenu);
	}

	public void ToggleMenu() {
		if (!button.interactable) {
			return;
		}
		MasterAudio.PlaySound("click", 0.4f, 1f);
		UIScript.Get().ToggleMenu();
	}

	public void MoveOut() {
		button.interactable = false;
		UIScript.Get().HideMenu();
		transform.DOLocalMove(new Vector3(transform.localPosition.x + 300f, transform.localPosition.y, transform.localPosition.z), 0.2f);
	}
}
