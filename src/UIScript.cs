using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// The level's UI: builds the weapon buttons at start, passes weapon state to them, keeps the UI
/// locks and the running UI animations count, opens and closes the menu and changes levels.
/// </summary>
public class UIScript : MonoBehaviour {

	private static UIScript instance;

	// Seconds of real time between a level button and the scene load, so the start screen can cover.
	private const float LEVEL_CHANGE_DELAY = 0.3f;
	private const float RESTART_DELAY = 0.1f;
	private const float MENU_FADE_TIME = 0.2f;

	// The weapon the player chose last; kept selected when a newly earned weapon arrives.
	public EWeaponType lastWeaponSelectedByUser;

	// Set while the menu is open: no aiming and no camera drag.
	public bool isUIAnimationLocked;

	private bool uiLocked;
	private int uiAnimationsCount;
	private bool isWeaponsInit;
	private bool isMenuOpen;
	private bool isChangingLevel;

	/// <summary>
	/// Locked by the camera and the weapon buttons while they animate, or while the menu is open.
	/// </summary>
	public bool isUILocked {
		get { return uiLocked || isUIAnimationLocked; }
	}

	public static UIScript Get() {
		if (instance == null) {
			instance = FindObjectOfType<UIScript>();
		}
		return instance;
	}

	void Start() {
		foreach (EWeaponType weaponType in WeaponsManager.Get().GetAvailableWeapons().Keys) {
			lastWeaponSelectedByUser = weaponType;
			break;
		}
		StartCoroutine(CreateWeaponButtonsCO());
	}

	// One frame later, so every level object has run its Start before the buttons read the level.
	// The buttons' build ends by starting the camera's intro turn.
	private IEnumerator CreateWeaponButtonsCO() {
		yield return null;
		WeaponsManager.Get().CreateWeaponButtons();
	}

	/********* LOCKS ********/

	public void SetUiLocked(bool state) {
		uiLocked = state;
	}

	public void IncrementUIAnimationsCount() {
		uiAnimationsCount++;
	}

	public void DecrementUIAnimationsCount() {
		uiAnimationsCount--;
		if (uiAnimationsCount < 0) {
			uiAnimationsCount = 0;
		} else if (uiAnimationsCount == 0) {
			WeaponButtonsManager.Get().ToggleSelectedWeaponButtonVisibility(true);
		}
	}

	public bool IsUIAnimationsRunning() {
		return uiAnimationsCount > 0;
	}

	/********* WEAPONS ********/

	/// <summary>
	/// Called when all weapon buttons are built: selects the first weapon and shows the counts.
	/// </summary>
	public void InitWeapons() {
		isWeaponsInit = true;
		if (!WeaponsManager.Get().IsWeaponAvailableOnLevel(lastWeaponSelectedByUser) || !WeaponsManager.Get().ToggleWeapon(lastWeaponSelectedByUser)) {
			SelectAnyAvailableWeapon();
		}
		RefreshAvailableWeapons(WeaponsManager.Get().GetAvailableWeapons());
	}

	/// <summary>
	/// Selects the weapon; a weapon with none left is not selected and another one with weapons
	/// left takes its place.
	/// </summary>
	public void ToggleWeapon(EWeaponType weaponType) {
		if (WeaponsManager.Get().ToggleWeapon(weaponType)) {
			lastWeaponSelectedByUser = weaponType;
		} else {
			SelectAnyAvailableWeapon();
		}
		RefreshAvailableWeapons(WeaponsManager.Get().GetAvailableWeapons());
	}

	private void SelectAnyAvailableWeapon() {
		foreach (KeyValuePair<EWeaponType, int> kvp in WeaponsManager.Get().GetAvailableWeapons()) {
			if (kvp.Value > 0) {
				WeaponsManager.Get().ToggleWeapon(kvp.Key);
				return;
			}
		}
	}

	/// <summary>
	/// Shows each weapon's percent, count and selection on its button, once the buttons exist.
	/// </summary>
	public void RefreshAvailableWeapons(Dictionary<EWeaponType, int> availableWeapons) {
		if (!isWeaponsInit) {
			return;
		}
		foreach (KeyValuePair<EWeaponType, int> kvp in availableWeapons) {
			WeaponButtonScript weaponButton = WeaponButtonsManager.Get().GetWeaponButtonOfType(kvp.Key);
			if (weaponButton != null) {
				weaponButton.HandleButtonClicked(WeaponsManager.Get().GetWeaponPointsPercent(kvp.Key), kvp.Value, WeaponsManager.Get().IsSelectedWeapon(kvp.Key));
			}
		}
	}

