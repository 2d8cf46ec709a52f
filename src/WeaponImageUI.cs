/*
 * One weapon icon inside a button or block. It shows a 2D sprite or a tinted 3D mesh depending on
 * its weapon type, and keeps a bounded stack of snapshots for undo. TakeSnapshot pushes position,
 * scale, parent and the loaded, ready and used flags. RevertSnapshot pops the latest snapshot,
 * restores the flags, and tweens scale and position back unless the icon is used. Each revert
 * tween increments a UI animation counter, which its completion decrements. Masked-out icons
 * ignore both calls.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WeaponImageUI : MonoBehaviour
{
	/// <summary>
	/// Position written into snapshots. It is read from the live anchored position only when no
	/// snapshot is held, and is reset on each revert.
	/// </summary>
	public Vector3 finalPosition = Vector3.zero;
	private EWeaponType weaponType;
	private SpriteRenderer weaponImage;
	private MeshRenderer weaponImage3D;
	public Sprite bombSprite;

	private CubeTypeBlockUI cubeBlockUIParent;
	private WeaponButtonScript weaponButtonParent;

	public RectTransform rectTransform;

	/// <summary>
	/// Parallel arrays indexed by snapshot depth, each sized TimeKeeper.MAX_SNAPSHOTS on first use.
	/// </summary>
	private Transform[] initParent;
	private Vector3[] initPosition;
	private Vector3[] initScale;
	private bool[] initIsLoaded;
	private bool[] initIsReadyToFire;
	private bool[] initIsUsed;
	public bool isReadyToFire;
	/// <summary>
	/// Number of snapshots held, kept between 0 and MAX_SNAPSHOTS.
	/// </summary>
	private int snapshotCounter;

	private Vector3 lastPosition = Vector3.zero;
	private Vector3 beforeStartAnimationPosition = Vector3.zero;

	public bool isLoaded;
	public bool isUsed;

	private ParticleSystem[] particleSystems;


	public bool isFirstWeapon;
	public int order;
	public int instanceId;
	public bool isMaskedOut;

	void Awake()
	{
		weaponImage = GetComponentInChildren<SpriteRenderer>();
		weaponImage3D = GetComponentInChildren<MeshRenderer>();
		rectTransform = GetComponent<RectTransform>();
		particleSystems = GetComponentsInChildren<ParticleSystem>();
	}

	void Update()
	{

	}

	public void Init(EWeaponType weaponTypeIn, bool isFirstWeaponIn, CubeTypeBlockUI cubeBlockUIParentIn, WeaponButtonScript weaponButtonParentIn, int orderIn)
	{
		cubeBlockUIParent = cubeBlockUIParentIn;
		weaponButtonParent = weaponButtonParentIn;
		isFirstWeapon = isFirstWeaponIn;

		// Only the first weapon starts ready to fire; the others keep the default false.
		if(isFirstWeapon)
		{
			isReadyToFire = true;
		}

		order = orderIn;

		weaponType = weaponTypeIn;
		SetWeaponImage();

		instanceId = transform.GetInstanceID();
	}

	public void TakeSnapshot()
	{
		if (isMaskedOut)
		{
			return;
		}

		if (initPosition == null)
		{
			initPosition = new Vector3[TimeKeeper.MAX_SNAPSHOTS];
			initScale = new Vector3[TimeKeeper.MAX_SNAPSHOTS];
			initIsLoaded = new bool[TimeKeeper.MAX_SNAPSHOTS];
			initIsUsed = new bool[TimeKeeper.MAX_SNAPSHOTS];
			initIsReadyToFire = new bool[TimeKeeper.MAX_SNAPSHOTS];
			initParent = new Transform[TimeKeeper.MAX_SNAPSHOTS];
		}

		if (snapshotCounter == 0)
		{
			finalPosition = rectTransform.anchoredPosition3D;
		}

		// Once the stack is full, each new snapshot overwrites the last slot. For example, with a
		// maximum of 5, a sixth snapshot writes index 4 and the counter stays at 5.
		int index = Mathf.Min(snapshotCounter, TimeKeeper.MAX_SNAPSHOTS - 1);
		initPosition[index] = finalPosition;
		initScale[index] = transform.localScale;
		initIsLoaded[index] = isLoaded;
		initIsUsed[index] = isUsed;
		initIsReadyToFire[index] = isReadyToFire;
		initParent[index] = transform.parent;

		snapshotCounter++;
		if (snapshotCounter > TimeKeeper.MAX_SNAPSHOTS)
		{
			snapshotCounter = TimeKeeper.MAX_SNAPSHOTS;
		}
	}

	public void SaveBeforeStartAnimationPosition()
	{
		beforeStartAnimationPosition = rectTransform.anchoredPosition3D;
	}

	public void SaveLastPosition()
	{
		lastPosition = rectTransform.anchoredPosition3D;
	}

	public void RevertLastPosition()
	{
		rectTransform.anchoredPosition3D = lastPosition;
	}

	public void RevertSnapshot()
	{
		if (isMaskedOut)
		{
			return;
		}

		// With no snapshot held there is nothing to restore.
		if (snapshotCounter == 0)
		{
			return;
		}

		isLoaded = initIsLoaded[snapshotCounter - 1];
		isReadyToFire = initIsReadyToFire[snapshotCounter - 1];
		isUsed = initIsUsed[snapshotCounter - 1];


		float animationTime = 0.1f;

		// A used icon gets its flags back, but its scale, parent and position are left alone and
		// the animation counter is not incremented.
		if (!isUsed)
		{
			// Both branches apply the stored scale, and the first weapon keeps its current parent.
			if (isFirstWeapon)
			{
				if (isReadyToFire)
				{
					transform.DOScale(initScale[snapshotCounter - 1], animationTime);
				}
				else
				{
					transform.DOScale(initScale[snapshotCounter - 1], animationTime);
				}
			}
			else
			{
				// Other icons are reparented to where they were at snapshot time before they are
				// scaled.
				transform.SetParent(initParent[snapshotCounter - 1]);

				if (isLoaded)
				{
					if (isReadyToFire)
					{
						transform.DOScale(initScale[snapshotCounter - 1], animationTime);
					}
					else
					{
						transform.DOScale(initScale[snapshotCounter - 1], animationTime);
					}
				}
				else
				{
					// Unloaded icons scale to the fixed revert size of 70 instead of the stored
					// scale.
					float scaleTo = WeaponButtonsManager.WEAPON_IMAGE_SCALE_IN_BLOCK_REVERT;
					transform.DOScale(new Vector3(scaleTo, scaleTo, scaleTo), animationTime);
				}
			}

			// Paired with the decrement in OnRevertAnimationComplete, so the UI can tell while
			// revert tweens are running.
			UIScript.Get().IncrementUIAnimationsCount();
			DOTween.To(() => rectTransform.anchoredPosition3D, x => rectTransform.anchoredPosition3D = x, initPosition[snapshotCounter - 1], animationTime).OnComplete(OnRevertAnimationComplete);
			finalPosition = initPosition[snapshotCounter - 1];
		}

		// The counter is popped even for used icons, and the clamp keeps it at 0.
		snapshotCounter--;
		if (snapshotCounter < 0)
		{
			snapshotCounter = 0;
		}
	}

	private void OnRevertAnimationComplete()
	{
		UIScript.Get().DecrementUIAnimationsCount();
	}

	/// <summary>
	/// Plays each child particle system, found in Awake, that is not already playing.
	/// </summary>
	public void PlayWeaponAddedAnimation()
	{
		for (int i = 0; i < particleSystems.Length; i++)
		{
			if (!particleSystems[i].isPlaying)
			{
				particleSystems[i].Play();
			}
		}
	}

	public void SetWeaponTypeAndImage(EWeaponType weaponTypeIn)
	{
		weaponType = weaponTypeIn;
		SetWeaponImage();
	}

	/// <summary>
	/// Renderers are only switched off here, except that the mesh is re-enabled for
	/// METEOR_FORCE_FIELD. A later SetWeaponTypeAndImage therefore keeps earlier hides, and
	/// unlisted types change nothing.
	/// </summary>
	private void SetWeaponImage()
	{
		switch (weaponType)
		{
			case EWeaponType.METEOR:
				weaponImage.transform.gameObject.SetActive(false);
				weaponImage3D.transform.GetComponent<MeshRendererColorScript>().SetColor(ColorHelper.hexToColor(ColorConfig.Weapon.NORMAL));
				break;
			case EWeaponType.SUPERBALL:
				weaponImage.transform.gameObject.SetActive(false);
				weaponImage3D.transform.GetComponent<MeshRendererColorScript>().SetColor(ColorHelper.hexToColor(ColorConfig.Weapon.SUPERBALL));
				break;
			case EWeaponType.BOMB:
				weaponImage.sprite = bombSprite;
				weaponImage3D.transform.gameObject.SetActive(false);
				break;
			case EWeaponType.DOUBLEBALL:
				weaponImage.transform.gameObject.SetActive(false);
				break;
			case EWeaponType.BLOCK_MOVER:
				weaponImage3D.transform.gameObject.SetActive(false);
				weaponImage.transform.gameObject.SetActive(false);
				break;
			case EWeaponType.METEOR_FORCE_FIELD:
				weaponImage3D.transform.gameObject.SetActive(true);
				weaponImage3D.transform.GetComponent<MeshRendererColorScript>().SetColor(ColorHelper.hexToColor(ColorConfig.Voxel.BLINK_BY_FORCE_FIELD));
				// Each call adds a new copy as a child on the UI layer, centred, scaled 1.2 and
				// rotated like the mesh.
				Transform uiMeteorForceField = Instantiate(WeaponsManager.Get().meteorForceFieldPrefab);
				uiMeteorForceField.gameObject.layer = LayerMask.NameToLayer("UI");
				uiMeteorForceField.position = transform.position;
				uiMeteorForceField.SetParent(transform);
				uiMeteorForceField.localPosition = Vector3.zero;
				uiMeteorForceField.localScale = Vector3.one * 1.2f;
				uiMeteorForceField.rotation = weaponImage3D.transform.rotation;
				weaponImage.transform.gameObject.SetActive(false);
				break;
		}
	}

	public static WeaponImageUI CreateInstance(Transform prefab)
	{
		return Instantiate(prefab).GetComponent<WeaponImageUI>();
	}
}
