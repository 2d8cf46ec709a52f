/*
 * Drives one weapon button in the UI: a row of weapon images that appear, fire and shift, plus a
 * column of cube-type blocks that show voxel progress toward that weapon. Init spawns the images,
 * then after a delay a coroutine builds the blocks from WeaponsManager setup data; AddWeapon and
 * PlayWeaponFiredAnimation later grow and shrink the row. availableWeaponsList is the shared
 * state: its order is the firing order, and each image's finalPosition is where the next image
 * gets stacked. Tweens report to UIScript's animation counter and lock, and TakeSnapshot and
 * RevertSnapshot save and restore the row and blocks as a stack.
 */
using DarkTonic.MasterAudio;
using Assets.ProgressBars.Scripts;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class WeaponButtonScript : MonoBehaviour
{
    public enum EButtonState
    {
        SELECTED, UNSELECTED, AVAILABLE, UNAVAILABLE
    };

    public EWeaponType weaponType;

    private Button button;
    private Image buttonImage;
    private Image weaponTypeImage;
    private Image movableImageSprite;
    private GuiProgressBarUI progressBar = null;
    private Text percentText;
    private Text counterText;

    /// <summary>
    /// Last percent accepted by HandleButtonClicked or UpdatePercentText.
    /// </summary>
    private float percent = 0;
    /// <summary>
    /// Weapon count last passed to HandleButtonClicked; EnableSelectedWeaponOverlay shows the
    /// overlay only while it is above zero.
    /// </summary>
    private int counter = 0;

    private Vector3 initPosition;
    /// <summary>
    /// -1 marks "not captured yet", so RemoveFromScreen records the on-screen X only on its first
    /// call and SlideBackToScreen can tell whether there is anything to return to.
    /// </summary>
    private float originalRectTransformPositionX = -1;
    private RectTransform rectTransform;
    public Sprite bombSprite;
    private ParticleSystem[] particleSystems;

    /// <summary>
    /// Voxel progress blocks built by GenerateCubesInWeaponUICO, one per setup entry that grants
    /// this button's weapon type.
    /// </summary>
    private List<CubeTypeBlockUI> cubeTypeBlocks;
    // Weapon Image
    private SpriteRenderer weaponImage;
    private MeshRenderer weaponImage3D;

    private Image newWeaponOverlay;
    private Image selectedWeaponOverlay;
    /// <summary>
    /// Set while a fade-in/fade-out blink of the new-weapon overlay is running, so further blink
    /// requests are ignored until the fade-out finishes.
    /// </summary>
    private bool isBlinkingOverlay = false;

    public Vector3 weaponImagePosition = new Vector3();
    public Transform weaponImagePositionTransform;
    private Vector3 currentWeaponImageOriginalScale;
    private Vector3 firstWeaponPosition;

    private Transform currentWeaponImage;

    public bool isSelected = false;

    private Camera uiCamera;

    public Transform weaponImageUIPrefab;

    /// <summary>
    /// Weapon images in firing order: index 0 is the one PlayWeaponFiredAnimation fires, and the
    /// last entry's finalPosition is the base for placing the next image.
    /// </summary>
    private List<WeaponImageUI> availableWeaponsList;
    /// <summary>
    /// One saved copy of availableWeaponsList per snapshot slot, indexed by snapshotCounter;
    /// allocated on the first TakeSnapshot.
    /// </summary>
    private List<WeaponImageUI>[] initAvailableWeaponsList;
    private WeaponImageUI[] allWeaponsImageUI;

    /// <summary>
    /// Set by HandleButtonClicked when the count reaches zero; the next image added then goes to
    /// the anchor position and is ready to fire at once instead of queuing behind others.
    /// </summary>
    private bool weaponEmpty = false;

    /// <summary>
    /// Number of stored snapshots, kept between 0 and TimeKeeper.MAX_SNAPSHOTS; it works as a stack
    /// pointer into initAvailableWeaponsList.
    /// </summary>
    private int snapshotCounter = 0;

    void Awake()
    {
        availableWeaponsList = new List<WeaponImageUI>();

        // Child references are found by exact GameObject name; if several children share a name,
        // the last one returned wins because the loop keeps overwriting.
        Text[] textChildren = GetComponentsInChildren<Text>();
        for (int i = 0; i < textChildren.Length; i++)
        {
            if (textChildren[i].name.Equals("Percent"))
            {
                percentText = textChildren[i];
            }
            else if (textChildren[i].name.Equals("Counter"))
            {
                counterText = textChildren[i];
            }
        }

        Image[] imageChildren = GetComponentsInChildren<Image>();
        for (int i = 0; i < imageChildren.Length; i++)
        {
            if (imageChildren[i].name.Equals("NewWeaponOverlay"))
            {
                newWeaponOverlay = imageChildren[i];
            }
            if (imageChildren[i].name.Equals("SelectedWeaponOverlay"))
            {
                selectedWeaponOverlay = imageChildren[i];
            }
            if (imageChildren[i].name.Equals("MovableLinesSprite"))
            {
                movableImageSprite = imageChildren[i];
            }
            if (imageChildren[i].name.Equals("WeaponTypeImage"))
            {
                weaponTypeImage = imageChildren[i];
            }
        }

        weaponImage = GetComponentInChildren<SpriteRenderer>();
        weaponImage3D = GetComponentInChildren<MeshRenderer>();
        cubeTypeBlocks = new List<CubeTypeBlockUI>();
        rectTransform = GetComponent<RectTransform>();

        particleSystems = GetComponentsInChildren<ParticleSystem>();

        progressBar = GetComponentInChildren<GuiProgressBarUI>();
        if (progressBar != null)
        {
            progressBar.Value = 0;
        }

        // The Button child must exist before the listener is attached and before buttonImage is
        // read below, or these lines throw.
        button = GetComponentInChildren<Button>();
        SetupButtonClickListener();

        firstWeaponPosition = new Vector3(-35, 0, 0);

        // weaponImagePositionTransform must be assigned in the inspector; its anchored position is
        // the slot where the ready-to-fire image sits.
        weaponImagePosition = weaponImagePositionTransform.GetComponent<RectTransform>().anchoredPosition3D;

        initPosition = transform.position;
        // buttonImage has to be set before SetButtonColor, which silently does nothing while it is
        // null.
        buttonImage = button.GetComponent<Image>();
        uiCamera = CameraUtil.GetUICamera();
        SetAvailable(false);
        SetButtonColor(ColorConfig.Button.NORMAL);
    }

    public void RemoveFromScreen(float time)
    {
        // Capture only once, so repeated removals still slide back to the true on-screen X rather
        // than an already shifted one.
        if (originalRectTransformPositionX == -1)
        {
            originalRectTransformPositionX = rectTransform.localPosition.x;
        }
        // Moves 300 local units right of the current X, so calling this twice without sliding back
        // pushes the button 600 units off.
        transform.DOLocalMoveX(rectTransform.localPosition.x + 300, time);
    }

    public void SlideBackToScreen(float time)
    {
        if (originalRectTransformPositionX != -1)
        {
            transform.DOLocalMoveX(originalRectTransformPositionX, time);
        }
    }

    public void TakeSnapshot()
    {
        // First call lazily gathers every WeaponImageUI child and allocates the snapshot slots;
        // RevertSnapshot relies on this having happened, which its zero-counter check guarantees.
        if (allWeaponsImageUI == null)
        {
            allWeaponsImageUI = GetComponentsInChildren<WeaponImageUI>();
            initAvailableWeaponsList = new List<WeaponImageUI>[TimeKeeper.MAX_SNAPSHOTS];
        }

        for (int i = 0; i < cubeTypeBlocks.Count; i++)
        {
            cubeTypeBlocks[i].TakeSnapshot();
        }

        for (int i = 0; i < allWeaponsImageUI.Length; i++)
        {
            allWeaponsImageUI[i].TakeSnapshot();
        }

        // Stores a copy of the current row. The index is clamped, so once the stack is full each
        // new snapshot overwrites the top slot; with MAX_SNAPSHOTS of 3, the fourth call writes
        // slot 2 and the counter goes to 4, then is clamped back to 3.
        initAvailableWeaponsList[Mathf.Min(snapshotCounter, initAvailableWeaponsList.Length - 1)] = new List<WeaponImageUI>(availableWeaponsList);
        snapshotCounter++;
        if (snapshotCounter > TimeKeeper.MAX_SNAPSHOTS)
        {
            snapshotCounter = TimeKeeper.MAX_SNAPSHOTS;
        }
    }

    public void RevertSnapshot()
    {
        // Nothing has been saved yet, and allWeaponsImageUI may still be null.
        if (snapshotCounter == 0)
        {
            return;
        }
        
        DebugAvailableWeapons(availableWeaponsList);

        for (int i = 0; i < cubeTypeBlocks.Count; i++)
        {
            cubeTypeBlocks[i].RevertSnapshot();
        }

        for (int i = 0; i < allWeaponsImageUI.Length; i++)
        {
            allWeaponsImageUI[i].RevertSnapshot();
        }

        // Restores the row from the top slot, then pops it; e.g. with a counter of 2 this reads
        // slot 1 and leaves the counter at 1.
        availableWeaponsList = initAvailableWeaponsList[snapshotCounter - 1];

        snapshotCounter--;
        if (snapshotCounter < 0)
        {
            snapshotCounter = 0;
        }
    }

    public static void DebugAvailableWeapons(List<WeaponImageUI> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
        }
    }

    private void SetWeaponImage(Transform weaponImage3DIn)
    {
        // Chooses between the sprite and the 3D mesh for the weapon icon: meteor and superball
        // hide the sprite and tint the passed mesh, bomb swaps in bombSprite and hides the mesh,
        // and doubleball only hides the sprite; currentWeaponImage keeps whichever renderer
        // remains.
        switch (weaponType)
        {
            case EWeaponType.METEOR:
                weaponImage.transform.gameObject.SetActive(false);
                weaponImage3DIn.GetComponent<MeshRendererColorScript>().SetColor(ColorHelper.hexToColor(ColorConfig.Weapon.NORMAL));
                currentWeaponImage = weaponImage3D.transform;
                break;
            case EWeaponType.SUPERBALL:
                weaponImage.transform.gameObject.SetActive(false);
                weaponImage3DIn.GetComponent<MeshRendererColorScript>().SetColor(ColorHelper.hexToColor(ColorConfig.Weapon.SUPERBALL));
                currentWeaponImage = weaponImage3D.transform;
                break;
            case EWeaponType.BOMB:
                weaponImage.sprite = bombSprite;
                weaponImage3D.transform.gameObject.SetActive(false);
                currentWeaponImage = weaponImage.transform;
                break;
            case EWeaponType.DOUBLEBALL:
                weaponImage.transform.gameObject.SetActive(false);
                break;
        }
    }

    private void SetWeaponImageColor(Image image)
    {
        // Zero-length DOColor and DOFade apply the tint and 0.7 alpha immediately; block mover and
        // any unlisted type leave the image as it is.
        switch (weaponType)
        {
            case EWeaponType.METEOR:
                image.DOColor(ColorHelper.hexToColor(ColorConfig.Weapon.NORMAL), 0);
                image.DOFade(0.7f, 0);
                break;
            case EWeaponType.SUPERBALL:
                image.DOColor(ColorHelper.hexToColor(ColorConfig.Weapon.SUPERBALL), 0);
                image.DOFade(0.7f, 0);
                break;
            case EWeaponType.BLOCK_MOVER:
                break;
            case EWeaponType.METEOR_FORCE_FIELD:
                image.DOColor(ColorHelper.hexToColor(ColorConfig.Voxel.BLINK_BY_FORCE_FIELD), 0);
                image.DOFade(0.7f, 0);
                break;
        }
    }

    public void Init(EWeaponType weaponTypeIn, out float cubesUIHeight, out float nextWeaponButtonDelay,
        out int totalUIBlocksIn)
    {
        MasterAudio.PlaySound("impact_fail", 0.3f, 0.7f);
        MasterAudio.PlaySound("ff_anihilate_voxels", 0.9f, 0.5f);

        weaponType = weaponTypeIn;

        SetWeaponImageColor(weaponTypeImage);

        // let's spawn as many weapon images as weapon count
        float lastWeaponIndex = 0;
        // Spawns one image per weapon of this type that WeaponsManager reports as available.
        if (WeaponsManager.Get().GetAvailableWeaponOfType(weaponTypeIn) > 0)
        {
            float nextWeaponImageSpawnPos = 0;
            for (int j = 0; j < WeaponsManager.Get().GetAvailableWeaponOfType(weaponTypeIn); j++)
            {
                WeaponImageUI newWeaponImageObject = WeaponImageUI.CreateInstance(weaponImageUIPrefab);
                newWeaponImageObject.Init(weaponType, true, null, this, 0); 
                newWeaponImageObject.transform.SetParent(transform);

                // Tween In
                float scaleOriginal = WeaponButtonsManager.WEAPON_IMAGE_SCALE_LOADED;
                // The first image sits exactly on the anchor and is the only one ready to fire;
                // the others are loaded but wait their turn.
                if (j == 0)
                {
                    nextWeaponImageSpawnPos = 0;
                    newWeaponImageObject.isReadyToFire = true;
                    newWeaponImageObject.isLoaded = true;
                }
                else
                {
                    // Each later image is placed 16.6 units past the previous one: with one image
                    // in the list the offset is 16.6, and with two it is (anchor + 16.6) - anchor
                    // + 16.6 = 33.2, taken from the last entry's finalPosition.
                    if(AvailableWeaponsListCount() == 1)
                    {
                        nextWeaponImageSpawnPos = 16.6f;
                    }
                    else if(AvailableWeaponsListCount() > 1)
                    {
                        nextWeaponImageSpawnPos = availableWeaponsList[availableWeaponsList.Count - 1].finalPosition.x -
                            weaponImagePositionTransform.GetComponent<RectTransform>().anchoredPosition3D.x + 16.6f;
                    }
                    scaleOriginal = WeaponButtonsManager.WEAPON_IMAGE_SCALE_LOADED;
                    newWeaponImageObject.isReadyToFire = false;
                    newWeaponImageObject.isLoaded = true;
                }

                // Starts at zero scale and grows to the loaded scale after a staggered delay of j
                // times WEAPON_IMAGE_UI_DELAY, so the images pop in one after another with a click
                // sound for each.
                newWeaponImageObject.transform.localScale = Vector3.zero;
                float delay = j * WeaponButtonsManager.WEAPON_IMAGE_UI_DELAY;
                StartCoroutine(PlayNewWeaponSound(delay));
                lastWeaponIndex = j;
                newWeaponImageObject.transform.DOScale(new Vector3(scaleOriginal, scaleOriginal, scaleOriginal), 0.2f).SetDelay(delay);
                // finalPosition is set before the image is added to the list, because the next
                // iteration reads it from the list's last entry to compute its offset.
                newWeaponImageObject.finalPosition = new Vector3(weaponImagePositionTransform.GetComponent<RectTransform>().anchoredPosition3D.x +
                    nextWeaponImageSpawnPos, weaponImagePositionTransform.GetComponent<RectTransform>().anchoredPosition3D.y,
                    weaponImagePositionTransform.GetComponent<RectTransform>().anchoredPosition3D.z);
                newWeaponImageObject.transform.GetComponent<RectTransform>().anchoredPosition3D = newWeaponImageObject.finalPosition;
                newWeaponImageObject.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
                DOTween.Sequence();
                // Filling the row clears the empty flag, so a later AddWeapon queues new images
                // behind these instead of placing them at the anchor.
                if (weaponEmpty)
                {
                    weaponEmpty = false;
                }
                AddWeaponToList(newWeaponImageObject, false);
            }
        }

        // Block mover shows its movable-lines overlay by making it fully opaque white.
        if (weaponType.Equals(EWeaponType.BLOCK_MOVER))
        {
            // movable lines arrows overlay
            Color movableLinesColor = Color.white;
            movableLinesColor.a = 1;
            movableImageSprite.color = movableLinesColor;
        }

        CalculateHeightAndDelay(out cubesUIHeight, out nextWeaponButtonDelay, out totalUIBlocksIn);
        if(totalUIBlocksIn > 0)
        {
            // Block generation starts after the last weapon image has begun scaling in, plus a
            // short extra delay.
            GenerateCubesInWeaponUI(lastWeaponIndex * WeaponButtonsManager.WEAPON_IMAGE_UI_DELAY + WeaponButtonsManager.WEAPON_BUTTON_SHORT_DELAY);
        }
        // The delay handed back to the caller adds the index of the last spawned image to the
        // points total from CalculateHeightAndDelay; e.g. 3 images and 5 points give 5 + 2 = 7.
        nextWeaponButtonDelay += lastWeaponIndex;
    }

    private IEnumerator PlayNewWeaponSound(float delay)
    {
        yield return new WaitForSeconds(delay);
        MasterAudio.PlaySound("aog-click-synth-pure", 0.4f, 1f);
    }

    public void SetupButtonClickListener()
    {
        // Called once from Awake; calling it again would add a second listener and toggle the
        // weapon twice per click.
        button.onClick.AddListener(() => {
            ButtonClicked();
        });
    }

    public void ButtonClicked()
    {
        MasterAudio.PlaySound("aog-click-synth-pure", 0.8f, 1f);
        UIScript.Get().ToggleWeapon(weaponType);
    }

    public void AddWeapon(WeaponImageUI weaponImage)
    {
        float xOffset = 0;
        UIScript.Get().IncrementUIAnimationsCount();

        weaponImage.transform.SetParent(this.transform);

        float scaleUp = 4;
        // When the button had run empty, the new image takes the anchor slot and can fire
        // immediately; otherwise it is appended 16.6 units after the current last image, as in
        // Init.
        if (weaponEmpty)
        {
            xOffset = 0;
            weaponImage.isReadyToFire = true;
            weaponImage.isLoaded = true;
        }
        else
        {
            if(AvailableWeaponsListCount() == 1)
            {
                xOffset = 16.6f;
            }
            else if(AvailableWeaponsListCount() > 1)
            {
                xOffset = availableWeaponsList[availableWeaponsList.Count - 1].finalPosition.x -
                    weaponImagePositionTransform.GetComponent<RectTransform>().anchoredPosition3D.x + 16.6f; ;
            }
            weaponImage.isReadyToFire = false;
            weaponImage.isLoaded = true;
        }

        Vector3 destPosition = new Vector3(weaponImagePositionTransform.GetComponent<RectTransform>().anchoredPosition3D.x
            + xOffset, weaponImagePositionTransform.GetComponent<RectTransform>().anchoredPosition3D.y,
            weaponImagePositionTransform.GetComponent<RectTransform>().anchoredPosition3D.z);

        weaponImage.SaveLastPosition();

        Sequence s = DOTween.Sequence();
        // Captured now because weaponEmpty is cleared below before the punch tween completes.
        bool wasWeaponEmpty = weaponEmpty;

        weaponImage.SaveLastPosition();
        // The sequence first punches the scale, then moves to the destination; SetUpdate with true
        // makes both run on unscaled time, so they still play if Time.timeScale is changed.
        s.Append(weaponImage.transform.DOPunchScale(new Vector3(scaleUp, scaleUp , scaleUp), 0.2f).OnComplete(() =>
            {
                OnPunchScaleComplete(weaponImage, wasWeaponEmpty, true, false);
            }
        )).SetUpdate(UpdateType.Normal, true);

        weaponImage.PlayWeaponAddedAnimation();

        // The move's completion records the reached position and decrements the UI animation count
        // raised at the top of this method.
        s.Append(DOTween.To(() =>
            weaponImage.rectTransform.anchoredPosition3D, x => weaponImage.rectTransform.anchoredPosition3D = x, destPosition, 0.5f)
            .OnComplete(() =>
            {
                OnMoveCurrentWeaponComplete(weaponImage);
            })).SetUpdate(UpdateType.Normal, true);

        // finalPosition is set immediately rather than when the move ends, so a second AddWeapon
        // during the animation stacks after this image's destination.
        weaponImage.finalPosition = destPosition;

        if (weaponEmpty)
        {
            weaponEmpty = false;
        }

        s.Play();
        AddWeaponToList(weaponImage, false);
    }

    public void AddWeaponToList(WeaponImageUI weaponImageIn, bool insertToFront)
    {
        // Duplicates are ignored, so an image already in the row keeps its place.
        if (!availableWeaponsList.Contains(weaponImageIn))
        {
            if (insertToFront)
            {
                availableWeaponsList.Insert(0, weaponImageIn);
            }
            else
            {
                availableWeaponsList.Add(weaponImageIn);
            }
        }
    }

    public void RemoveWeapon(WeaponImageUI weaponImageIn)
    {
        availableWeaponsList.Remove(weaponImageIn);
    }

    private void OnPunchScaleComplete(WeaponImageUI weaponImage, bool weaponEmptyIn, bool revertLastPosition, bool setIsReadyToFire)
    {
        // Restores the position saved with SaveLastPosition before the sequence, then settles the
        // image at the loaded scale.
        if (revertLastPosition)
        {
            weaponImage.RevertLastPosition();
        }
        if (setIsReadyToFire)
        {
            weaponImage.isReadyToFire = true;
        }
        float scaleUp =WeaponButtonsManager.WEAPON_IMAGE_SCALE_LOADED;
        weaponImage.transform.DOScale(new Vector3(scaleUp, scaleUp, scaleUp), 0.2f);

        // When the image is now the front one, this also records its final position and decrements
        // the UI animation count.
        if (weaponEmptyIn)
        {
            OnMoveCurrentWeaponComplete(weaponImage);
        }
    }

    /// <summary>
    /// Runs when the fired image has shrunk to zero: releases the UI lock taken in
    /// PlayWeaponFiredAnimation and balances its animation count increment.
    /// </summary>
    private void OnWeaponFiredComplete()
    {
        UIScript.Get().SetUiLocked(false);
        UIScript.Get().DecrementUIAnimationsCount();
    }

    public void PlayWeaponFiredAnimation()
    {
        float duration = 0.2f;
        // Block mover skips both the animation time and the UI lock; other weapon types lock the
        // UI for the 0.1 second shift.
        if (weaponType.Equals(EWeaponType.BLOCK_MOVER))
        {
            duration = 0;
        }
        else
        {
            duration = 0.1f;
            UIScript.Get().SetUiLocked(true);
        }

        if (availableWeaponsList.Count > 0)
        {
            DOTween.Kill(availableWeaponsList[0]);
            // Only a front image that is ready to fire is consumed: it is marked used, shrunk to
            // zero and taken out of the list, so the loop below acts on the remaining images.
            if (availableWeaponsList[0].isReadyToFire && !weaponType.Equals(EWeaponType.BLOCK_MOVER))
            {
                UIScript.Get().IncrementUIAnimationsCount();
                availableWeaponsList[0].isReadyToFire = false;
                availableWeaponsList[0].isLoaded = false;
                availableWeaponsList[0].isUsed = true;
                availableWeaponsList[0].transform.DOScale(Vector3.zero, duration).OnComplete(OnWeaponFiredComplete);
                availableWeaponsList.Remove(availableWeaponsList[0]);
            }

            // Each remaining image adds one UI animation and its tween's completion removes it;
            // the new front image moves onto the anchor and becomes ready to fire, while the rest
            // slide 16.35 units left of where they are now.
            for (int i = 0; i < availableWeaponsList.Count; i++)
            {
                WeaponImageUI weaponImage = availableWeaponsList[i];
                DOTween.Kill(availableWeaponsList[i]);
                UIScript.Get().IncrementUIAnimationsCount();
                if (i == 0)
                {
                    DOTween.To(() =>
                        weaponImage.rectTransform.anchoredPosition3D, x => weaponImage.rectTransform.anchoredPosition3D = x, weaponImagePositionTransform.GetComponent<RectTransform>().anchoredPosition3D, duration)
                        .OnComplete(() =>
                        {
                            OnPunchScaleComplete(weaponImage, true, false, true);

                        })
                        .SetUpdate(UpdateType.Normal, true);
                }
                else if (i > 0)
                {
                    Vector3 destPosition = new Vector3(weaponImage.rectTransform.anchoredPosition3D.x - 16.35f, weaponImage.rectTransform.anchoredPosition3D.y,
                        weaponImage.rectTransform.anchoredPosition3D.z);

                    DOTween.To(() =>
                        weaponImage.rectTransform.anchoredPosition3D, x => weaponImage.rectTransform.anchoredPosition3D = x, destPosition, duration).
                        OnComplete(() =>
                        {
                            OnMoveCurrentWeaponComplete(weaponImage);
                        })
                        .SetUpdate(UpdateType.Normal, true);

                    // Stored before the tween ends, so later additions stack from the destination
                    // rather than the mid-move position.
                    weaponImage.finalPosition = destPosition;
                }
            }
        }
    }

    private void OnMoveCurrentWeaponComplete(WeaponImageUI weaponImage)
    {
        // Takes the position actually reached as the image's final position, then releases one UI
        // animation count.
        weaponImage.finalPosition = weaponImage.rectTransform.anchoredPosition3D;
        UIScript.Get().DecrementUIAnimationsCount();
    }

    public int AvailableWeaponsListCount()
    {
        return availableWeaponsList.Count;
    }

    private void CalculateHeightAndDelay(out float cubesUIHeight, out float nextWeaponButtonDelay, out int totalUIBlocksIn)
    {
        // Mirrors GenerateCubesInWeaponUICO's loop without creating anything, so the caller can
        // size the layout before the blocks exist.
        WeaponsManager.WeaponsInVoxels[] weaponsInVoxels = WeaponsManager.Get().weaponsInVoxelsSetup;

        float heightCounter = 0;
        float heightDelta = 25;

        int nextWeaponButtonDelayInt = 0;
        int totalUIBlocks = 0;

        for (int i = 0; i < weaponsInVoxels.Length; i++)
        {
            for (int j = 0; j < weaponsInVoxels[i].availableWeapons.Length; j++)
            {
                if (weaponsInVoxels[i].availableWeapons[j].weaponType.Equals(weaponType))
                {
                    totalUIBlocks++;
                    // A block's points are scaled by the fraction of its voxel type already aimed:
                    // e.g. 30 aimed nodes of 60 cubes with 4 points gives 0.5 * 4 = 2, added
                    // rounded to the delay total.
                    float totalWeaponsInAimNodesCounter = (float)Annihilator.Get().aimNodesCounters[weaponsInVoxels[i].voxelType] / 
                        weaponsInVoxels[i].cubesCount * weaponsInVoxels[i].availableWeapons[j].points;
                    nextWeaponButtonDelayInt += Mathf.RoundToInt(totalWeaponsInAimNodesCounter);

                    heightCounter += heightDelta;
                }
            }
        }

        // One extra row of 25 is added when any block exists, so two matching entries give a
        // height of 25 + 25 + 25 = 75, and none give 0.
        if (heightCounter != 0)
        {
            heightCounter += heightDelta;
        }

        cubesUIHeight = heightCounter;
        nextWeaponButtonDelay = nextWeaponButtonDelayInt;
        totalUIBlocksIn = totalUIBlocks; 
    }

    private void GenerateCubesInWeaponUI(float delay)
    {
        StartCoroutine(WaitForWeaponButtonWeaponsToBuild(delay));
    }

    private IEnumerator WaitForWeaponButtonWeaponsToBuild(float initDelay)
    {
        // Waits for the weapon images to finish popping in before building the cube blocks.
        yield return new WaitForSeconds(initDelay);
        StartCoroutine(GenerateCubesInWeaponUICO());
    }

    private IEnumerator GenerateCubesInWeaponUICO()
    {
        WeaponsManager.WeaponsInVoxels[] weaponsInVoxels = WeaponsManager.Get().weaponsInVoxelsSetup;

        float heightCounter = 0;
        float heightDelta = 18;

        float widthCounter = 0;
        float widthDelta = 44;

        // Starts at 1, so the extra CUBE_TYPE_BLOCK_DELAY wait below happens only before the first
        // block.
        int totalUIBlocks = 1;

        for (int i = 0; i < weaponsInVoxels.Length; i++)
        {
            for (int j = 0; j < weaponsInVoxels[i].availableWeapons.Length; j++)
            {
                if (weaponsInVoxels[i].availableWeapons[j].weaponType.Equals(weaponType))
                {
                    CubeTypeBlockUI newCubeBlock = CubeTypeBlockUI.CreateInstance(GameAssetsHolder.Get().cubeTypeBlockPrefab);
                    if (totalUIBlocks == 1)
                    {
                        yield return new WaitForSeconds(WeaponButtonsManager.CUBE_TYPE_BLOCK_DELAY);
                    }
                    newCubeBlock.transform.SetParent(this.transform);

                    RectTransform childRectTransform = newCubeBlock.GetComponent<RectTransform>();
                    // Every block starts from (-48, -23) and moves down 18 for each block before
                    // it, giving y values -23, -41, -59 for the first three.
                    childRectTransform.anchoredPosition3D = new Vector3(-48, -23, 0);
                    childRectTransform.anchoredPosition3D = new Vector3(childRectTransform.anchoredPosition3D.x, childRectTransform.anchoredPosition3D.y - heightCounter,
                        childRectTransform.anchoredPosition3D.z);

                    childRectTransform.localEulerAngles = Vector3.zero;

                    float totalWeaponsInAimNodesCounter = (float)Annihilator.Get().aimNodesCounters[weaponsInVoxels[i].voxelType] /
                        weaponsInVoxels[i].cubesCount * weaponsInVoxels[i].availableWeapons[j].points;
                    // Scales from 0.01 to 0.13 in 0.05 seconds; line positions are recalculated
                    // only once the block has reached its final size.
                    newCubeBlock.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                    newCubeBlock.transform.DOScale(new Vector3(0.13f, 0.13f, 0.13f), 0.05f).OnComplete(() =>
                    {
                        OnScaleInComplete(newCubeBlock);
                    });
                    newCubeBlock.Init(weaponsInVoxels[i].voxelType, totalWeaponsInAimNodesCounter, weaponType, WeaponButtonsManager.CUBE_TYPE_BLOCK_DELAY, weaponEmpty);

                    // Moving it to first sibling makes it render beneath the button's other UI
                    // children.
                    newCubeBlock.transform.SetAsFirstSibling();
                    cubeTypeBlocks.Add(newCubeBlock);

                    widthCounter += widthDelta;
                    heightCounter += heightDelta;

                    totalUIBlocks++;

                    // The pause before the next block grows with this block's scaled points, so
                    // blocks worth more take longer before the next one appears.
                    yield return new WaitForSeconds(WeaponButtonsManager.CUBE_TYPE_BLOCK_DELAY + totalWeaponsInAimNodesCounter * WeaponButtonsManager.WEAPON_IMAGE_UI_DELAY);
                }
            }
        }

        if (heightCounter != 0)
        {
            heightCounter += heightDelta;
        }
    }

    public void RecalculateCubeBlocksLinePositions(bool reloadWeaponPositions)
    {
        for (int i = 0; i < cubeTypeBlocks.Count; i++)
        {
            cubeTypeBlocks[i].CalculateLinesPosition();
        }

        // Here the field takes the anchor's world position, whereas Awake stores its anchored
        // position.
        weaponImagePosition = weaponImagePositionTransform.position;

        // Snaps every image to its stored finalPosition, dropping any in-flight offset.
        if (reloadWeaponPositions)
        {
            for (int i = 0; i < availableWeaponsList.Count; i++)
            {
                availableWeaponsList[i].rectTransform.anchoredPosition3D = availableWeaponsList[i].finalPosition;
            }
        }
    }

    private void OnScaleInComplete(CubeTypeBlockUI newCubeBlock)
    {
        newCubeBlock.CalculateLinesPosition();
    }

    public void EnableSelectedWeaponOverlay()
    {
        // Skipped while any UI animation is counted as running, and when no weapons are left;
        // HandleButtonClicked sets counter before calling this.
        if (!UIScript.Get().IsUIAnimationsRunning() && counter > 0)
        {
            DOTween.ToAlpha(() => selectedWeaponOverlay.color, x => selectedWeaponOverlay.color = x, 0.6f, 0.2f);
        }
    }

    public void DisableSelectedWeaponOverlay()
    {
        DOTween.ToAlpha(() => selectedWeaponOverlay.color, x => selectedWeaponOverlay.color = x, 0, 0.2f);
    }

    public void HandleButtonClicked(float percentIn, int counterIn, bool isSelectedIn)
    {
        // Without the selected overlay nothing is updated at all, including the selection state
        // and the counter.
        if (selectedWeaponOverlay != null)
        {
            isSelected = isSelectedIn;
            percent = percentIn;
            counter = counterIn;

            if (counter > 0)
            {
                if (isSelectedIn)
                {
                    SetButtonColor(ColorConfig.Button.HIGHLIGHTED);
                    EnableSelectedWeaponOverlay();
                }
                else
                {
                    SetButtonColor(ColorConfig.Button.NORMAL);
                    DisableSelectedWeaponOverlay();
                }
            }
            else
            {
                // Marking the button empty makes the next AddWeapon put its image straight onto
                // the anchor slot, ready to fire.
                weaponEmpty = true;
                SetButtonColor(ColorConfig.Button.UNAVAILABLE);

                DOTween.ToAlpha(() => selectedWeaponOverlay.color, x => selectedWeaponOverlay.color = x, 0, 0.2f);
            }

            if (counterText != null)
            {
                // Displays the count as, for example, "x 3".
                counterText.text = "x " + counter.ToString();
            }
        }
    }

    public void PlayNewWeaponAnimation(EVoxelBlockType voxelType)
    {
        MasterAudio.PlaySound("node_aimed", 0.2f, 0.6f);
        MasterAudio.PlaySound("ff_anihilate_voxels", 0.8f, 1f);
        MasterAudio.PlaySound("new_weapon", 0.5f, 1f);

        // Only idle particle systems are restarted, so effects already playing are not reset.
        for (int i = 0; i < particleSystems.Length; i++)
        {
            if (!particleSystems[i].isPlaying)
            {
                particleSystems[i].Play();
            }
        }

        // Kills the overlay's running tweens, which carry it as their target via SetTarget, and
        // clears the flag so a full blink can start even mid-blink.
        if (newWeaponOverlay != null)
        {
            DOTween.Kill(newWeaponOverlay);
        }
        isBlinkingOverlay = false;
        BlinkNewWeaponOverlay(0.3f, 0.2f, 1f);

        // Consumes the gained weapon from every progress block of the given voxel type.
        for(int i = 0; i < cubeTypeBlocks.Count; i++)
        {
            if (cubeTypeBlocks[i].voxelType.Equals(voxelType)) 
            {
                cubeTypeBlocks[i].RemoveWeapon();
            }
        }
    }

    private void BlinkNewWeaponOverlay(float timeIn, float timeOut, float toAlpha)
    {
        // The flag blocks overlapping blinks, so the quick blinks from UpdatePercentText are
        // ignored while a longer blink is still running.
        if(!isBlinkingOverlay && newWeaponOverlay != null)
        {
            isBlinkingOverlay = true;
            // Fades in to toAlpha over timeIn, then OnNewWeaponOverlayFadeComplete fades back to
            // zero over timeOut and clears the flag at the end.
            DOTween.ToAlpha(() => newWeaponOverlay.color, x => newWeaponOverlay.color = x, toAlpha, timeIn).SetEase(Ease.OutCirc).SetTarget(newWeaponOverlay).
                OnComplete(() =>
                {
                    OnNewWeaponOverlayFadeComplete(timeOut);
                });
        }
    }

    private void OnNewWeaponOverlayFadeComplete(float time)
    {
        DOTween.ToAlpha(() => newWeaponOverlay.color, x => newWeaponOverlay.color = x, 0, time).SetEase(Ease.OutCirc).SetTarget(newWeaponOverlay)
            .OnComplete(OnNewWeaponOverlayFadeOutComplete);
    }

    private void OnNewWeaponOverlayFadeOutComplete()
    {
        isBlinkingOverlay = false;
    }

    public void UpdatePercentText(float percentIn, EVoxelBlockType voxelType, VoxelBlock voxel, float delay)
    {
        // && binds tighter than ||, so percent is stored when the new value is a different
        // multiple of 5, or whenever it is 5 or less.
        if (percentIn != percent && percentIn % 5.0f == 0 || percentIn <= 5.0f)
        {
            percent = percentIn;
        }
        for (int i = 0; i < cubeTypeBlocks.Count; i++)
        {
            if (cubeTypeBlocks[i].voxelType.Equals(voxelType))
            {
                if(voxel != null)
                {
                    cubeTypeBlocks[i].PlayPointsIncrementAnimation(voxel, delay);
                }
                // Blocks take a fraction, so 45 percent is passed as 0.45; each matching block
                // also triggers a short overlay blink.
                cubeTypeBlocks[i].UpdatePercentProgress(percentIn / 100);
                BlinkNewWeaponOverlay(0.01f, 0.01f, 0.7f);
            }
        }
    }

    public void UpdateButtonInfo(float percentIn, int counterIn)
    {
    }

    private void SetButtonState(EButtonState state)
    {
    }

    public void SetAvailable(bool isAvailable)
    {
    }

    private void SetButtonColor(string hex)
    {
        SetButtonColor(ColorHelper.hexToColor(hex));
    }

    public void FadeIn(float time)
    {
        if (buttonImage != null)
        {
            SetButtonColor(ColorConfig.Button.NORMAL);
        }
    }

    /// <summary>
    /// Kills an earlier color tween, then fades to the new color over 0.2 seconds; the alpha is
    /// always forced to 0.5 whatever the color requested.
    /// </summary>
    private void SetButtonColor(Color color)
    {
        if (buttonImage != null)
        {
            DOTween.Kill(buttonImage.color);
            color.a = 0.5f;
            DOTween.To(() => buttonImage.color, x => buttonImage.color = x, color, 0.2f).SetEase(Ease.OutCirc);
        }
    }

    public static WeaponButtonScript CreateInstance(Transform prefab)
    {
        // Returns null when the instantiated prefab has no WeaponButtonScript on its root.
        return Instantiate(prefab).GetComponent<WeaponButtonScript>();
    }
}
