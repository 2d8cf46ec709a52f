/*
 * A UI block showing a weapon icon and a number. It finds its child Image and Text, then
 * Init(type, counter) tints the image, picks the sprite and writes the count. CreateInstance runs
 * the lookup immediately, so Init can be called before Start, which repeats the lookup.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponTypeBlockUI : MonoBehaviour
{
	public Sprite meteorSprite;
	public Sprite bombSprite;

	private EWeaponType weaponType;

	private float counter;

	private Image weaponImage;
	private Text counterText;

	void Start()
	{
		Init();
	}

	private void Init()
	{
		weaponImage = GetComponentInChildren<Image>();
		counterText = GetComponentInChildren<Text>();
	}

	public void Init(EWeaponType weaponTypeIn, float counterIn)
	{
		weaponType = weaponTypeIn;
		counter = counterIn;

		weaponImage.color = GetColorOnWeaponType(weaponType);
		weaponImage.sprite = GetSpriteOnWeaponType(weaponType);
		// The float is printed as is, so 3 shows as "3".
		counterText.text = counter.ToString();
	}

	/// <summary>
	/// Only BOMB gets bombSprite; every other type, listed or not, gets meteorSprite.
	/// </summary>
	private Sprite GetSpriteOnWeaponType(EWeaponType weaponType)
	{
		switch (weaponType)
		{
			case EWeaponType.METEOR:
				return meteorSprite;
			case EWeaponType.SUPERBALL:
				return meteorSprite;
			case EWeaponType.BOMB:
				return bombSprite;
		}
		return meteorSprite;
	}

	/// <summary>
	/// METEOR and SUPERBALL use weapon colours; any other type falls back to the normal voxel
	/// colour.
	/// </summary>
	private Color GetColorOnWeaponType(EWeaponType weaponType)
	{
		switch (weaponType)
		{
			case EWeaponType.METEOR:
				return ColorHelper.hexToColor(ColorConfig.Weapon.NORMAL);
			case EWeaponType.SUPERBALL:
				return ColorHelper.hexToColor(ColorConfig.Weapon.SUPERBALL);
			default:
				return ColorHelper.hexToColor(ColorConfig.Voxel.NORMAL);
		}
	}

	public static WeaponTypeBlockUI CreateInstance(Transform prefab)
	{
		WeaponTypeBlockUI blockUI = Instantiate(prefab).GetComponent<WeaponTypeBlockUI>();

		blockUI.Init();

		return blockUI;
	}
}
