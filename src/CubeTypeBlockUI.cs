/*
 * Drives one UI block showing a voxel type's cube icon, a counter, a progress bar and a row of
 * weapon icons. CreateInstance runs the private Init, which finds children by name and caches the
 * UI camera. The public Init then sets type, weapon and count, picks sprites and colours, and
 * builds the icons. RemoveWeapon and AddWeapon pass icons to and from the parent
 * WeaponButtonScript, both at the list front, while TakeSnapshot and RevertSnapshot save and
 * restore the icon list as a stack. PlayPointsIncrementAnimation draws a connection line toward
 * the block and blinks its background.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Assets.ProgressBars.Scripts;
using System.Collections.Generic;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class CubeTypeBlockUI : MonoBehaviour
{
    public Sprite cubeSprite;
    public Sprite cubeMediumSprite;
    public Sprite cubeUltraStrongSprite;

    public Sprite cubeSpriteBlink;
    public Sprite cubeMediumSpriteBlink;
    public Sprite cubeUltraStrongSpriteBlink;

    public EVoxelBlockType voxelType;
    public Transform weaponImageUIPrefab;
    /// <summary>
    /// Icon count, rounded from the float given to the public Init; it also sets icon width when
    /// the width ratio is 1.
    /// </summary>
    private int counter;
    private float counterFloat;

    private Image cubeImage;
    private Image bgImage;
    private Image cubeImageBg;
    private Text counterText;
    private Text ballsCounterText;

    private ParticleSystem particleSystem;

    private Color32 oldColor;
    private Color32 blinkColor;

    private bool isBlinking;


    public Vector3 worldPosition;

    /// <summary>
    /// Viewport point of the cube image, used as the end of each connection line;
    /// CalculateLinesPosition recomputes it after the block moves.
    /// </summary>
    private Vector3 viewPortPosition;

    private Camera uiCamera;

    private GuiProgressBarUI progressBar;

    private EWeaponType weaponType;
    private RectTransform progressBarRect;

    /// <summary>
    /// Live icon list; index 0 is the icon RemoveWeapon hands off next and where AddWeapon puts
    /// icons back.
    /// </summary>
    private List<WeaponImageUI> weaponImages;
    private List<WeaponImageUI>[] initWeaponImages;
    /// <summary>
    /// Number of stored snapshots, which is also the slot the next TakeSnapshot writes.
    /// </summary>
    private int snapshotCounter = 0;

    private bool generateOrderFromZero = false;
    private float delayInit = 0;

    private WeaponButtonScript weaponButtonScriptParent;

    void Start()
    {
        // Runs the private Init again, then sets blinkColor from BLINK_UI, replacing any blink
        // colour the public Init set before Start ran.
        Init();
        blinkColor = ColorHelper.hexToColor(ColorConfig.Voxel.BLINK_UI);
    }

    private void Init()
    {
        // Children are matched by GameObject name; if two share a name, the last one found is
        // kept.
        Image[] images = GetComponentsInChildren<Image>();

        for (int i = 0; i < images.Length; i++)
        {
            if (images[i].name.Equals("CubeImage"))
            {
                cubeImage = images[i];
            }

            if (images[i].name.Equals("CubeImageBG"))
            {
                cubeImageBg = images[i];
            }
            if (images[i].name.Equals("BG"))
            {
                bgImage = images[i];
            }
        }
        Text[] texts = GetComponentsInChildren<Text>();

        for (int i = 0; i < texts.Length; i++)
        {
            if (texts[i].name.Equals("BallsCounter"))
            {
                ballsCounterText = texts[i];
            }
        }

        if (cubeImage != null)
        {
        }

        if (bgImage != null)
        {
        }

        progressBar = GetComponentInChildren<GuiProgressBarUI>();
        progressBarRect = progressBar.GetComponent<RectTransform>();

        if (progressBar != null)
        {
            progressBar.Value = 0;
        }

        uiCamera = CameraUtil.GetUICamera();
        viewPortPosition = uiCamera.WorldToViewportPoint(cubeImage.transform.position);

    }


    /// <summary>
    /// Stores a copy of the icon list for undo, sharing the icon objects. There are 50 slots; once
    /// all are used, each further snapshot overwrites slot 49.
    /// </summary>
    public void TakeSnapshot()
    {
        if (initWeaponImages == null){
            initWeaponImages = new List<WeaponImageUI>[TimeKeeper.MAX_SNAPSHOTS];
        }
        
        if (snapshotCounter > TimeKeeper.MAX_SNAPSHOTS - 1 ){
            snapshotCounter = TimeKeeper.MAX_SNAPSHOTS - 1;
        }
        initWeaponImages[snapshotCounter] = new List<WeaponImageUI>(weaponImages);
        snapshotCounter++;
    }

    public void RevertSnapshot()
    {
        // With no snapshot stored, reverting does nothing.
        if (snapshotCounter == 0){
            return;
        }
        // The stored list itself becomes the live list, so later AddWeapon and RemoveWeapon calls
        // change that slot; the next TakeSnapshot overwrites the slot with a fresh copy.
        weaponImages = initWeaponImages[snapshotCounter - 1];
        snapshotCounter--;
        if (snapshotCounter < 0){
            snapshotCounter = 0;
        }

    }


    private void GenerateWeaponImagesUI()
    {
        // The parent WeaponButtonScript and the icon list are only set here, so RemoveWeapon and
        // AddWeapon need the public Init to have run first.
        weaponButtonScriptParent = transform.GetComponentInParent<WeaponButtonScript>();
        weaponImages = new List<WeaponImageUI>();
        float weaponImageWidth = 0;
        float totalWidth = 0;
        float weaponWidthRatio = 0;
        for (int i = 0; i < WeaponsManager.Get().weaponsInVoxelsSetup.Length; i++)
        {
            if (WeaponsManager.Get().weaponsInVoxelsSetup[i].voxelType.Equals(voxelType))
            {
                float cubesCount = WeaponsManager.Get().weaponsInVoxelsSetup[i].cubesCount;
                float aimNodesCount = Annihilator.Get().aimNodesCounters[voxelType];
                for (int j = 0; j < WeaponsManager.Get().weaponsInVoxelsSetup[i].availableWeapons.Length; j++)
                {
                    if (WeaponsManager.Get().weaponsInVoxelsSetup[i].availableWeapons[j].weaponType.Equals(weaponType))
                    {
                        float points = WeaponsManager.Get().weaponsInVoxelsSetup[i].availableWeapons[j].points;
                        // For example 10 cubes, 5 points and 2 aim nodes give a ratio of 1. The
                        // outer loop stops at the first setup for this voxel type, and if no
                        // weapon in it matches, the ratio stays 0.
                        weaponWidthRatio = cubesCount / points / aimNodesCount;

                        break;
                    }
                }

                break;
            }
        }
        // A ratio of exactly 1 splits the bar evenly among counter icons; any other ratio scales
        // the bar width, so 0.25 on a 200-wide bar gives 50-wide icons.
        if (weaponWidthRatio == 1)
        {
            weaponImageWidth = progressBarRect.rect.width / counter;
        }
        else
        {
            weaponImageWidth = progressBarRect.rect.width * weaponWidthRatio;
        }
        // totalWidth starts one icon width in, so the first icon sits at x = 100 + width.
        totalWidth += weaponImageWidth;

        float delay = delayInit;
        float step = WeaponButtonsManager.WEAPON_IMAGE_UI_DELAY;

        int orderIndex = 0;
        // orderIndex starts at 1 unless generateOrderFromZero is set, and is passed to each icon
        // as its order index.
        if (!generateOrderFromZero)
        {
            orderIndex++;
        }
        for (int j = 0; j < counter; j++)
        {


            // Icons are added only while totalWidth stays within the bar width plus 10: a 200-wide
            // bar, 50-wide icons and counter 5 place four icons, since the fifth test sees 250.
            if (totalWidth <= progressBarRect.rect.width + 10)
            {
                WeaponImageUI weaponImageClone = WeaponImageUI.CreateInstance(weaponImageUIPrefab);
                weaponImageClone.Init(weaponType, false, this, weaponButtonScriptParent, orderIndex);

                weaponImageClone.transform.SetParent(transform);
                RectTransform newTransform = weaponImageClone.GetComponent<RectTransform>();

                newTransform.anchoredPosition3D = new Vector3(100f + totalWidth, 0, 0);
                newTransform.localEulerAngles = Vector3.zero;
                weaponImageClone.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                float newScale = WeaponButtonsManager.WEAPON_IMAGE_SCALE_IN_BLOCK;
                // The sound waits the same delay as this icon's scale-in tween; delay grows by
                // WEAPON_IMAGE_UI_DELAY per icon.
                StartCoroutine(PlayNewWeaponSound(delay));
                // Icons grow from 0.01 scale to WEAPON_IMAGE_SCALE_IN_BLOCK over 0.1 s, then
                // OnScaleInWeaponImageComplete settles them at WEAPON_IMAGE_SCALE_IN_BLOCK_REVERT.
                weaponImageClone.transform.DOScale(new Vector3(newScale, newScale, newScale), 0.1f).SetDelay(delay).OnComplete(() => OnScaleInWeaponImageComplete(weaponImageClone.transform));
                
                weaponImages.Add(weaponImageClone);
                
                totalWidth += weaponImageWidth;
                delay += step;
                orderIndex++;
            }




        }
    }

    IEnumerator PlayNewWeaponSound(float delay)
    {
        yield return new WaitForSeconds(delay);
        MasterAudio.PlaySound("aog-click-synth-pure", 0.4f);
    }

    public void CalculateLinesPosition()
    {
        viewPortPosition = uiCamera.WorldToViewportPoint(cubeImage.transform.position);
    }

    private void OnScaleInWeaponImageComplete(Transform transformIn)
    {
        float scaleValue = WeaponButtonsManager.WEAPON_IMAGE_SCALE_IN_BLOCK_REVERT;

        transformIn.DOScale(new Vector3(scaleValue, scaleValue, scaleValue), 0.1f);
    }

    public void RemoveWeapon()
    {
        // With an empty list nothing happens.
        if (weaponImages.Count > 0)
        {
            AnimateWeaponRemoval(weaponImages[0]);
        }

    }

    public void AddWeapon(WeaponImageUI weaponImageIn)
    {
        if (!weaponImages.Contains(weaponImageIn))
        {
            // Icons already held are ignored; a returned icon goes to the front, where
            // RemoveWeapon takes from next.
            weaponImages.Insert(0, weaponImageIn);
        }
    }

    private void AnimateWeaponRemoval(WeaponImageUI weaponImage)
    {
        weaponImages.Remove(weaponImage);
        // This block only drops its reference; the icon object passes to the parent's AddWeapon.
        weaponButtonScriptParent.AddWeapon(weaponImage);
    }

    private void AnimateConnectionLine(VoxelBlock voxel, float delay)
    {
        ConnectionLinesManager.Get().AnimateLine(voxel.GetTransform().position, viewPortPosition, delay, voxel);
    }

    /// <summary>
    /// Plays the connection line and blink animation for a hit voxel.
    /// </summary>
    public void PlayPointsIncrementAnimation(VoxelBlock voxel ,float delay)
    {
        
        // Does nothing when the private Init found no child named BG.
        if (bgImage == null)
        {
            return;
        }

        if (voxel.animateConnectionLine)
        {
            AnimateConnectionLine(voxel, delay);
        }

        // isBlinking stays true until BlinkBack's tween completes, so hits during a blink still
        // draw lines but start no sounds and no second blink.
        if (!isBlinking) {
            isBlinking = true;
            MasterAudio.PlaySound("sfx_weapon_charge", 0.8f);
            MasterAudio.PlaySound("click_synth", 0.5f);
            DOTween.To(() => cubeImageBg.color, x => cubeImageBg.color = x, blinkColor, 0.01f).OnComplete(BlinkBack);
        }


    }

    private void BlinkBack()
    {
        DOTween.To(() => cubeImageBg.color, x => cubeImageBg.color = x, oldColor, 0.01f).OnComplete(OnBlinkBackComplete);
    }

    private void OnBlinkBackComplete()
    {
        isBlinking = false;
    }

    /// <summary>
    /// Updates the percent progress.
    /// </summary>
    /// <param name="percent">Percent.</param>
    public void UpdatePercentProgress(float percent)
    {
        progressBar.Value = percent;

    }

    /// <summary>
    /// Inits the block for the given voxel and weapon type.
    /// </summary>
    public void Init(EVoxelBlockType voxelTypeIn, float counterIn, EWeaponType weaponTypeIn, float delayInitIn, bool generateOrderFromZeroIn)
    {
        generateOrderFromZero = generateOrderFromZeroIn;

        voxelType = voxelTypeIn;
        delayInit = delayInitIn;
        // RoundToInt rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
        counter = Mathf.RoundToInt(counterIn);
        counterFloat = counterIn;
        weaponType = weaponTypeIn;

        if (cubeImage != null)
        {
            // The base colour is the ULTRA_LIGHT one whatever voxelType is; blinkColor is that
            // colour with HSB brightness scaled by 1.6.
            Color newColor = GetColorOnVoxelType(EVoxelBlockType.ULTRA_LIGHT);
            cubeImage.sprite = GetSpriteOnVoxelType(voxelType);
            cubeImageBg.sprite = GetBlinkSpriteOnVoxelType(voxelType);

            HSBColor tempHSB = HSBColor.FromColor(newColor);
            tempHSB.b *= 1.6f;
            blinkColor = tempHSB.ToColor();
            // The resting colour has alpha 0, so the background stays invisible between blinks.
            newColor.a = 0;
            oldColor = newColor;
            cubeImageBg.color = newColor;


        }

        if (ballsCounterText != null)
        {
            ballsCounterText.text = counter.ToString();
        }

        // Comes after counter, weaponType and delayInit are set, since icon generation reads them.
        GenerateWeaponImagesUI();

        progressBar.SetColor(Color.white);
        progressBar.transform.parent.GetComponentInChildren<ProgressBarBack>().Init(Color.white);

    }

    private Color GetColorOnVoxelType(EVoxelBlockType voxelType)
    {
        switch (voxelType)
        {
            case EVoxelBlockType.ULTRA_LIGHT:
                return ColorHelper.hexToColor(ColorConfig.Voxel.ULTRA_LIGHT);
            case EVoxelBlockType.LIGHT:
                return ColorHelper.hexToColor(ColorConfig.Voxel.LIGHT);
            case EVoxelBlockType.MEDIUM:
                return ColorHelper.hexToColor(ColorConfig.Voxel.MEDIUM);
            case EVoxelBlockType.STRONG:
                return ColorHelper.hexToColor(ColorConfig.Voxel.STRONG);
            case EVoxelBlockType.ULTRA_STRONG:
                return ColorHelper.hexToColor(ColorConfig.Voxel.ULTRA_STRONG);
        }

        // Types not listed fall back to the ULTRA_LIGHT colour.
        return ColorHelper.hexToColor(ColorConfig.Voxel.ULTRA_LIGHT);
    }

    /// <summary>
    /// Only ULTRA_LIGHT, MEDIUM and ULTRA_STRONG have their own sprites here and in
    /// GetSpriteOnVoxelType; every other type gets the basic cube sprite.
    /// </summary>
    private Sprite GetBlinkSpriteOnVoxelType(EVoxelBlockType voxelType)
    {
        switch (voxelType)
        {
            case EVoxelBlockType.ULTRA_LIGHT:
                return cubeSpriteBlink;

            case EVoxelBlockType.MEDIUM:
                return cubeMediumSpriteBlink;
            case EVoxelBlockType.ULTRA_STRONG:
                return cubeUltraStrongSpriteBlink;
        }

        return cubeSpriteBlink;
    }

    private Sprite GetSpriteOnVoxelType(EVoxelBlockType voxelType)
    {
        switch (voxelType)
        {
            case EVoxelBlockType.ULTRA_LIGHT:
                return cubeSprite;

            case EVoxelBlockType.MEDIUM:
                return cubeMediumSprite;
            case EVoxelBlockType.ULTRA_STRONG:
                return cubeUltraStrongSprite;
        }

        return cubeSprite;
    }

    public static CubeTypeBlockUI CreateInstance(Transform prefab)
    {
        CubeTypeBlockUI blockUI = Instantiate(prefab).GetComponent<CubeTypeBlockUI>();
        // The private Init runs at once so child references and the progress bar exist before the
        // caller's public Init, rather than waiting for Start.
        blockUI.Init();
        return blockUI;
    }
}
