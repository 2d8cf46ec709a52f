/*
 * Shows a feature sprite on one side of a block and passes clicks on that side to the
 * BlockFeatureManager found on a parent. Awake caches the child SpriteRenderer, that manager and
 * the side type that BlockSideUtil computes for this side. On mouse release the side hands itself
 * to the manager's HandleClick. When TurnClockwiseIfNeeded is called, it flips the clockwise flag
 * and animates a half turn unless the side is infinite. ActivateFeature picks the sprite and its
 * pose from featureType, plane and direction.
 */
using DG.Tweening;
using UnityEngine;

/**
 * There is one side of a block on which block feature is being applied.
 * Block is clicked via side and rotated.
 * Sides are 5. Top, bottom, left, right, back. front side Block feature rotates.
 * plane : X, Y
 * direction: FORWARD, BACKWARD
 */
public class BlockSide : MonoBehaviour 
{
    /// <summary>
    /// Taken from a parent in Awake. OnMouseUp needs it to be non-null.
    /// </summary>
    private BlockFeatureManager blockFeatureManager;

    /// <summary>
    /// When true, TurnClockwiseIfNeeded leaves both the flag and the sprite alone. It is set only
    /// through SetIsInfinite.
    /// </summary>
    private bool isInfinite;

    public	EBlockSides				plane;
    public	EBlockSides				direction;
    public	EBlockSides				sideType;

    private SpriteRenderer			spriteRenderer;
    public	bool 					clockwise;
    public	EBlockFeatureType		featureType;

    private	bool					isTouchDown = false;	
    private Vector3					touchDownPosition = Vector3.zero;

    private void Awake()
    {
        InitSpriteRenderer ();
        blockFeatureManager = GetComponentInParent<BlockFeatureManager>();
        sideType			= BlockSideUtil.GetSideType (this);
    }

    private void InitSpriteRenderer ()
    {
        spriteRenderer				= GetComponentInChildren<SpriteRenderer> ();
    }

    private void OnMouseDown()
    {
        // Only the first press is recorded while the flag stays true.
        if (!isTouchDown) {
            isTouchDown = true;
            touchDownPosition = Camera.main.ScreenToWorldPoint (Input.mousePosition);
        }
    }

    /**
     * There was no drag, must be a touch up.
     * */
    private void OnMouseUp ()
    {
        // The click goes to the manager on every release, whatever touchDownPosition holds.
        blockFeatureManager.HandleClick (this);
    }

    /**
     * Called by BlockFeaturesManager to set new direction.
     * */
    public	void TurnClockwiseIfNeeded ()
    {
        if (!isInfinite) {
            // The flag is toggled before the animation so the stored direction matches the new
            // sprite pose.
            clockwise = !clockwise;
            TurnClockwise ();
        }
    }

    private	void TurnClockwise ()
    {
        // Multiplying the current rotation on the right turns the sprite 180 degrees about its own
        // X axis, tweened by DOTween over 0.3 seconds. Two calls bring it back to where it
        // started.
        spriteRenderer.transform.DORotateQuaternion(spriteRenderer.transform.rotation * Quaternion.Euler(180f, 0f, 0f), 0.3f);
    }

    public void  SetIsInfinite (bool isInfiniteIn)
    {
        isInfinite = isInfiniteIn;
    }

    public void SetActive (bool isActive)
    {
        transform.gameObject.SetActive (isActive);
    }

    public void ActivateInEditor ()
    {
    }

    private void InitSideInEditor ()
    {
        if (spriteRenderer == null) {
            InitSpriteRenderer ();
        }

        // The renderer is switched on before the feature sets its sprite.
        spriteRenderer.enabled = true;
        ActivateFeature (featureType);
    }

    public void ActivateFeature (EBlockFeatureType featureTypeIn)
    {
        featureType = featureTypeIn;

        switch (featureType) {
            case EBlockFeatureType.ROTAOR:
                SetSprite (GameAssetsHolder.Get ().BLOCK_FEATURE_ROTATOR);
                // A side already marked clockwise gets the half turn at once, so its first pose
                // agrees with the flag.
                if (clockwise) {
                    TurnClockwise ();			
                }

                break;

            case EBlockFeatureType.MOVER:
                SetSprite (GameAssetsHolder.Get ().BLOCK_FEATURE_MOVER);

                // With DIRECTION_BACKWARD the offset becomes -0.2 and local z grows by 0.2.
                // Otherwise local z drops by 0.2. The shift adds to the current position on each
                // call.
                float zOffset = 0.2f;
                if (direction.Equals (EBlockSides.DIRECTION_BACKWARD)) {
                    zOffset *= -1;
                }

                spriteRenderer.transform.localPosition = new Vector3 (spriteRenderer.transform.localPosition.x,
                    spriteRenderer.transform.localPosition.y,
                    spriteRenderer.transform.localPosition.z - zOffset);

                // Only the X angle depends on the plane: 135 for PLANE_Y and 0 otherwise. Y and Z
                // stay at 90 and 270.
                if (plane.Equals (EBlockSides.PLANE_Y)) {
                    spriteRenderer.transform.localEulerAngles = new Vector3 (135f, 90f, 270f);
                } else {
                    spriteRenderer.transform.localEulerAngles = new Vector3 (0f, 90f, 270f);
                }

                break;
        }
    }

    private void SetSprite (Sprite sprite)
    {
        spriteRenderer.sprite = sprite;
    }

    private void Print ()
    {
        Debug.Log (name + " plane: " +plane + " direction: " + direction + " sideType: " + sideType);
    }
}
