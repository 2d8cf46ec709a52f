/*
 * Turns mouse or touch presses into aiming at nodes of a voxel structure, and then into a weapon
 * action or a block move. A press raycasts from the camera and either picks an aim node into
 * touchedVoxel and marks it selected, or hands the press to the camera rotator when nothing is
 * hit. While the press is held, each frame turns the angle from press point to cursor into a block
 * side and draws a thick touch line, six thin guide lines and aim pointers with Vectrosity,
 * animating their alpha with DOTween. On release the code either passes the node, side and
 * distance to WeaponsManager or cancels, then fades every line out. Each fade-out ends in
 * OnLineFadeOutComplete, which destroys the line and clears any field still pointing at it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Vectrosity;
using DarkTonic.MasterAudio;
using UnityEngine.Rendering;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using DG.Tweening;

/// <summary>
/// Scene singleton reached through Get(). Update reads the press, drag and release each frame, and
/// the private helpers build and fade the VectorLines that preview the aim.
/// </summary>
public class TouchAimScript : MonoBehaviour {
    /// <summary>
    /// Press point in viewport coordinates, where 0..1 spans the screen. Every swipe angle and
    /// cancel distance in Update is measured from this point.
    /// </summary>
    private Vector3 touchDownPosition = Vector3.zero;
    /// <summary>
    /// World point 5 units from the camera along the press position, recomputed on each press.
    /// </summary>
    private Vector3 touchDownPositionWorld = Vector3.zero;
    /// <summary>
    /// Viewport point of the last release. It is set only when a node was selected.
    /// </summary>
    private Vector3 touchUpPosition = Vector3.zero;
    private static TouchAimScript instance;
    public const string LAYER_DEFAULT = "Default";
    public const string LAYER_VECTOR_LINES = "VectorLines";
    public const string LAYER_SORTING_LINES = "Lines";
    /// <summary>
    /// True from a press that did not land on UI until the release. While it is true,
    /// IsPointerOverUIObject reports false, so a drag across UI still counts as part of the
    /// gesture.
    /// </summary>
    private bool buttonDown;

    public Material aimLineMaterial;
    public Texture aimLineTexture;
    public Material touchLineMaterial;
    public Texture touchLineTexture;
    /// <summary>
    /// Node picked by the current press, or its super aim node when it has one. Nulled on release,
    /// on cancel, or when the block mover finds no movable block.
    /// </summary>
    private IAimable touchedVoxel;
    /// <summary>
    /// Thick line showing the current swipe direction. DestroyTouchLine only starts its fade, so
    /// the field stays non-null until OnLineFadeOutComplete clears it.
    /// </summary>
    private VectorLine touchLine;
    /// <summary>
    /// Line flashed along the last direction when a shot is released. It fades in, then fades out
    /// and is destroyed by its own tween chain.
    /// </summary>
    private VectorLine blinkLine;
    private VectorLine reverseAimHelperLine;
    private bool isMovingAim;
    /// <summary>
    /// Seconds for the touch line to reach full alpha.
    /// </summary>
    public float fadeTouchLineInDuration = 0.2f;
    /// <summary>
    /// Seconds for touch lines, pointers and the reverse helper line to fade out.
    /// </summary>
    public float fadeTouchLineOutDuration = 0.3f;
    /// <summary>
    /// Guide lines, one per side, in the order Z_FORWARD, X_FORWARD, Y_FORWARD, Z_BACKWARD,
    /// X_BACKWARD, Y_BACKWARD. OnLineFadeOutComplete nulls each slot when its line is destroyed.
    /// </summary>
    private VectorLine[] aimLines;
    /// <summary>
    /// Makes sure the six guide lines are created once per drag. DestroyLines clears it again.
    /// </summary>
    private bool aimLinesVisible;
    public LayerMask aimNodesMask;
    public LayerMask lineNodesMask;
    public LayerMask voxelBlockMask;
    /// <summary>
    /// Side of the current swipe. PLANE_X serves as "no direction yet" and is what the code resets
    /// to whenever the cursor is back inside the cancel radius.
    /// </summary>
    private EBlockSides lastDetectedDirection = EBlockSides.PLANE_X;
    /// <summary>
    /// Single pointer that belongs to the touch line. It is faded and replaced each time the touch
    /// line is rebuilt.
    /// </summary>
    private AimPointerScript aimPointer;
    /// <summary>
    /// Pointers for the guide lines. CreateAimLine adds two per guide line, an inner and an outer
    /// one, so a full set holds 12.
    /// </summary>
    private List<AimPointerScript> aimPointers;

    /// <summary>
    /// When set, Update skips the aiming branch and only camera rotation remains possible.
    /// </summary>
    public bool touchLock;

    /// <summary>
    /// Cancel radius in viewport units. Releasing closer than 0.12 of the screen to the node's
    /// projected position deselects the node instead of firing.
    /// </summary>
    private float distanceToCancelAim = 0.12f;
    /// <summary>
    /// Smaller cancel radius used while dragging a block with the block mover.
    /// </summary>
    private float distanceToCancelMove = 0.05f;

    private bool reverseControls;
    /// <summary>
    /// Movable block picked on a BLOCK_MOVER press. It is cleared on every release.
    /// </summary>
    private MovableBlockSideContainer movableBlockSideContainer;
    /// <summary>
    /// Set from outside through SetIsMovingABlock. While it is true, Update ignores new presses in
    /// both branches.
    /// </summary>
    private bool isMovingABlock;
    public bool isWeaponReadyToFireAvailable=true;

	/// <summary>
	/// Looks the instance up on first use and caches it. It stays null if the scene holds no
	/// TouchAimScript.
	/// </summary>
	public static TouchAimScript Get() {
		if(instance == null) {
            instance = GameObject.FindObjectOfType<TouchAimScript>();
		}
		return instance;
	}

    /// <summary>
    /// aimLines has a fixed length of 6 because guide lines are indexed by side.
    /// </summary>
    void Start () {
        aimLines = new VectorLine[6];
        aimPointers = new List<AimPointerScript>();
    }

    public void SetIsMovingABlock(bool state) {
        isMovingABlock = state;
    }

	/// <summary>
	/// Runs one of three paths each frame: a level-start lock that only forwards presses to the
	/// camera, the full aim/drag/release path, and a fallback where the UI is locked and a press
	/// can only rotate the camera.
	/// </summary>
	void Update () {
        // Returns early, so no aiming or release handling happens while the level start lock is
        // on.
        if (CameraTopDownRotator.Get().levelStartLock) {
            if (Input.GetMouseButtonDown(0)) {
                CameraTopDownRotator.Get().SetButtonDown(true);
            }
            return;
        }
        if (!touchLock && !WeaponsManager.Get().IsOutOfWeapons() && !TimeKeeper.Get().isRewinding && !UIScript.Get().isUILocked && !isMovingABlock) {
            // While UI animations run, only the release is handled below, so a selection cannot
            // outlive the press.
            if (!UIScript.Get().IsUIAnimationsRunning()) {
                Vector3 moveDirection = Vector3.zero;
                if (Input.GetMouseButtonDown(0) && !IsPointerOverUIObject()) {
                    buttonDown = true;
                    touchDownPosition = Camera.main.ScreenToViewportPoint(Input.mousePosition);
                    Vector3 mouseScreenPoint = Input.mousePosition;
                    mouseScreenPoint.z = 5.0f;
                    touchDownPositionWorld = Camera.main.ScreenToWorldPoint(mouseScreenPoint);
                    // The ray starts from the same viewport point as touchDownPosition, so the hit
                    // matches where the swipe begins.
                    Ray ray = Camera.main.ViewportPointToRay(touchDownPosition);

                    RaycastHit[] hits;
                    // Unity gives RaycastAll hits in no set order, so the loop keeps running
                    // minimum distances instead of trusting the first hit.
                    hits = Physics.RaycastAll(ray, Mathf.Infinity, aimNodesMask.value);

                    // Three separate minimums: nearest live voxel block, nearest AimCollider, and
                    // nearest IAimable of any kind. The 10000 start value means "nothing found
                    // yet".
                    float nearDistance = 10000;
                    float aimColliderDistance = 10000;
                    float voxelNearDistance = 10000;
                    AimNode touchedAimNode = null;
                    VoxelBlock nearestVoxelBlock = null;
                    AimCollider touchedAimCollider = null;
                    AimNode otherAimNode = null;

                    for (int i = 0; i < hits.Length; i++) {
                        if (hits[i].collider != null) {
                            float dist = Vector3.Distance(hits[i].point, Camera.main.transform.position);
                            // Keeps the nearest VoxelBlock whose IAimable is not annihilated. A
                            // hit on an annihilated block leaves nearestVoxelBlock null.
                            if (dist < voxelNearDistance) {
                                if (hits[i].collider.transform != null) {
                                    if (hits[i].collider.transform.GetComponent<VoxelBlock>() != null) {
                                        nearestVoxelBlock = hits[i].collider.transform.GetComponent<VoxelBlock>();
                                        IAimable voxelBlockToCheck = hits[i].collider.transform.GetComponent<IAimable>();
                                        if (voxelBlockToCheck != null && !voxelBlockToCheck.IsAnnihilated()) {
                                            voxelNearDistance = dist;
                                        }
                                        else {
                                            nearestVoxelBlock = null;
                                        }
                                    }
                                    if (hits[i].collider.transform.GetComponent<AimNode>() != null) {
                                        touchedAimNode = hits[i].collider.transform.GetComponent<AimNode>();
                                        if (nearestVoxelBlock != null) {
                                            // An aim node hit directly is kept only if its parent
                                            // is the kept block's grandparent, so a node behind a
                                            // different structure is dropped. The block needs two
                                            // ancestors for this lookup to work.
                                            if (!nearestVoxelBlock.transform.parent.parent.GetInstanceID().Equals(touchedAimNode.transform.parent.GetInstanceID())) {
                                                touchedAimNode = null;
                                            }
                                        }
                                    }
                                }
                            }
                            // Tracks the nearest AimCollider. An aim node that is the parent of
                            // the hit collider is accepted only when it is the parent of the
                            // nearest AimCollider found so far.
                            if (dist < aimColliderDistance) {
                                if (hits[i].collider.transform != null) {
                                    if (hits[i].collider.transform.GetComponent<AimCollider>() != null) {
                                        touchedAimCollider = hits[i].collider.transform.GetComponent<AimCollider>();
                                        aimColliderDistance = dist;
                                    }
                                    if (hits[i].collider.transform.parent != null) {
                                        if (hits[i].collider.transform.parent.GetComponent<AimNode>() != null) {
                                            touchedAimNode = hits[i].collider.transform.parent.GetComponent<AimNode>();
                                            if (touchedAimCollider != null) {
                                                if (!touchedAimCollider.transform.parent.GetInstanceID().Equals(touchedAimNode.transform.GetInstanceID())) {
                                                    touchedAimNode = null;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            if (dist <= nearDistance) {
                                if (hits[i].collider.transform != null) {
                                    // Fallback candidate used when neither a block nor a collider
                                    // decides the target. It is taken only while no block has been
                                    // kept.
                                    if (hits[i].collider.transform.GetComponent<AimNode>() != null && nearestVoxelBlock == null) {
                                        otherAimNode = touchedAimNode;
                                    }
                                    IAimable aimable = hits[i].collider.transform.GetComponent<IAimable>();
                                    if (aimable != null) {
                                        nearDistance = dist;
                                    }
                                }
                            }
                        }
                    }
                    // Target priority follows. A live block nearer than any AimCollider wins and
                    // selects the AimNode under its grandparent; otherwise the collider's parent
                    // supplies the node; otherwise the fallback is used. Example: block hit at 8
                    // and collider hit at 10 gives the block's node. With no collider hit,
                    // aimColliderDistance stays at 10000, so any live block wins.
                    if(nearestVoxelBlock != null && voxelNearDistance < aimColliderDistance) {
                        touchedVoxel = nearestVoxelBlock.transform.parent.parent.GetComponentInChildren<AimNode>();
                    }
                    else if(touchedAimCollider != null) {
                        touchedVoxel = touchedAimCollider.transform.parent.GetComponentInChildren<AimNode>();
                    }
                    else {
                        touchedVoxel = otherAimNode;
                    }
                    // Nodes grouped under a super aim node are aimed as that group node.
                    if (touchedVoxel != null && touchedVoxel.HasSuperAimNode()) {
                        touchedVoxel = touchedVoxel.GetSuperAimNode();
                    }
                    if (touchedVoxel != null) {
                        MasterAudio.PlaySound("click", 0.7f, 1.0f);
                        MasterAudio.PlaySound("node_aimed", 0.1f, 0.4f);
                        // With the block mover selected, the press only counts if WeaponsManager
                        // finds a movable block for the node. Otherwise the touch is dropped and
                        // becomes a camera rotation.
                        if (WeaponsManager.Get().GetSelectedWeapon().Equals(EWeaponType.BLOCK_MOVER)) {
                            MovableBlockSideContainer newMovableBlockSideContainer = WeaponsManager.GetMovableBlock(touchedVoxel.GetTransform());
                            if (newMovableBlockSideContainer != null) {
                                touchedVoxel.MarkSelected(true);
                                movableBlockSideContainer = newMovableBlockSideContainer;
                                movableBlockSideContainer.HighlightAvailableMoves();
                                // isMovingAim sends the following drag frames to the block-move
                                // branch instead of the aim-line branch.
                                isMovingAim = true;
                            }
                            else {
                                touchedVoxel = null;
                                CameraTopDownRotator.Get().SetButtonDown(true);
                            }
                        }
                        else {
                            touchedVoxel.MarkSelected(true);
                        }
                    }
                    else {
                        // Empty space starts a camera rotation unless the press is on UI.
                        if (!IsPointerOverUIObject()) {
                            CameraTopDownRotator.Get().SetButtonDown(true);
                        }
                        reverseControls = false;
                    }
                }
                // Aim drag, run every frame while the press is held on a selected node outside
                // block-move mode.
                if (buttonDown && touchedVoxel != null && !isMovingAim && !IsPointerOverUIObject()) {
                    Vector3 newTouchPosition = Camera.main.ScreenToViewportPoint(Input.mousePosition);
                    //calc angle
                    float touchAngle = Mathf.Atan2(newTouchPosition.y - touchDownPosition.y, newTouchPosition.x - touchDownPosition.x);
                    // Atan2 gives radians in -π..π, with x to the right and y up in viewport
                    // space. Example: dragging up and right at equal distances gives π/4, which is
                    // 45°, and maps to X_BACKWARD.
                    EBlockSides detectedSide = DetectRubikRotationDirection(touchAngle);
                    //calc distance to voxel
                    Vector3 touchedVoxelViewportPosition = Camera.main.WorldToViewportPoint(touchedVoxel.GetTransform().position);
                    // Converting to Vector2 drops the viewport z, which holds depth, so this is a
                    // pure on-screen distance from the node.
                    float distToVoxel = Vector2.Distance(touchedVoxelViewportPosition, newTouchPosition);
                    float distanceToCancel = distanceToCancelAim;
                    if (isMovingAim) {
                        distanceToCancel = distanceToCancelMove;
                    }
                    // Back inside the cancel radius, the preview is removed and the direction
                    // resets to PLANE_X.
                    if (distToVoxel < distanceToCancel) {
                        moveDirection = Vector3.zero;
                        lastDetectedDirection = EBlockSides.PLANE_X;
                        DestroyTouchLine();
                        if (movableBlockSideContainer != null) {
                            movableBlockSideContainer.CancelAnimation();
                        }
                    }
                    // The touch line is rebuilt only when the side changes, no direction is set,
                    // or no line exists, so it is not recreated every frame.
                    if (detectedSide != lastDetectedDirection || detectedSide == EBlockSides.PLANE_X || touchLine == null) {
                        DestroyTouchLine();
                        if (movableBlockSideContainer != null) {
                            movableBlockSideContainer.CancelAnimation();
                        }
                        if ((distToVoxel < distanceToCancel)) {
                            moveDirection = Vector3.zero;
                            lastDetectedDirection = EBlockSides.PLANE_X;
                            UnDimAimLines();
                        }
                        else {
                            // lastDetectedDirection must be set before CreateAimLine, because the
                            // touch line's pointer is placed from this field and not from the side
                            // argument.
                            lastDetectedDirection = detectedSide;
                            touchLine = CreateAimLine(detectedSide, touchLineMaterial, touchLineTexture, ColorHelper.hexToColor(ColorConfig.Lines.AIM_LINE_SELECTED), 12.0f, false, false);
                            // Fades the guide lines to alpha 0.1 so the thick touch line stands
                            // out. UnDimAimLines above restores them when the cursor returns to
                            // the node.
                            DimAimLines();
                        }

                        // The looping sound and the six guide lines start once per drag.
                        // DestroyLines on release stops the sound and clears the flag.
                        if (!aimLinesVisible) {
                            MasterAudio.PlaySound("teleporters_active", 1.0f, 1.0f);
                            aimLinesVisible = true;
                            // Replaces the public aim-line material and texture with the
                            // touch-line ones, so later guide lines use them as well.
                            aimLineMaterial = touchLineMaterial;
                            aimLineTexture = touchLineTexture;
                            aimLines[0] = CreateAimLine(EBlockSides.Z_FORWARD, aimLineMaterial, aimLineTexture, ColorHelper.hexToColor(ColorConfig.Lines.AIM_LINE), 2.0f, true, false);
                            aimLines[1] = CreateAimLine(EBlockSides.X_FORWARD, aimLineMaterial, aimLineTexture, ColorHelper.hexToColor(ColorConfig.Lines.AIM_LINE), 2.0f, true, false);
                            aimLines[2] = CreateAimLine(EBlockSides.Y_FORWARD, aimLineMaterial, aimLineTexture, ColorHelper.hexToColor(ColorConfig.Lines.AIM_LINE), 2.0f, true, false);
                            aimLines[3] = CreateAimLine(EBlockSides.Z_BACKWARD, aimLineMaterial, aimLineTexture, ColorHelper.hexToColor(ColorConfig.Lines.AIM_LINE), 2.0f, true, false);
                            aimLines[4] = CreateAimLine(EBlockSides.X_BACKWARD, aimLineMaterial, aimLineTexture, ColorHelper.hexToColor(ColorConfig.Lines.AIM_LINE), 2.0f, true, false);
                            aimLines[5] = CreateAimLine(EBlockSides.Y_BACKWARD, aimLineMaterial, aimLineTexture, ColorHelper.hexToColor(ColorConfig.Lines.AIM_LINE), 2.0f, true, false);
                        }
                    }
                }

                // Touch and drag for moving a block
                if (buttonDown && touchedVoxel != null && isMovingAim && !IsPointerOverUIObject()) {
                    // Block-move drag: the swipe direction picks the side the block would slide
                    // to, and a line shows how far it can go.
                    Vector3 newTouchPosition = Camera.main.ScreenToViewportPoint(Input.mousePosition);
                    //calc angle
                    float touchAngle = Mathf.Atan2(newTouchPosition.y - touchDownPosition.y, newTouchPosition.x - touchDownPosition.x);
                    EBlockSides detectedSide = DetectRubikRotationDirection(touchAngle);
                    if (detectedSide != lastDetectedDirection || detectedSide == EBlockSides.PLANE_X || touchLine == null) {
                        DestroyTouchLine();
                        if (movableBlockSideContainer != null) {
                            movableBlockSideContainer.CancelAnimation();
                        }
                        // moveDirection is the camera-rotated world vector for the side. The
                        // raycast and the preview line both run opposite to it.
                        moveDirection = GetDirectionVectorFromDetectedSide(detectedSide);
                        //calc distance to voxel
                        Vector3 touchedVoxelViewportPosition = Camera.main.WorldToViewportPoint(touchedVoxel.GetTransform().position);
                        float distToVoxel = Vector2.Distance(touchedVoxelViewportPosition, newTouchPosition);
                        float distanceToCancel = distanceToCancelAim;
                        if (isMovingAim) {
                            distanceToCancel = distanceToCancelMove;
                        }
                        if ((distToVoxel < distanceToCancel)) {
                            moveDirection = Vector3.zero;
                            lastDetectedDirection = EBlockSides.PLANE_X;
                        }
                        else {
                            lastDetectedDirection = detectedSide;
                            float nearDistance = 0;
                            float newDistance = 1000;
                            Vector3 direction = GetDirectionVectorFromDetectedSide(detectedSide);
                            bool lineNodeFound = false;
                            Transform closestNodeTransform = null;
                            RaycastHit[] hits;
                            // Searches up to 1000 units from the block for line nodes. The nearest
                            // hit further than 1 unit that the block is connected to becomes the
                            // target. Example: hits at 0.5, 2 and 3 with the last two connected
                            // gives 2, because 0.5 is too close.
                            hits = Physics.RaycastAll(movableBlockSideContainer.transform.position, -direction, 1000, lineNodesMask.value);
                            for (int i = 0; i < hits.Length; i++) {
                                if (hits[i].collider != null && hits[i].collider.transform != null && hits[i].collider.transform.GetComponent<LineNodeScript>() != null) {
                                    nearDistance = Vector3.Distance(hits[i].point, movableBlockSideContainer.transform.position);
                                    if (nearDistance < newDistance && nearDistance > 1) {
                                        if (movableBlockSideContainer.IsConnectedToNode(hits[i].collider.transform.GetComponent<LineNodeScript>())) {
                                            closestNodeTransform = hits[i].collider.transform;
                                            newDistance = nearDistance;
                                            lineNodeFound = true;
                                        }
                                    }
                                }
                            }
                            if (lineNodeFound) {
                                // The preview line runs from the touched node for exactly the
                                // distance to that line node. Without a connected node, no line is
                                // drawn for this direction.
                                touchLine = CreateMovingAimLine(moveDirection, newDistance, touchLineMaterial, touchLineTexture, Color.red, 12.0f);
                                movableBlockSideContainer.CreateMovingAimHelper(closestNodeTransform);
                            }
                        }
                    }
                }

                // Release: the gesture either fires or cancels, and all lines and move state are
                // torn down either way.
                if (Input.GetMouseButtonUp(0) && !IsPointerOverUIObject()) {
                    buttonDown = false;
                    CameraTopDownRotator.Get().SetButtonDown(false);
                    if (touchedVoxel != null) {
                        touchUpPosition = Camera.main.ScreenToViewportPoint(Input.mousePosition);
                        // calc angle
                        Vector3 newTouchPosition = Camera.main.ScreenToViewportPoint(Input.mousePosition);
                        // The side is taken from the whole press-to-release vector, not from the
                        // last drag frame.
                        float touchAngle = Mathf.Atan2(newTouchPosition.y - touchDownPosition.y, newTouchPosition.x - touchDownPosition.x);
                        // calc distance to voxel
                        Vector3 touchedVoxelViewportPosition = Camera.main.WorldToViewportPoint(touchedVoxel.GetTransform().position);
                        float distToVoxel = Vector2.Distance(touchedVoxelViewportPosition, newTouchPosition);
                        float distanceToCancel = distanceToCancelAim;
                        if (isMovingAim) {
                            distanceToCancel = distanceToCancelMove;
                        }
                        // Fires when the release is outside the cancel radius. With the bomb
                        // selected it fires even on a tap at the node itself.
                        if ((distToVoxel > distanceToCancel) || (WeaponsManager.Get().IsSelectedWeapon(EWeaponType.BOMB))) {
                            if (touchedVoxel != null) {
                                if (!isMovingAim) {
                                    // Only aim shots flash a blink line, and it uses the last
                                    // previewed side. Block moves skip it.
                                    blinkLine = CreateAimLine(lastDetectedDirection, touchLineMaterial, touchLineTexture, ColorHelper.hexToColor(ColorConfig.Voxel.LIGHT), 10.0f, false, true);
                                }
                                EBlockSides detectedSide = DetectRubikRotationDirection(touchAngle);
                                touchedVoxel.WakeUp();
                                // WeaponsManager receives the node, the side and the on-screen
                                // release distance.
                                WeaponsManager.Get().HandleVoxelClick(touchedVoxel, detectedSide, distToVoxel);
                                touchedVoxel = null;
                                buttonDown = false;
                            }
                        }
                        else {
                            DeselectTouchedVoxel();
                            touchedVoxel = null;
                            buttonDown = false;
                        }
                        // Fades out the touch line, guide lines and pointers, and resets the
                        // direction for the next press.
                        DestroyLines();
                    }
                    else {
                        DeselectTouchedVoxel();
                        touchedVoxel = null;
                        buttonDown = false;
                        DestroyLines();
                    }
                    if (movableBlockSideContainer != null) {
                        // Clears the highlighted move targets even when the move was cancelled.
                        movableBlockSideContainer.DeselectAvailablePositions();
                    }
                    isMovingAim = false;
                    movableBlockSideContainer = null;
                }
                if (aimLines != null) {
                    for (int i = 0; i < aimLines.Length; i++) {
                        if (aimLines[i] != null) {
                            // Scrolls each guide line's texture by two full repeats per second.
                            // The modulo keeps the offset in 0..1.
                            aimLines[i].textureOffset = Time.time * 2.0f % 1;
                        }
                    }
                }
            }
            else {
                // With UI animations running, a release still clears the selection and lines so
                // nothing stays highlighted.
                if (Input.GetMouseButtonUp(0) && !IsPointerOverUIObject()) {
                    buttonDown = false;
                    CameraTopDownRotator.Get().SetButtonDown(false);

                    if (touchedVoxel != null) {
                        DeselectTouchedVoxel();
                        touchedVoxel = null;
                        DestroyLines();
                    }
                }
            }
        }
        else {
            // If UI is locked, then we could blind-touch camera and rotate it!
            if (!UIScript.Get().isUIAnimationLocked && !isMovingABlock) {
                if (Input.GetMouseButtonDown(0) && !IsPointerOverUIObject()) {
                    buttonDown = true;
                    touchDownPosition = Camera.main.ScreenToViewportPoint(Input.mousePosition);
                    Vector3 mouseScreenPoint = Input.mousePosition;
                    mouseScreenPoint.z = 5.0f;
                    touchDownPositionWorld = Camera.main.ScreenToWorldPoint(mouseScreenPoint);
                    Ray ray = Camera.main.ViewportPointToRay(touchDownPosition);
                    RaycastHit[] hits;
                    hits = Physics.RaycastAll(ray, Mathf.Infinity, aimNodesMask.value);
                    float nearDistance = 1000;
                    AimNode touchedAimNode = null;
                    // nearDistance is never lowered here, so any AimNode hit closer than 1000
                    // units blocks the rotation.
                    for (int i = 0; i < hits.Length; i++) {
                        if (hits[i].collider != null) {
                            float dist = Vector3.Distance(hits[i].point, Camera.main.transform.position);
                            if (dist < nearDistance) {
                                if (hits[i].collider.transform != null) {
                                    if (hits[i].collider.transform.GetComponent<AimNode>() != null) {
                                        touchedAimNode = hits[i].collider.transform.GetComponent<AimNode>();
                                    }
                                }
                            }
                        }
                    }
                    if (touchedAimNode == null && !IsPointerOverUIObject()) {
                        CameraTopDownRotator.Get().SetButtonDown(true);
                    }
                }
                // This release is not filtered by UI, so the rotator is always told the press has
                // ended.
                if (Input.GetMouseButtonUp(0)) {
                    CameraTopDownRotator.Get().SetButtonDown(false);
                }
            }
        }
	}

	/// <summary>
	/// Asks the EventSystem whether any UI element is under the cursor. It needs
	/// EventSystem.current to exist. It returns false for the whole press so a drag is not cut off
	/// when the cursor crosses UI.
	/// </summary>
	public bool IsPointerOverUIObject() {
		if (buttonDown) {
			return false;
		}
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
		eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
		return results.Count > 0;
	}

    /// <summary>
    /// Same UI hit test, without the held-press shortcut.
    /// </summary>
    public bool IsPointerOverUIObjectStatic() {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    /// <summary>
    /// Moves both ends of the existing helper line and redraws it. reverseAimHelperLine must
    /// already exist.
    /// </summary>
    private void UpdateReverseAimHelperLinePosition(Vector3 from, Vector3 to) {
        reverseAimHelperLine.points3[0] = from;
        reverseAimHelperLine.points3[1] = to;
        reverseAimHelperLine.Draw3D();
    }

    /// <summary>
    /// Fades the line from alpha 0 to 1, then chains a 0.3 s fade-out that destroys it. With
    /// duration 0.1 the blink lasts about 0.4 s in all.
    /// </summary>
    private void FadeBlinkLineIn(VectorLine vectorLine, float duration) {
        if (vectorLine != null) {
            // Killing the line's earlier tweens first stops two alpha tweens from driving the same
            // color at once.
            DOTween.Kill(vectorLine);
            Color tempColor = vectorLine.color;
            tempColor.a = 0.0f;
            vectorLine.color = tempColor;
            DOTween.ToAlpha(
                () => vectorLine.color,
                x => {
                    vectorLine.color = x;
                },
                1.0f,
                duration
            ).SetTarget(vectorLine).OnComplete(() => {
                FadeLineOut(vectorLine, 0.3f);
            });
        }
    }

    /// <summary>
    /// Forces alpha to 0 and fades up to toAlpha. CreateReverseAimHelperLine uses it to stop at
    /// 0.1.
    /// </summary>
    private void FadeLineIn(VectorLine vectorLine, float duration, float toAlpha) {
        if (vectorLine != null) {
            DOTween.Kill(vectorLine);
            Color tempColor = vectorLine.color;
            tempColor.a = 0.0f;
            vectorLine.color = tempColor;
            DOTween.ToAlpha(
                () => vectorLine.color,
                x => {
                    vectorLine.color = x;
                },
                toAlpha,
                duration
            ).SetTarget(vectorLine);
        }
    }

    /// <summary>
    /// Fades from the current alpha without resetting it first. Dim and undim use it so lines do
    /// not flicker to invisible.
    /// </summary>
    private void FadeLineInTo(VectorLine vectorLine, float duration, float toAlpha) {
        if (vectorLine != null) {
            DOTween.Kill(vectorLine);
            DOTween.ToAlpha(
                () => vectorLine.color,
                x => {
                    vectorLine.color = x;
                },
                toAlpha,
                duration
            ).SetTarget(vectorLine);
        }
    }


    /// <summary>
    /// Fades from alpha 0 to fully opaque. It is used for new guide, touch and move lines.
    /// </summary>
    private void FadeLineIn(VectorLine vectorLine, float duration) {
        if (vectorLine != null) {
            DOTween.Kill(vectorLine);
            Color tempColor = vectorLine.color;
            tempColor.a = 0.0f;
            vectorLine.color = tempColor;
            DOTween.ToAlpha(
                () => vectorLine.color,
                x => {
                    vectorLine.color = x;
                },
                1.0f,
                duration
            ).SetTarget(vectorLine);
        }
    }

    /// <summary>
    /// Fades each guide line to alpha 0.1 over 0.1 s, then shrinks the guide pointers.
    /// </summary>
    private void DimAimLines() {
        if (aimLines != null) {
            for (int i = 0; i < aimLines.Length; i++) {
                if (aimLines[i] != null) {
                    FadeLineInTo(aimLines[i], 0.1f, 0.1f);
                }
            }
        }
        if (aimPointers != null) {
            for (int i = 0; i < aimPointers.Count; i++) {
                if (aimPointers[i] != null) {
                    bool unDim = true;
                    switch (i) {
                        case 0:
                            if (lastDetectedDirection == EBlockSides.Z_FORWARD) {
                                unDim = false;
                            }
                            break;
                        case 1:
                            if (lastDetectedDirection == EBlockSides.X_FORWARD) {
                                unDim = false;
                            }
                            break;
                        case 2:
                            if (lastDetectedDirection == EBlockSides.Y_FORWARD) {
                                unDim = false;
                            }
                            break;
                        case 3:
                            if (lastDetectedDirection == EBlockSides.Z_BACKWARD) {
                                unDim = false;
                            }
                            break;
                        case 4:
                            if (lastDetectedDirection == EBlockSides.X_BACKWARD) {
                                unDim = false;
                            }
                            break;
                        case 5:
                            if (lastDetectedDirection == EBlockSides.Y_BACKWARD) {
                                unDim = false;
                            }
                            break;
                    }
                    unDim = true;
                    if (unDim) {
                        aimPointers[i].ScaleTo(0.05f, 0.5f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the guide lines to full alpha over 0.1 s and scales the guide pointers back.
    /// </summary>
    private void UnDimAimLines() {
        if (aimLines != null) {
            for (int i = 0; i < aimLines.Length; i++) {
                if (aimLines[i] != null) {
                    FadeLineInTo(aimLines[i], 0.1f, 1.0f);
                }
            }
        }
        if (aimPointers != null) {
            for (int i = 0; i < aimPointers.Count; i++) {
                if (aimPointers[i] != null) {
                    aimPointers[i].ScaleTo(0.1f, 2.0f);
                }
            }
        }
    }

    /// <summary>
    /// Fades the line to alpha 0 and destroys it when the tween completes. Killing the earlier
    /// tweens first stops a pending blink fade from starting a second fade-out.
    /// </summary>
    private void FadeLineOut(VectorLine vectorLine, float duration) {
        if (vectorLine != null) {
            DOTween.Kill(vectorLine);
            DOTween.ToAlpha(
                () => vectorLine.color,
                x => {
                    vectorLine.color = x;
                },
                0.0f,
                duration
            ).SetTarget(vectorLine).OnComplete(() => {
                OnLineFadeOutComplete(vectorLine);
            });
        }
    }

    /// <summary>
    /// Clears touchLine or an aimLines slot only if it still holds this line, so a touch line built
    /// during the fade is kept. The ref passed to Destroy is a local copy, which is why the fields
    /// are cleared by hand.
    /// </summary>
    private void OnLineFadeOutComplete(VectorLine vectorLine) {
        if (touchLine == vectorLine) {
            touchLine = null;
        }
        int aimLineIndex = System.Array.IndexOf(aimLines, vectorLine);
        if (aimLineIndex >= 0) {
            aimLines[aimLineIndex] = null;
        }
        VectorLine.Destroy(ref vectorLine);
    }

    private void DestroyReverseAimHelperLine() {
        if (reverseAimHelperLine != null) {
            FadeLineOut(reverseAimHelperLine, fadeTouchLineOutDuration);
        }
    }

    /// <summary>
    /// Starts the touch line's fade-out and drops the touch pointer at once. touchLine stays
    /// non-null until the fade completes.
    /// </summary>
    private void DestroyTouchLine() {
        if (touchLine != null) {
            FadeLineOut(touchLine, fadeTouchLineOutDuration);
        }
        if (aimPointer != null) {
            aimPointer.FadeOut(fadeTouchLineOutDuration);
            aimPointer = null;
        }
    }

    /// <summary>
    /// Full teardown after a gesture. The pointer list is emptied immediately because each pointer
    /// fades itself out, while guide lines leave their slots when their own fade ends.
    /// </summary>
    private void DestroyLines() {
        DestroyTouchLine();

        MasterAudio.StopAllOfSound("teleporters_active");
        if (aimLines != null) {
            for (int i = 0; i < aimLines.Length; i++) {
                if (aimLines[i] != null) {
                    FadeLineOut(aimLines[i], 0.3f);
                }
            }
        }
        if (aimPointers != null) {
            for (int i = 0; i < aimPointers.Count; i++) {
                if (aimPointers[i] != null) {
                    aimPointers[i].FadeOut(0.1f);
                }
            }
            aimPointers.Clear();
        }
        aimLinesVisible = false;
        // Resetting to PLANE_X makes the next drag rebuild its touch line from scratch.
        lastDetectedDirection = EBlockSides.PLANE_X;
    }

    /// <summary>
    /// Draws a ray from the touched node with length distance, pointing opposite to direction. Its
    /// sorting order of -9 puts it one step below the aim lines' -8 in the same sorting layer.
    /// </summary>
    private VectorLine CreateMovingAimLine(Vector3 direction, float distance, Material newMaterial, Texture newTexture, Color32 color, float width) {
        VectorLine newVectorLine;
        newVectorLine = VectorLine.SetRay3D(color, touchedVoxel.GetTransform().position, direction * -distance);
        newVectorLine.textureScale = 1.0f;
        FadeLineIn(newVectorLine, 0.1f);
        if (aimPointer != null) {
            aimPointer.FadeOut(fadeTouchLineOutDuration);
            aimPointer = null;
        }
        newVectorLine.layer = LayerMask.NameToLayer(LAYER_VECTOR_LINES);
        newVectorLine.rectTransform.GetComponent<Renderer>().sortingLayerName = LAYER_SORTING_LINES;
        newVectorLine.rectTransform.GetComponent<Renderer>().sortingOrder = -9;
        newVectorLine.material = newMaterial;
        newVectorLine.texture = newTexture;
        newVectorLine.SetWidth(width);
        newVectorLine.Draw3D();
        return newVectorLine;
    }

    /// <summary>
    /// Draws a 100-unit ray from the touched node, opposite to the side's world vector. There are
    /// three kinds: guide lines get an inner and an outer pointer, blink lines only flash, and the
    /// touch line replaces the single aimPointer. touchedVoxel must be non-null.
    /// </summary>
    private VectorLine CreateAimLine(EBlockSides directionIn, Material newMaterial, Texture newTexture, Color32 color, float width, bool isAimLine, bool isBlinkLine) {
        Vector3 direction = GetDirectionVectorFromDetectedSide(directionIn);
        VectorLine newVectorLine = VectorLine.SetRay3D(color, touchedVoxel.GetTransform().position, direction * -100);
        if (isAimLine) {
            FadeLineIn(newVectorLine, 0.1f);

            // Pointer spots are the first AimNode hits along rays from the positions
            // Meteor.DetectSphereShootingPosition gives for this side and for the opposite side.
            Vector3 weaponPosition = Meteor.DetectSphereShootingPosition(directionIn, touchedVoxel.GetTransform().position);
            Vector3 oppositeWeaponPosition = Meteor.DetectSphereShootingPosition(SideHelper.GetOppositeSide(directionIn), touchedVoxel.GetTransform().position);
            Vector3 pointerPosition = FindAimPointerPosition(weaponPosition, GetDirectionVectorFromDetectedSide(directionIn));
            Vector3 oppositePointerPosition = FindAimPointerPosition(oppositeWeaponPosition, GetDirectionVectorFromDetectedSide(SideHelper.GetOppositeSide(directionIn)));

            AimPointerScript newAimPointer = AimPointerScript.CreateInstance(GameAssetsHolder.Get().aimPointerPrefab);
            newAimPointer.Init(pointerPosition, weaponPosition, oppositePointerPosition, oppositeWeaponPosition, directionIn, 0.01f, true, touchedVoxel.GetTransform().position);
            aimPointers.Add(newAimPointer);
            AimPointerScript outerAimPointer = AimPointerScript.CreateInstance(GameAssetsHolder.Get().aimPointerPrefab);
            outerAimPointer.InitOuterAnimation(pointerPosition, weaponPosition, oppositePointerPosition, oppositeWeaponPosition, directionIn, 0.01f, false, touchedVoxel.GetTransform().position);
            aimPointers.Add(outerAimPointer);
        }
        else {
            newVectorLine.textureScale = 1.0f;
            if (isBlinkLine) {
                FadeBlinkLineIn(newVectorLine, 0.1f);
            }
            else {
                FadeLineIn(newVectorLine, fadeTouchLineInDuration);
                if (aimPointer != null) {
                    aimPointer.FadeOut(fadeTouchLineOutDuration);
                    aimPointer = null;
                }
                // Uses lastDetectedDirection and not directionIn. Update sets the field to the
                // same side just before this call.
                Vector3 weaponPosition = Meteor.DetectSphereShootingPosition(lastDetectedDirection, touchedVoxel.GetTransform().position);
                Vector3 oppositeWeaponPosition = Meteor.DetectSphereShootingPosition(SideHelper.GetOppositeSide(lastDetectedDirection), touchedVoxel.GetTransform().position);
                Vector3 pointerPosition = FindAimPointerPosition(weaponPosition, GetDirectionVectorFromDetectedSide(lastDetectedDirection));
                Vector3 oppositePointerPosition = FindAimPointerPosition(oppositeWeaponPosition, GetDirectionVectorFromDetectedSide(SideHelper.GetOppositeSide(lastDetectedDirection)));

                aimPointer = AimPointerScript.CreateInstance(GameAssetsHolder.Get().aimPointerPrefab);
                aimPointer.Init(pointerPosition, weaponPosition, oppositePointerPosition, oppositeWeaponPosition, lastDetectedDirection, 0.01f, false, touchedVoxel.GetTransform().position);
            }
        }
        newVectorLine.layer = LayerMask.NameToLayer(LAYER_VECTOR_LINES);
        newVectorLine.rectTransform.GetComponent<Renderer>().sortingLayerName = LAYER_SORTING_LINES;
        newVectorLine.rectTransform.GetComponent<Renderer>().sortingOrder = -8;
        newVectorLine.material = newMaterial;
        newVectorLine.texture = newTexture;
        newVectorLine.SetWidth(width);
        newVectorLine.Draw3D();
        return newVectorLine;
    }

    /// <summary>
    /// The zero direction only creates a two-point line. Both points are then overwritten with from
    /// and to, and the line fades in to alpha 0.1.
    /// </summary>
    private VectorLine CreateReverseAimHelperLine(Vector3 from, Vector3 to, Material newMaterial, Texture newTexture, Color32 color, float width) {
        Vector3 direction = Vector3.zero;
        VectorLine newVectorLine = VectorLine.SetRay3D(color, from, direction * -100);
        newVectorLine.points3[0] = from;
        newVectorLine.points3[1] = to;
        newVectorLine.textureScale = 1.0f;
        FadeLineIn(newVectorLine, fadeTouchLineInDuration, 0.1f);
        newVectorLine.layer = LayerMask.NameToLayer(LAYER_VECTOR_LINES);
        newVectorLine.rectTransform.GetComponent<Renderer>().sortingLayerName = LAYER_SORTING_LINES;
        newVectorLine.rectTransform.GetComponent<Renderer>().sortingOrder = -8;
        newVectorLine.material = newMaterial;
        newVectorLine.texture = newTexture;
        newVectorLine.SetWidth(width);
        newVectorLine.Draw3D();
        return newVectorLine;
    }

    /// <summary>
    /// Only clears the selection mark. Callers null touchedVoxel themselves.
    /// </summary>
    public void DeselectTouchedVoxel() {
        if (touchedVoxel != null) {
            touchedVoxel.MarkSelected(false);
        }
    }

    /// <summary>
    /// Returns the hit point of the nearest AimNode within 1000 units along the ray. With no hit it
    /// returns Vector3.zero, which looks the same as a hit at the world origin. Example: nodes hit
    /// at 3 and 7 give the point at 3.
    /// </summary>
    public Vector3 FindAimPointerPosition(Vector3 weaponPosition, Vector3 direction) {
        Vector3 hitPosition = Vector3.zero;
        RaycastHit[] hits;
        float nearDistance = 0;
        float newDistance = 1000;
        hits = Physics.RaycastAll(weaponPosition, direction, 1000, aimNodesMask.value);
        for (int i = 0; i < hits.Length; i++) {
            if (hits[i].collider != null && hits[i].collider.transform != null && hits[i].collider.transform.GetComponent<AimNode>() != null) {
                nearDistance = Vector3.Distance(hits[i].point, weaponPosition);
                if (nearDistance < newDistance) {
                    newDistance = nearDistance;
                    hitPosition = hits[i].point;
                }
            }
        }
        return hitPosition;
    }

    /// <summary>
    /// Wakes every AimNode along the ray, not only the nearest one. It returns the position of the
    /// nearest node that passes the OnLine test, or Vector3.zero when none does.
    /// </summary>
    public Vector3 WakeUpObjectsAhead(Vector3 weaponPosition, Vector3 direction) {
        Vector3 hitPosition = Vector3.zero;
        RaycastHit[] hits;
        float nearDistance = 0;
        float newDistance = 1000;
        hits = Physics.RaycastAll(weaponPosition, direction, 1000, aimNodesMask.value);
        for (int i = 0; i < hits.Length; i++) {
            if (hits[i].collider != null && hits[i].collider.transform != null && hits[i].collider.transform.GetComponent<AimNode>() != null) {
                AimNode aimNode = hits[i].collider.transform.GetComponent<AimNode>();
                aimNode.WakeUp();
                nearDistance = Vector3.Distance(hits[i].point, weaponPosition);
                if (nearDistance < newDistance) {
                    if (touchedVoxel == null) {
                        if (OnLine(weaponPosition, weaponPosition, aimNode.GetTransform().position)) {
                            newDistance = nearDistance;
                            hitPosition = aimNode.GetTransform().position;
                        }
                    }
                    else {
                        // With a node selected, only nodes on the segment from weaponPosition to
                        // that node count as ahead.
                        if (OnLine(weaponPosition, touchedVoxel.GetTransform().position, aimNode.GetTransform().position)) {
                            newDistance = nearDistance;
                            hitPosition = aimNode.GetTransform().position;
                        }
                    }
                }
            }
        }
        return hitPosition;
    }

    /// <summary>
    /// Returns the transform position of the nearest VoxelBlock on the ray, not the hit point. With
    /// no block hit it returns Vector3.zero.
    /// </summary>
    public Vector3 GetFirstVoxelBlockPosition(Rigidbody rigidbodyIn, Vector3 weaponPosition, Vector3 direction) {
        Vector3 hitPosition = Vector3.zero;
        RaycastHit[] hits;
        float nearDistance = 0;
        float newDistance = 1000;
        hits = Physics.RaycastAll(weaponPosition, direction, 1000, voxelBlockMask.value);
        for (int i = 0; i < hits.Length; i++) {
            if (hits[i].collider != null && hits[i].collider.transform != null && hits[i].collider.transform.GetComponent<VoxelBlock>() != null) {
                VoxelBlock voxelBlock = hits[i].collider.transform.GetComponent<VoxelBlock>();
                nearDistance = Vector3.Distance(hits[i].point, weaponPosition);
                if (nearDistance < newDistance) {
                    newDistance = nearDistance;
                    hitPosition = voxelBlock.GetTransform().position;
                }
            }
        }
        return hitPosition;
    }

    /// <summary>
    /// True when inBetween lies in the box from start to end and the cross product of the two
    /// offsets is zero, which means the points are collinear. Unity's Vector3 equality tolerates
    /// tiny float error. Every coordinate of start must be at most the matching one of end.
    /// Example: (0,0,0), (2,2,0), (1,1,0) passes, but an end at (-2,0,0) never can.
    /// </summary>
    public static bool OnLine(Vector3 start, Vector3 end, Vector3 inBetween) {
        if (inBetween.x <= end.x && inBetween.x >= start.x && inBetween.y <= end.y && inBetween.y >= start.y && inBetween.z <= end.z && inBetween.z >= start.z &&
            Vector3.Cross(end - start, inBetween - start) == Vector3.zero) {
            return true;
        }
        return false;
    }

    // Swipe gesture from screen to angle of rotation
    EBlockSides DetectRubikRotationDirection(float radAngle) {
        // Maps the swipe angle in degrees to a side. 0 to 65 gives X_BACKWARD, 65 to 115 gives
        // Y_FORWARD, 115 to 180 gives Z_BACKWARD, -180 to -115 gives X_FORWARD, -115 to -65 gives
        // Y_BACKWARD, and -65 to 0 gives Z_FORWARD. Exactly 180° falls through to X_FORWARD. A
        // zero-length swipe has angle 0 and gives X_BACKWARD.
        float angle = radAngle * Mathf.Rad2Deg;
        if ((angle >= 0) && (angle < 65)) {
            return EBlockSides.X_BACKWARD;
        }
        else if ((angle >= 65) && (angle < 90)) {
            return EBlockSides.Y_FORWARD;
        }
        else if ((angle >= 90) && (angle < 115)) {
            return EBlockSides.Y_FORWARD;
        }
        else if ((angle >= 115) && (angle < 180)) {
            return EBlockSides.Z_BACKWARD;
        }
        else if ((angle >= -180) && (angle < -115)) {
            return EBlockSides.X_FORWARD;
        }
        else if ((angle >= -115) && (angle < -90)) {
            return EBlockSides.Y_BACKWARD;
        }
        else if ((angle >= -90) && (angle < -65)) {
            return EBlockSides.Y_BACKWARD;
        }
        else if ((angle >= -65) && (angle < 0)) {
            return EBlockSides.Z_FORWARD;
        }
        return EBlockSides.X_FORWARD;
    }

    /// <summary>
    /// Horizontal sides map to up and vertical sides map to forward. Any other value, such as
    /// PLANE_X, gives Vector3.zero. Unlike the next method, no camera rotation is applied.
    /// </summary>
    public static Vector3 GetPerpendicularPlaneVector(EBlockSides detectedSide) {
        Vector3 returnDirection = Vector3.zero;
        switch (detectedSide) {
            case EBlockSides.X_BACKWARD:
                returnDirection = Vector3.up;
                break;
            case EBlockSides.X_FORWARD:
                returnDirection = Vector3.up;
                break;
            case EBlockSides.Z_BACKWARD:
                returnDirection = Vector3.up;
                break;
            case EBlockSides.Z_FORWARD:
                returnDirection = Vector3.up;
                break;
            case EBlockSides.Y_BACKWARD:
                returnDirection = Vector3.forward;
                break;
            case EBlockSides.Y_FORWARD:
                returnDirection = Vector3.forward;
                break;
        }
        return returnDirection;
    }

    /// <summary>
    /// Maps a side to a world axis, with Y_BACKWARD pointing up and Y_FORWARD pointing down, then
    /// turns it about Y by the camera's yaw minus 45°. Example: at yaw 135°, X_FORWARD becomes
    /// (0,0,-1); at yaw 45°, it stays (1,0,0). PLANE_X stays zero.
    /// </summary>
    public static Vector3 GetDirectionVectorFromDetectedSide(EBlockSides detectedSide) {
        Vector3 returnDirection = Vector3.zero;
        switch (detectedSide) {
            case EBlockSides.X_BACKWARD:
                returnDirection = Vector3.left;
                break;
            case EBlockSides.X_FORWARD:
                returnDirection = Vector3.right;
                break;
            case EBlockSides.Z_BACKWARD:
                returnDirection = Vector3.back;
                break;
            case EBlockSides.Z_FORWARD:
                returnDirection = Vector3.forward;
                break;
            case EBlockSides.Y_BACKWARD:
                returnDirection = Vector3.up;
                break;
            case EBlockSides.Y_FORWARD:
                returnDirection = Vector3.down;
                break;
        }
        // The rotation keeps swipe sides matched to the screen as the camera orbits. Vertical
        // vectors are unchanged by it.
        float yRot = Camera.main.transform.eulerAngles.y - 45.0f;
        returnDirection = Quaternion.Euler(0, yRot, 0) * returnDirection;
        return returnDirection;
    }
}
