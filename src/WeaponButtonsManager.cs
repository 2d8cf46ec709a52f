/*
 * Builds the column of weapon buttons from a weapon-type-to-count map, animates the panel into
 * place, then unlocks the UI. CreateWeaponButtons locks the UI and starts the build coroutine,
 * either at once or after a 0.7 second wait, and records each started coroutine so
 * StopBuildingButtons can halt them. Buttons are stacked downward, one per timed yield. The
 * background is then resized to the stacked height. When the scale tween finishes,
 * RecalculatePositions refreshes every button's cube-block lines and releases the UI lock.
 * Snapshot, revert and overlay calls are forwarded to each built button.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class WeaponButtonsManager : MonoBehaviour
{
	/// <summary>
	/// Cached singleton, filled lazily by Get from the scene.
	/// </summary>
	private static WeaponButtonsManager instance;

	public Transform weaponButtonPrefab;

	private Vector3 firstButtonPosition;

	public const float WEAPON_IMAGE_UI_DELAY = 0.2f;
	public const float WEAPON_IMAGE_SCALE_IN_BLOCK = 16f;
	public const float WEAPON_IMAGE_SCALE_LOADED = 16f;
	public const float WEAPON_IMAGE_SCALE_READY_TO_FIRE = 20f;
	public const float WEAPON_IMAGE_SCALE_IN_BLOCK_REVERT = 70f;
	public const float CUBE_TYPE_BLOCK_DELAY = 0.05f;
	public const float WEAPON_BUTTON_DELAY = 0.3f;
	public const float WEAPON_BUTTON_SHORT_DELAY = 0.15f;

	private float WEAPON_BUTTON_ANIMATION_TIME = 0.1f;
	private float TO_CORNER_ANIMATION_TIME = 0.2f;
	private float TO_CORNER_ANIMATION_DELAY = 0.2f;


	private Vector3 initPosition;

	private List<WeaponButtonScript> weaponButtons;
	private List<Coroutine> coroutines;
	private ForceFieldActionButtonScript[] forceFieldButtons;
	public bool isInit;

	public Image backgroundVertical;

	/// <summary>
	/// Searches the scene only while the cache is null, so it returns null if no manager exists.
	/// </summary>
	public static WeaponButtonsManager Get()
	{
		if (instance == null)
			instance = FindObjectOfType<WeaponButtonsManager>();

		return instance;
	}

	/// <summary>
	/// Destroys each button's GameObject and empties the list. The list is first created by
	/// CreateWeaponButtonsCO, so this needs a build to have started.
	/// </summary>
	public void RemoveWeaponButtons()
	{
		for (int i = 0; i < weaponButtons.Count; i++)
		{
			Destroy(weaponButtons[i].gameObject);
		}
		weaponButtons.Clear();
	}

	public void TakeSnapshot()
	{
		for (int i = 0; i < weaponButtons.Count; i++)
		{
			weaponButtons[i].TakeSnapshot();
		}
	}

	public void RevertSnapshot()
	{
		for (int i = 0; i < weaponButtons.Count; i++)
		{
			weaponButtons[i].RevertSnapshot();
		}
	}

	/// <summary>
	/// Only buttons with isSelected set are touched: true enables their overlay and false disables
	/// it.
	/// </summary>
	public void ToggleSelectedWeaponButtonVisibility(bool state)
	{
		for (int i = 0; i < weaponButtons.Count; i++)
		{
			if (weaponButtons[i].isSelected)
			{
				if (state)
				{
					weaponButtons[i].EnableSelectedWeaponOverlay();
				}
				else
				{
					weaponButtons[i].DisableSelectedWeaponOverlay();
				}
			}
		}
	}

	public void CreateWeaponButtons(Dictionary<EWeaponType, int> availableWeapons)
	{
		// The UI stays locked until RecalculatePositions runs at the end of the scale tween.
		UIScript.Get().SetUiLocked(true);

		// A stored value of 2 builds immediately. Any other value, including the default 0 when
		// the key is absent, takes the delayed path.
		if (PlayerPrefs.GetInt("LEVEL_CHANGE_BY_BUTTON") == 2)
		{
			coroutines.Add(StartCoroutine(CreateWeaponButtonsCO(availableWeapons)));    
		}
		else
		{
			coroutines.Add(StartCoroutine(BuildWeaponButtonCO(availableWeapons)));		
		}
	}

	private IEnumerator BuildWeaponButtonCO(Dictionary<EWeaponType, int> availableWeapons)
	{
		// After the wait the same build coroutine is started, and both handles end up in the list.
		yield return new WaitForSeconds(0.7f);

        coroutines.Add(StartCoroutine(CreateWeaponButtonsCO(availableWeapons)));
	}

	/// <summary>
	/// Stops every recorded non-null coroutine and returns true if there was at least one. The list
	/// is not cleared, so later calls see the same handles again.
	/// </summary>
	public bool StopBuildingButtons()
	{
		bool isStopped = false;
		if (coroutines != null)
		{
			for (var i = 0; i < coroutines.Count; i++)
			{
				if (coroutines[i] != null)
				{
					StopCoroutine(coroutines[i]);
					isStopped = true;
				}
			}
		}
		return isStopped;
	}

	/// <summary>
	/// Returns the first button whose weaponType equals the argument, or null.
	/// </summary>
	public WeaponButtonScript GetWeaponButtonOfType(EWeaponType weaponTypeIn)
	{
		for (int i = 0; i < weaponButtons.Count; i++)
		{
			if (weaponButtons[i].weaponType.Equals(weaponTypeIn))
			{
				return weaponButtons[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Tweens the panel 300 local units to the right over the given seconds.
	/// </summary>
	public void RemoveFromScreen(float time)
	{
		transform.DOLocalMove(new Vector3(transform.localPosition.x + 300f, transform.localPosition.y, transform.localPosition.z), time);
	}

	IEnumerator CreateWeaponButtonsCO(Dictionary<EWeaponType, int> availableWeapons)
	{
		// A new list is made on each build, so buttons from an earlier build are no longer
		// tracked.
		weaponButtons = new List<WeaponButtonScript>();

		float stackedHeight = 0f;
		float deltaHeight = 80f;
		initPosition = transform.localPosition;
		// The panel is enlarged while building and is later tweened down to 1.2.
		transform.localScale = Vector3.one * 1.9f;

		// Offsets the panel from the parent's left edge by twice its own width, then fixes it at y
		// -130.
		float xPos = -transform.parent.GetComponent<RectTransform>().rect.width / 2 + transform.GetComponent<RectTransform>().rect.width * 2;
		transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(xPos, -130, 0f); 

		int counter = 0;
        bool isUIBlockPresent = false;
		foreach (KeyValuePair<EWeaponType, int> item in availableWeapons)
		{
			WeaponButtonScript weaponButton = WeaponButtonScript.CreateInstance(weaponButtonPrefab);
			weaponButton.transform.SetParent(transform);

			weaponButton.FadeIn(WEAPON_BUTTON_ANIMATION_TIME);
			weaponButton.transform.localScale = Vector3.one * 2.4f;
			// Each button sits at x -90 and moves down by the height stacked so far. For example,
			// with two plain buttons above it, a button lands at y -41 - 160 = -201.
			firstButtonPosition = new Vector3(-90, -41 - stackedHeight, 0f);
			weaponButton.GetComponent<RectTransform>().anchoredPosition3D = firstButtonPosition;
			weaponButton.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;            

            float cubesUIHeight = 0f;
            float nextWeaponButtonDelay = 0f;
            int totalUIBlocks = 0;
			// Init reports the extra height its cube blocks need, a count that scales the image
			// delay, and how many UI blocks it made.
			weaponButton.Init(item.Key, out cubesUIHeight, out nextWeaponButtonDelay, out totalUIBlocks);

			//delay before we build next button
            float newWeaponButtonDelay = (nextWeaponButtonDelay * WEAPON_IMAGE_UI_DELAY) + (totalUIBlocks * CUBE_TYPE_BLOCK_DELAY) + WEAPON_BUTTON_DELAY;
            //substract button delay for the last button
			if(counter == availableWeapons.Count - 1 && counter > 0)
            {
                newWeaponButtonDelay -= WEAPON_BUTTON_DELAY;
            }

			// With blocks, the full button delay is swapped for the short one. For example, with 3
			// and 2 blocks the delay is 0.6 + 0.1 + 0.3 = 1.0, which becomes 0.85, or 0.55 if this
			// is also the last of several buttons.
			if (totalUIBlocks > 0)
			{                
				isUIBlockPresent = true;
				newWeaponButtonDelay -= WEAPON_BUTTON_DELAY;
                newWeaponButtonDelay += WEAPON_BUTTON_SHORT_DELAY;
			}
			
			//update position on the screen
            stackedHeight = stackedHeight + deltaHeight + cubesUIHeight;
            
			// Each button adds 80 plus its cube-block height to the stack used for the next
			// position and for the background.
			weaponButtons.Add(weaponButton);
			counter++;

            yield return new WaitForSeconds(newWeaponButtonDelay);
		}

		// A single button without blocks leaves the background at the zero height set in Awake;
		// otherwise the background is set to the stack height plus 10.
		if(counter > 1 || isUIBlockPresent )
		{
            backgroundVertical.GetComponent<RectTransform>().DOSizeDelta( new Vector2(backgroundVertical.GetComponent<RectTransform>().sizeDelta.x, stackedHeight + 10f), WEAPON_IMAGE_UI_DELAY);
		}

		//after all buttons are build -> mov from corner
        transform.DOLocalMove(initPosition, TO_CORNER_ANIMATION_TIME).SetDelay(TO_CORNER_ANIMATION_DELAY).OnComplete(FadeLevelIn);

        // The move and scale tweens share a duration and delay. Finishing the move starts camera
        // rotation, and finishing the scale recalculates positions and unlocks the UI.
        transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), TO_CORNER_ANIMATION_TIME).SetDelay(TO_CORNER_ANIMATION_DELAY).OnComplete(() =>
		{
			RecalculatePositions(false);
		});

		// Runs as soon as the tweens are started, not after they finish.
		UIScript.Get().InitWeapons();
    }

    private void FadeLevelIn()
    {
        CameraTopDownRotator.Get().StartAutoRotation();
    }

	/// <summary>
	/// isInit acts once: the first call after it is set starts the line fades on the force-field
	/// buttons, then clears the flag. The UI is unlocked on every call.
	/// </summary>
	public void RecalculatePositions(bool reloadWeaponPositions)
	{
		for (int i = 0; i < weaponButtons.Count; i++)
		{
			weaponButtons[i].RecalculateCubeBlocksLinePositions(reloadWeaponPositions);
		}
		if (isInit)
		{
			isInit = false;
			if (forceFieldButtons != null)
			{
				for (int i = 0; i < forceFieldButtons.Length; i++)
				{
					forceFieldButtons[i].StartLinesFade();
				}
			}
		}
		UIScript.Get().SetUiLocked(false);
	}

    private void Awake()
    {
        coroutines = new List<Coroutine>();

		// The background starts collapsed to zero height and keeps its width.
		backgroundVertical.GetComponent<RectTransform>().sizeDelta = new Vector2(backgroundVertical.GetComponent<RectTransform>().sizeDelta.x, 0f);
		Get().isInit = false;
    }

	private void Start()
	{
		// Gathered in Start; RecalculatePositions skips them while this is still null.
		forceFieldButtons = FindObjectsOfType<ForceFieldActionButtonScript>();
	}

	void Update()
	{

	}
}