	public void PlayWeaponButtonFireAnimation(EWeaponType weaponType) {
		WeaponButtonScript weaponButton = GetWeaponButton(weaponType);
		if (weaponButton != null) {
			weaponButton.PlayWeaponFiredAnimation();
		}
	}

	public void PlayNewWeaponAnimation(EWeaponType weaponType, EVoxelBlockType voxelType) {
		WeaponButtonScript weaponButton = GetWeaponButton(weaponType);
		if (weaponButton != null) {
			weaponButton.PlayNewWeaponAnimation(voxelType);
		}
	}

	public void UpdatePercentText(float percent, EWeaponType weaponType, EVoxelBlockType voxelType, VoxelBlock voxel, float delay) {
		WeaponButtonScript weaponButton = GetWeaponButton(weaponType);
		if (weaponButton != null) {
			weaponButton.UpdatePercentText(percent, voxelType, voxel, delay);
		}
	}

	private WeaponButtonScript GetWeaponButton(EWeaponType weaponType) {
		if (!isWeaponsInit) {
			return null;
		}
		return WeaponButtonsManager.Get().GetWeaponButtonOfType(weaponType);
	}

	/********* MENU ********/

	public void ToggleMenu() {
		if (isMenuOpen) {
			HideMenu();
		} else {
			ShowMenu();
		}
	}

	public void ShowMenu() {
		isMenuOpen = true;
		isUIAnimationLocked = true;
		MenuCanvasScript.Get().Show(MENU_FADE_TIME);
		TimeKeeper.Get().HideRewindButtonOnMenuOpen();
	}

	public void HideMenu() {
		if (!isMenuOpen) {
			return;
		}
		isMenuOpen = false;
		isUIAnimationLocked = false;
		MenuCanvasScript.Get().Hide(MENU_FADE_TIME);
		// A finished level keeps its rewind button hidden.
		if (!SolutionManager.Get().isLevelComplete) {
			TimeKeeper.Get().ShowRewindButtonOnMenuClosed();
		}
	}

	/********* LEVELS ********/

	public void RestartLevel() {
		if (TimeKeeper.Get().isRewinding) {
			return;
		}
		// 2: the weapon buttons are built at once and the start screen fades out without waiting.
		LoadLevel(SceneManager.GetActiveScene().buildIndex, 2, RESTART_DELAY);
	}

	public void NextLevel() {
		LoadLevel(SceneManager.GetActiveScene().buildIndex + 1, 1, LEVEL_CHANGE_DELAY);
	}

	public void PreviousLevel() {
		if (SceneManager.GetActiveScene().buildIndex > 1) {
			LoadLevel(SceneManager.GetActiveScene().buildIndex - 1, 1, LEVEL_CHANGE_DELAY);
		}
	}

	/// <summary>
	/// From level 1 goes to the last level played; from any other level goes back to level 1, as
	/// the go-to-level button shows.
	/// </summary>
	public void GoToLevel() {
		int level = 1;
		if (SceneManager.GetActiveScene().buildIndex == 1 && PlayerPrefs.GetInt(PrefsConfig.LAST_LEVEL) > 1) {
			level = PlayerPrefs.GetInt(PrefsConfig.LAST_LEVEL);
		}
		LoadLevel(level, 1, LEVEL_CHANGE_DELAY);
	}

	private void LoadLevel(int buildIndex, int levelChangeByButton, float delay) {
		if (isChangingLevel) {
			return;
		}
		isChangingLevel = true;
		PlayerPrefs.SetInt(PrefsConfig.LEVEL_CHANGE_BY_BUTTON, levelChangeByButton);
		if (levelChangeByButton == 1 && UILevelStartScreen.Get() != null) {
			UILevelStartScreen.Get().FadeIn();
		}
		StartCoroutine(LoadLevelCO(buildIndex, delay));
	}

	private IEnumerator LoadLevelCO(int buildIndex, float delay) {
		yield return new WaitForSecondsRealtime(delay);
		DOTween.KillAll();
		SceneManager.LoadScene(buildIndex);
	}
}
