/*
 * Draws an animated aiming marker made of sprites and a mesh, placed between a touched point and a
 * weapon position and turned to match the camera. Awake caches the renderers and hides the
 * sprites. Init or InitOuterAnimation then positions the marker by block side, fades the sprites
 * to half opacity and grows the mesh from near zero. A non-helper Init also spawns nine child
 * markers along the line and keeps them in aimPointerChildren, so FadeOut can shrink them together
 * with the parent before each one destroys itself. The static helpers turn a block side into a
 * camera-relative rotation or into a shooting point 40 units away.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class AimPointerScript : MonoBehaviour
{

    private SpriteRenderer[] spriteRenderers;
    private MeshRenderer meshRenderer;

    /// <summary>
    /// Start point that ReplayMoveTowardTargetAnimation resets to on each loop; both Init methods
    /// set it.
    /// </summary>
    private Vector3 originalPosition = Vector3.zero;

    /// <summary>
    /// Mesh scale captured in Awake; ScaleIn targets multiples of it, so a targetScale of 0.5 means
    /// half the prefab's mesh size.
    /// </summary>
    private Vector3 originalScale;

    private List<AimPointerScript> aimPointerChildren;

    // Use this for initialization
    void Awake ()
    {
        spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        meshRenderer = GetComponentInChildren<MeshRenderer>();

        // Read before any tween runs, so it holds the prefab's own mesh scale.
        originalScale = meshRenderer.transform.localScale;

        // Alpha zero keeps the pointer invisible until FadeIn is called.
        for (int i = 0; i < spriteRenderers.Length; i++) {
            Color originalColor = spriteRenderers[i].material.color;
            originalColor.a = 0f;
            spriteRenderers[i].material.color = originalColor;
        }

        aimPointerChildren = new List<AimPointerScript>();
	}

    void FadeIn(float duration) {
        for (int i = 0; i < spriteRenderers.Length; i++) {
            Color originalColor = spriteRenderers[i].material.color;
            // Alpha is reset first, so a repeated FadeIn always starts from transparent and ends
            // at 0.5.
            originalColor.a = 0f;
            spriteRenderers[i].material.color = originalColor;
            spriteRenderers[i].material.DOFade(0.5f, duration);
        }
    }

    void ScaleIn(float duration, float targetScale, float delay) {
        if (meshRenderer != null) {
            // The mesh starts at a near-zero scale and grows to originalScale times targetScale
            // after delay seconds.
            meshRenderer.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            OnScaleInComplete();
            meshRenderer.transform.DOScale(originalScale * targetScale, duration).SetDelay(delay);
        }
    }

    public void ScaleTo(float duration, float targetScale) {
        if (meshRenderer != null) {
            // Killing running tweens lets a new scale replace a ScaleIn or an earlier ScaleTo; the
            // float overload sets a uniform scale rather than a multiple of originalScale.
            meshRenderer.transform.DOKill();
            meshRenderer.transform.DOScale(targetScale, duration);
        }
    }

    void ScaleOut(float duration, bool isChildren, float delayIn) {
        float sumDelays = 0.02f;
        float delayStep = 0.02f;

        // Only the parent cascades. Children receive isChildren true, a duration 0.1 shorter and
        // the same delay, so they do not recurse.
        if (!isChildren) {
            for (int i = 0; i < aimPointerChildren.Count; i++) {
                aimPointerChildren[i].ScaleOut(duration - 0.1f, true, delayIn);
                sumDelays += delayStep;
            }
        }

        if (meshRenderer != null) {
            meshRenderer.transform.DOKill();
            // The scale-out ends in OnFadeOutComplete, which destroys the pointer.
            meshRenderer.transform.DOScale(Vector3.zero, duration).OnComplete(OnFadeOutComplete).SetDelay(delayIn);
        }
    }

    void OnScaleInComplete() {
    }

    public void FadeOut(float duration, bool isChildren = false) {
        for (int i = 0; i < spriteRenderers.Length; i++) {
            // Every sprite fade also ends in OnFadeOutComplete, so the pointer can be destroyed by
            // whichever of these tweens or the mesh scale-out finishes.
            spriteRenderers[i].material.DOFade(0f, duration).OnComplete(OnFadeOutComplete);
        }

        ScaleOut(duration, isChildren, 0);
    }

    void OnFadeOutComplete() {
        // Kills tweens on the transform, such as a looping ReplayMoveTowardTargetAnimation move,
        // before the object is destroyed.
        transform.DOKill();
        Destroy(this.gameObject);
    }

    void Init() {

    }

    void ReplayMoveTowardTargetAnimation(Vector3 targetPosition) {
        transform.position = originalPosition;
        // The completion callback restarts the move from originalPosition, so the motion repeats
        // every 0.3 seconds until the tweens are killed.
        transform.DOMove(targetPosition, 0.3f).OnComplete(() => {
            ReplayMoveTowardTargetAnimation(targetPosition);
        });
    }

    public void InitOuterAnimation(Vector3 position, Vector3 weaponPosition, Vector3 oppositePointerPosition,
                               Vector3 oppositeWeaponPosition, EBlockSides direction, float fadeInDuration, bool isHelperAim, Vector3 touchedVoxelPosition) {

        // This pointer starts on the touched voxel and travels toward targetPosition, unlike Init,
        // which places it there directly.
        transform.position = touchedVoxelPosition;

        originalPosition = transform.position;

        // Sides not listed below keep the weapon position itself as the target.
        Vector3 targetPosition = weaponPosition;

        switch (direction) {
            case EBlockSides.X_BACKWARD:
                // Fraction 1 puts the target on weaponPosition, 0.5 at the midpoint and 0.4
                // slightly nearer position; for position (0,0,0) and weapon (10,0,0), X_FORWARD
                // gives (5,0,0).
                targetPosition = Vector3.Lerp(position, weaponPosition, 1f);
                break;

            case EBlockSides.X_FORWARD:
                targetPosition = Vector3.Lerp(position, weaponPosition, 0.5f);
                break;


            case EBlockSides.Y_BACKWARD:
                targetPosition = Vector3.Lerp(position, weaponPosition, 0.4f);
                break;

            case EBlockSides.Y_FORWARD:
                targetPosition = Vector3.Lerp(position, weaponPosition, 0.4f);
                break;

            case EBlockSides.Z_BACKWARD:
                targetPosition = Vector3.Lerp(position, weaponPosition, 1f);
                break;

            case EBlockSides.Z_FORWARD:
                targetPosition = Vector3.Lerp(position, weaponPosition, 0.5f);
                break;


            default:
                break;
        }

        FadeIn(fadeInDuration);

        ScaleIn(fadeInDuration, 0.5f, 0);
        transform.DOMove(targetPosition, 0.4f);



    }

    public void Init(Vector3 position, Vector3 weaponPosition, Vector3 oppositePointerPosition,
                                   Vector3 oppositeWeaponPosition, EBlockSides direction, float fadeInDuration, bool isHelperAim, Vector3 touchedVoxelPosition) {
        // The root grows to this scale when the aim is not a helper: 2 for X and Z backward and
        // for unlisted sides, 1.5 otherwise.
        float startScale = 2f;

        switch (direction) {
            case EBlockSides.X_BACKWARD:
                transform.position = Vector3.Lerp(position, weaponPosition, 1f);
                break;

            case EBlockSides.X_FORWARD:
                transform.position = Vector3.Lerp(position, weaponPosition, 0.5f);
                startScale = 1.5f;
                break;


            case EBlockSides.Y_BACKWARD:
                transform.position = Vector3.Lerp(position, weaponPosition, 0.4f);
                startScale = 1.5f;
                break;

            case EBlockSides.Y_FORWARD:
                transform.position = Vector3.Lerp(position, weaponPosition, 0.4f);
                startScale = 1.5f;
                break;

            case EBlockSides.Z_BACKWARD:
                transform.position = Vector3.Lerp(position, weaponPosition, 1f);
                break;

            case EBlockSides.Z_FORWARD:
                transform.position = Vector3.Lerp(position, weaponPosition, 0.5f);
                startScale = 1.5f;
                break;


            default:
                break;
        }

        // Records the placed position so ReplayMoveTowardTargetAnimation restarts from here.
        originalPosition = transform.position;

        FadeIn(fadeInDuration);

        ScaleIn(fadeInDuration, 0.5f, 0);

        if (!isHelperAim) {
            transform.DOScale(Vector3.one * startScale, 0.3f);

            // Helper aims get no trail, while others get nine child pointers.
            AimPointerScript AP1 = AimPointerScript.CreateInstance(GameAssetsHolder.Get().aimPointerPrefab);
            AimPointerScript AP2 = AimPointerScript.CreateInstance(GameAssetsHolder.Get().aimPointerPrefab);
            AimPointerScript AP3 = AimPointerScript.CreateInstance(GameAssetsHolder.Get().aimPointerPrefab);
            AimPointerScript AP4 = AimPointerScript.CreateInstance(GameAssetsHolder.Get().aimPointerPrefab);
            AimPointerScript AP5 = AimPointerScript.CreateInstance(GameAssetsHolder.Get().aimPointerPrefab);
            AimPointerScript AP6 = AimPointerScript.CreateInstance(GameAssetsHolder.Get().aimPointerPrefab);
            AimPointerScript AP7 = AimPointerScript.CreateInstance(GameAssetsHolder.Get().aimPointerPrefab);
            AimPointerScript AP8 = AimPointerScript.CreateInstance(GameAssetsHolder.Get().aimPointerPrefab);
            AimPointerScript AP9 = AimPointerScript.CreateInstance(GameAssetsHolder.Get().aimPointerPrefab);

            // Children are spaced along the segment from position to this pointer, not to the
            // weapon, at fractions 0.1 to 0.9. They grow to between 0.1 and 0.6 of their mesh
            // scale, with delays of 0.01 to 0.08 seconds, so the trail appears to build toward the
            // main pointer.
            AP1.InitChild(position, transform.position, direction, fadeInDuration, 0.1f, 0.1f, 0.01f);
            AP2.InitChild(position, transform.position, direction, fadeInDuration, 0.2f, 0.2f, 0.02f);
            AP3.InitChild(position, transform.position, direction, fadeInDuration, 0.3f, 0.3f, 0.03f);
            AP4.InitChild(position, transform.position, direction, fadeInDuration, 0.4f, 0.4f, 0.04f);
            AP5.InitChild(position, transform.position, direction, fadeInDuration, 0.5f, 0.5f, 0.05f);
            AP6.InitChild(position, transform.position, direction, fadeInDuration, 0.6f, 0.5f, 0.06f);
            AP7.InitChild(position, transform.position, direction, fadeInDuration, 0.7f, 0.6f, 0.07f);
            AP8.InitChild(position, transform.position, direction, fadeInDuration, 0.8f, 0.6f, 0.08f);
            AP9.InitChild(position, transform.position, direction, fadeInDuration, 0.9f, 0.6f, 0.08f);

            // Registering the children lets FadeOut on this pointer cascade ScaleOut to them.
            aimPointerChildren.Add(AP1);
            aimPointerChildren.Add(AP2);
            aimPointerChildren.Add(AP3);
            aimPointerChildren.Add(AP4);
            aimPointerChildren.Add(AP5);
            aimPointerChildren.Add(AP6);
            aimPointerChildren.Add(AP7);
            aimPointerChildren.Add(AP8);
            aimPointerChildren.Add(AP9);

        }




    }

    public void InitChild(Vector3 position, Vector3 weaponPosition, EBlockSides direction, float fadeInDuration, float lerp, float targetScale, float delay) {
        transform.position = Vector3.Lerp(position, weaponPosition, lerp);
        // Children take the side's camera-relative rotation, while the main pointer in Init keeps
        // its prefab rotation.
        transform.eulerAngles = GetRotationVectorFromDetectedSide(direction);
        FadeIn(fadeInDuration);

        ScaleIn(fadeInDuration, targetScale, delay);
    }

    public static AimPointerScript CreateInstance(Transform prefab) {
        // Instantiate clones the prefab; GetComponent returns null if the clone has no
        // AimPointerScript on its root.
        return Object.Instantiate<Transform>(prefab).GetComponent<AimPointerScript>();
    }

    public static Vector3 GetRotationVectorFromDetectedSide(EBlockSides detectedSide) {
        Vector3 rotation = Vector3.zero;

        switch (detectedSide) {
            case EBlockSides.X_BACKWARD:
                // Base Euler angles per side; unlisted sides stay at zero.
                rotation = new Vector3(270f, 90f, 0f);
                break;
            case EBlockSides.X_FORWARD:
                rotation = new Vector3(90f, 90f, 0f);
                break;
            case EBlockSides.Z_BACKWARD:
                rotation = new Vector3(0f, 90f, 270f);
                break;
            case EBlockSides.Z_FORWARD:
                rotation = new Vector3(0f, 90f, 90f);
                break;
            case EBlockSides.Y_BACKWARD:
                rotation = new Vector3(0f, 90f, 0f);
                break;
            case EBlockSides.Y_FORWARD:
                rotation = new Vector3(0f, 90f, 180f);
                break;
            default:
                break;
        }

        // The Euler triple is rotated as a vector by the camera's yaw minus 45 degrees; with a
        // camera yaw of 45 the quaternion is identity and the base angles come back unchanged.
        var cameraRotY = Camera.main.transform.eulerAngles.y - 45f;
        rotation = Quaternion.Euler(0f, cameraRotY, 0f) * rotation;

        return rotation;
    }

    public static Vector3 DetectSphereShootingPosition(EBlockSides detectedShotDirection, Vector3 aimingVoxelPosition) {
        Vector3 shootingPosition = Vector3.zero;

        // Offset length from the voxel along the side's axis.
        float distance = 40f;

        switch (detectedShotDirection) {
            case EBlockSides.X_BACKWARD:
                // X_BACKWARD points to +X while X_FORWARD points to -X, and the Z pair is likewise
                // opposed, but Y_BACKWARD points down and Y_FORWARD up.
                shootingPosition = Vector3.right * distance;
                break;
            case EBlockSides.X_FORWARD:
                shootingPosition = Vector3.left * distance;
                break;
            case EBlockSides.Z_BACKWARD:
                shootingPosition = Vector3.forward * distance;
                break;
            case EBlockSides.Z_FORWARD:
                shootingPosition = Vector3.back * distance;
                break;
            case EBlockSides.Y_BACKWARD:
                shootingPosition = Vector3.down * distance;
                break;
            case EBlockSides.Y_FORWARD:
                shootingPosition = Vector3.up * distance;
                break;
            default:
                break;
        }

        var cameraRotY = Camera.main.transform.eulerAngles.y - 45f;
        // With camera yaw 45, X_BACKWARD and a voxel at (1,2,3), the result is (41,2,3); an
        // unlisted side gives a zero offset and returns the voxel position.
        shootingPosition = Quaternion.Euler(0f, cameraRotY, 0f) * shootingPosition;

        shootingPosition += aimingVoxelPosition;

        return shootingPosition;
    }
}
