/*
 * Drives a rotating UI button that cycles an index through the positions of its connected walls. A
 * press is split across three handlers: pointer down sinks the inner button with a short tween,
 * and pointer up advances the index, sends it to every connected wall and rotates the button.
 * Whichever of the sink tween and the release finishes last calls OnClickComplete, which lifts the
 * button and locks clicks until the lift ends. Presses, and the re-send on revert, are skipped
 * while any connected wall reports isMoving. TakeSnapshot and RevertSnapshot keep a stack of
 * indexes bounded by TimeKeeper.MAX_SNAPSHOTS. StartLinesFade must run after Awake, because its
 * coroutine fetches the UI camera, builds one line per wall, lays out the index markers and sets
 * the count that the index wraps on.
 */
using Exploder.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Vectrosity;
using DarkTonic.MasterAudio;


public class ForceFieldActionButtonScript : MonoBehaviour
{
    /// <summary>
    /// Degrees turned about Z per forward click. InitLinesCO sets it from the marker count (2 gives
    /// -180, 3 gives -120, 4 gives -90), and a revert turns by its negation.
    /// </summary>
    private float rotationAngle = -180.0f;
    public List<ForceWallScript> connectedFields;
    public ForceFieldActionButtonScript entangledButton;


    private Camera uiCamera;
    private Image image;
    /// <summary>
    /// Index sent to the walls. It stays in 0..totalActiveIndexes-1 through the wrap in
    /// IncrementActiveIndex.
    /// </summary>
    private int activeIndex;
    /// <summary>
    /// Stack of saved indexes, allocated on the first TakeSnapshot with TimeKeeper.MAX_SNAPSHOTS
    /// slots; snapshotCounter is the number of filled slots.
    /// </summary>
    private int[] initActiveIndex;
    private int snapshotCounter;
    private ButtonActiveIndex[] activeIndexes;
    /// <summary>
    /// Stays 0 until InitLinesCO sets it to 2, 3 or 4. With 0, IncrementActiveIndex takes the index
    /// from 0 to 1, sees 1 &gt;= 0 and wraps back to 0.
    /// </summary>
    private int totalActiveIndexes;
    private bool wasLastActionRevert = false;
    /// <summary>
    /// Cleared when the lift tween starts and set again when it ends, so a new press cannot begin
    /// mid-animation.
    /// </summary>
    private bool canClick = true;

    private Button button;
    private Vector3 originalScale;
    private InnerButton innerButton;
    private ButtonNewScript buttonParent;
    private RectTransform rectTransform;

    public ButtonPosition[] buttonPositions;

    /// <summary>
    /// Set when the sink tween of a press has finished.
    /// </summary>
    private bool isButtonDownPressed;
    /// <summary>
    /// Set when the release or exit arrives before the sink tween finishes, so
    /// OnPointerDownComplete completes the click instead.
    /// </summary>
    private bool clickUpOnceReady;
    /// <summary>
    /// Marks a press that left the button; OnPointerUp returns early while it is set.
    /// </summary>
    private bool pointerExited;
    /// <summary>
    /// True from an accepted pointer down until OnClickComplete. Pointer up and exit do nothing
    /// without it.
    /// </summary>
    private bool pointerDown;

    /// <summary>
    /// Starts a press, unless clicks are locked or a connected wall is moving. It plays the click
    /// sounds and tweens the inner button +2 on local Y over 0.07s, then hands off to
    /// OnPointerDownComplete.
    /// </summary>
    public void OnPointerDown()
    {
        if (!canClick)
        {
            return;
        }

        bool moving = false;

        if (wasLastActionRevert)
        {
            wasLastActionRevert = false;
        }

        if (connectedFields != null && connectedFields.Count > 0)
        {
            for (int i = 0; i < connectedFields.Count; i++)
            {
                if (connectedFields[i].isMoving)
                {
                    moving = true;
                }
            }
        }

        if (!moving)
        {
            pointerDown = true;
            DarkTonic.MasterAudio.MasterAudio.PlaySound("click", .7f, 1f);
            DarkTonic.MasterAudio.MasterAudio.PlaySound("node_aimed", .4f, .4f);
            innerButton.transform.DOLocalMoveY(innerButton.transform.localPosition.y + 2, .07f).OnComplete(OnPointerDownComplete);
        }

    }

    /// <summary>
    /// Acts only during a press. If the sink tween is done, the click is completed now; otherwise
    /// completion waits for OnPointerDownComplete. Afterwards pointerExited is set in both
    /// branches.
    /// </summary>
    public void OnPointerExit()
    {
        if (pointerDown)
        {
            if (isButtonDownPressed)
            {
                isButtonDownPressed = false;
                OnClickComplete();

            }
            else
            {
                clickUpOnceReady = true;
            }
            pointerExited = true;
        }

    }

    /// <summary>
    /// Runs when the sink tween ends. If a release or exit was already recorded, it completes the
    /// click here, so the lift never starts before the sink finishes.
    /// </summary>
    private void OnPointerDownComplete()
    {
        isButtonDownPressed = true;
        if (clickUpOnceReady)
        {
            clickUpOnceReady = false;
            OnClickComplete();
        }
    }

    /// <summary>
    /// Performs the click, and is ignored without a press or after the pointer left. If no wall is
    /// moving, it advances the index, sends it to each wall, notifies the entangled button and
    /// turns by rotationAngle over 0.12s. For example, with three markers at index 2, the index
    /// wraps to 0 and the button turns -120 degrees.
    /// </summary>
    public void OnPointerUp()
    {
        if (!pointerDown)
        {
            return;
        }

        if (pointerExited)
        {
            pointerExited = false;
            return;
        }

        bool moving = false;

        if (wasLastActionRevert)
        {
            wasLastActionRevert = false;
        }

        if (connectedFields != null && connectedFields.Count > 0)
        {
            for (int i = 0; i < connectedFields.Count; i++)
            {
                if (connectedFields[i].isMoving)
                {
                    moving = true;
                }
            }
        }

        if (!moving)
        {
            DarkTonic.MasterAudio.MasterAudio.PlaySound("brick_move");

            // Must run before the loop so the walls receive the new index.
            IncrementActiveIndex();

            if (connectedFields != null && connectedFields.Count > 0)
            {
                for (int i = 0; i < connectedFields.Count; i++)
                {
                    connectedFields[i].OnButtonClicked(activeIndex);
                }
            }

            if (entangledButton != null)
            {
                entangledButton.OnEntangledButtonClick();
            }

            Quaternion newRot = transform.localRotation;
            newRot *= Quaternion.Euler(0, 0, rotationAngle);
            transform.DOLocalRotateQuaternion(newRot, 0.12f);



            // Same hand-off as in OnPointerExit: lift now if the sink tween is done, else let
            // OnPointerDownComplete do it.
            if (isButtonDownPressed)
            {
                isButtonDownPressed = false;
                OnClickComplete();

            }
            else
            {
                clickUpOnceReady = true;
            }

        }
    }

    /// <summary>
    /// Pushes the current index. When the stack is full, the counter is held at MAX_SNAPSHOTS-1, so
    /// the newest snapshot overwrites the top slot instead of running past the array.
    /// </summary>
    public void TakeSnapshot()
    {
        if (initActiveIndex == null)
        {
            initActiveIndex = new int[TimeKeeper.MAX_SNAPSHOTS];
        }

        if (snapshotCounter >= TimeKeeper.MAX_SNAPSHOTS)
        {
            snapshotCounter = TimeKeeper.MAX_SNAPSHOTS - 1;
        }

        initActiveIndex[snapshotCounter] = activeIndex;
        snapshotCounter++;
    }

    /// <summary>
    /// Pops the top snapshot and restores the index from it, even while walls are moving. Only when
    /// the index changed and no wall is moving does it re-send the index and turn the button back
    /// by -rotationAngle. It expects a prior TakeSnapshot, since it reads slot snapshotCounter-1.
    /// </summary>
    public void RevertSnapshot()
    {
        bool hasBeenSwitched = false;

        if (initActiveIndex[snapshotCounter - 1] != activeIndex)
        {
            hasBeenSwitched = true;
        }
        activeIndex = initActiveIndex[snapshotCounter - 1];

        if (hasBeenSwitched)
        {

            bool moving = false;

            // Cleared again by the next OnPointerDown or OnPointerUp.
            wasLastActionRevert = true;

            if (connectedFields != null && connectedFields.Count > 0)
            {
                for (int i = 0; i < connectedFields.Count; i++)
                {
                    if (connectedFields[i].isMoving)
                    {
                        moving = true;
                    }
                }
            }

            if (!moving)
            {
                if (connectedFields != null && connectedFields.Count > 0)
                {
                    for (int i = 0; i < connectedFields.Count; i++)
                    {

                        connectedFields[i].OnButtonClicked(activeIndex);
                    }
                }

                if (entangledButton != null)
                {
                    entangledButton.OnEntangledButtonClick();
                }

                Quaternion newRot = transform.localRotation;
                newRot *= Quaternion.Euler(0, 0, -rotationAngle);
                transform.DOLocalRotateQuaternion(newRot, 0.1f);

            }

        }


        snapshotCounter--;

        if (snapshotCounter < 0)
        {
            snapshotCounter = 0;
        }


    }

    /// <summary>
    /// Ends a click. It tweens the inner button back down 2 units over 0.04s, locks clicks until
    /// that tween ends, and resets every press flag so the next pointer down starts fresh.
    /// </summary>
    private void OnClickComplete()
    {
        innerButton.transform.DOLocalMoveY(innerButton.transform.localPosition.y - 2, .04f).OnComplete(OnAnimateButtonUpComplete);
        canClick = false;
        clickUpOnceReady = false;
        isButtonDownPressed = false;
        pointerDown = false;
        pointerExited = false;
    }

    private void OnAnimateButtonUpComplete()
    {
        canClick = true;

    }

    public void OnClick()
    {
    }

    public void OnEntangledButtonClick()
    {

        if (connectedFields != null && connectedFields.Count > 0)
        {
            for (int i = 0; i < connectedFields.Count; i++)
            {
            }
        }

    }

    /// <summary>
    /// Converts degrees to radians and offsets the result from origin. For example, radius 20 at 90
    /// degrees gives (0, 20), and at 210 degrees gives about (-17.3, -10).
    /// </summary>
    public static Vector2 PointOnCircle(float radius, float angleInDegrees, Vector2 origin)
    {

        float x = radius * Mathf.Cos(angleInDegrees * Mathf.PI / 180) + origin.x;
        float y = radius * Mathf.Sin(angleInDegrees * Mathf.PI / 180) + origin.y;

        return new Vector2(x, y);
    }

    /// <summary>
    /// Wraps to 0 at totalActiveIndexes; with 4 markers, 3 goes to 0.
    /// </summary>
    void IncrementActiveIndex()
    {
        activeIndex++;
        if (activeIndex >= totalActiveIndexes)
        {
            activeIndex = 0;
        }
    }

    /// <summary>
    /// Wraps below 0 to the last index; with 3 markers, 0 goes to 2.
    /// </summary>
    void DecrementActiveIndex()
    {
        activeIndex--;

        if (activeIndex < 0)
        {

            activeIndex = totalActiveIndexes - 1;
        }
    }

    /// <summary>
    /// Builds a 3D line from the button to the given point. The button's position is taken through
    /// the UI camera as a viewport point, given depth 10 and mapped back through the main camera,
    /// so the start lies 10 units in front of the main camera under the button. It needs uiCamera,
    /// which InitLinesCO sets before calling this.
    /// </summary>
    MyVectorLine CreateConnectionLine(Vector3 to)
    {
        MyVectorLine lineObj = new GameObject().AddComponent<MyVectorLine>();
        lineObj.Init();
        lineObj.vectorLine = VectorLine.SetRay3D(Color.white, Vector3.zero, Vector3.zero);
        Vector3 viewPoint = uiCamera.WorldToViewportPoint(transform.position);
        viewPoint = new Vector3(viewPoint.x, viewPoint.y, 10);
        Vector3 from = Camera.main.ViewportToWorldPoint(viewPoint);
        lineObj.vectorLine.points3[0] = from;
        lineObj.vectorLine.points3[1] = to;
        Color tempColor = lineObj.vectorLine.color;
        // The line starts fully transparent; the wall's FadeLineIn later tweens alpha to 1.
        tempColor.a = 0;
        lineObj.vectorLine.color = tempColor;
        lineObj.vectorLine.textureScale = 1;
        lineObj.vectorLine.layer = LayerMask.NameToLayer("Default");
        lineObj.vectorLine.rectTransform.GetComponent<Renderer>().sortingLayerName = "Lines";
        lineObj.vectorLine.rectTransform.GetComponent<Renderer>().sortingOrder = -10;
        lineObj.vectorLine.SetWidth(2f);
        lineObj.vectorLine.Draw3DAuto();
        return lineObj;
    }

    /// <summary>
    /// Drops one wall, and deactivates the button's GameObject once none remain.
    /// </summary>
    public void RemoveForceField(ForceWallScript wallToRemove)
    {
        if (connectedFields != null)
        {
            connectedFields.Remove(wallToRemove);
        }


        if (connectedFields.Count == 0)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Places the button for the current camera orientation by indexing buttonPositions as
    /// Y_FORWARD, X_FORWARD, Z_FORWARD, Y_BACKWARD, then scales back to the size saved in Awake.
    /// Any other orientation leaves the position unchanged.
    /// </summary>
    public void FadeButtonIn(float time)
    {
        if (buttonPositions != null && buttonPositions.Length > 0)
        {

            switch (CameraTopDownRotator.Get().GetCameraRotation())
            {
                case EBlockSides.Y_FORWARD:
                    rectTransform.anchoredPosition3D = buttonPositions[0].positionSet;
                    break;
                case EBlockSides.X_FORWARD:
                    rectTransform.anchoredPosition3D = buttonPositions[1].positionSet;
                    break;

                case EBlockSides.Z_FORWARD:
                    rectTransform.anchoredPosition3D = buttonPositions[2].positionSet;
                    break;

                case EBlockSides.Y_BACKWARD:
                    rectTransform.anchoredPosition3D = buttonPositions[3].positionSet;
                    break;
            }

        }
        transform.DOScale(originalScale, time);
    }

    /// <summary>
    /// Re-enables clicking and asks each wall to fade its line in after the delay.
    /// </summary>
    public void FadeLinesIn(float time, float delay)
    {
        button.interactable = true;
        for (int i = 0; i < connectedFields.Count; i++)
        {
            connectedFields[i].FadeLineIn(time, delay);
        }
    }

    /// <summary>
    /// Hides the button only when every wall's connected object is destroyed; one live wall keeps
    /// it shown. With no walls the flag stays true and the button fades out.
    /// </summary>
    public void TryToFadeOut()
    {
        bool toFadeOut = true;
        for (int i = 0; i < connectedFields.Count; i++)
        {
            if (!connectedFields[i].isConnectedObjectDestroyed)
            {
                toFadeOut = false;
            }
        }

        if (toFadeOut)
        {
            FadeOut();
        }
    }

    /// <summary>
    /// Returns false only when the destroyed count equals the wall count. For example, 2 of 2
    /// destroyed gives false and 1 of 2 gives true; an empty list also gives false, since 0 equals
    /// 0.
    /// </summary>
    public bool CanFade()
    {
        bool toFade = true;
        int destroyedCount = 0;
        for (int i = 0; i < connectedFields.Count; i++)
        {
            if (connectedFields[i].isConnectedObjectDestroyed)
            {
                destroyedCount++;
            }
        }

        if (destroyedCount.Equals(connectedFields.Count))
        {
            toFade = false;
        }

        return toFade;
    }
    /// <summary>
    /// Shows the button again over 0.1s if at least one wall's object is not destroyed; an empty
    /// list leaves it hidden.
    /// </summary>
    public void TryToFadeIn()
    {
        bool toFadeIn = false;
        for (int i = 0; i < connectedFields.Count; i++)
        {
            if (!connectedFields[i].isConnectedObjectDestroyed)
            {
                toFadeIn = true;
            }
        }

        if (toFadeIn)
        {
            FadeButtonIn(.1f);
        }
    }

    /// <summary>
    /// Shrinks the button to zero, disables clicks and fades each wall's line over the same 0.1s.
    /// </summary>
    public void FadeOut()
    {
        float fadeMoveTime = 0.1f;
        transform.DOScale(Vector3.zero, fadeMoveTime);
        button.interactable = false;
        for (int i = 0; i < connectedFields.Count; i++)
        {
            connectedFields[i].FadeLineOut(fadeMoveTime);
        }
    }

    /// <summary>
    /// Recomputes the button's world anchor as CreateConnectionLine does, but at depth 30 instead
    /// of 10, and moves every wall's line start there. Does nothing until InitLinesCO has set
    /// uiCamera.
    /// </summary>
    public void UpdatePosition()
    {

        if (uiCamera != null)
        {
            Vector3 viewPoint = uiCamera.WorldToViewportPoint(transform.position);
            viewPoint = new Vector3(viewPoint.x, viewPoint.y, 30);
            Vector3 from = Camera.main.ViewportToWorldPoint(viewPoint);
            for (int i = 0; i < connectedFields.Count; i++)
            {
                connectedFields[i].OnMoveUpdate(from);
            }
        }
    }

    /// <summary>
    /// Caches components and reads layout anchors from the parent's ButtonPosition children in
    /// hierarchy order. It also fades the image material out instantly, and saves the scale before
    /// shrinking to zero so the button stays hidden until FadeButtonIn restores it.
    /// </summary>
    private void Awake()
    {
        buttonParent = GetComponentInParent<ButtonNewScript>();
        if (buttonParent != null)
        {
            buttonPositions = buttonParent.GetComponentsInChildren<ButtonPosition>();
        }
        rectTransform = GetComponent<RectTransform>();
        activeIndexes = GetComponentsInChildren<ButtonActiveIndex>();
        innerButton = GetComponentInChildren<InnerButton>();
        image = GetComponent<Image>();
        image.material.DOFade(0, 0);
        button = GetComponent<Button>();
        originalScale = transform.localScale;
        transform.localScale = Vector3.zero;

    }

    private void Start()
    {
        // Clicking stays off until FadeLinesIn enables it.
        button.interactable = false;
    }

    public void StartLinesFade()
    {

        float fadeInTime = .2f;
        StartCoroutine(InitLinesCO(fadeInTime));
    }

    /// <summary>
    /// Builds the lines after a yield. It then lays out the markers on radius 20 from the first
    /// wall's action point count: 2 at 90 and 270 degrees, 3 at 90, 210 and 330, or 4 at 90, 180,
    /// 270 and 0, deactivating unused markers. Other counts leave totalActiveIndexes and
    /// rotationAngle unchanged. Every branch indexes up to activeIndexes[3], so four
    /// ButtonActiveIndex children are expected.
    /// </summary>
    IEnumerator InitLinesCO(float time)
    {
        yield return new WaitForSeconds(0);
        uiCamera = CameraUtil.GetUICamera();
        if (connectedFields != null && connectedFields.Count > 0)
        {
            for (int i = 0; i < connectedFields.Count; i++)
            {
                connectedFields[i].InitButton(this, CreateConnectionLine(connectedFields[i].transform.position));
            }
        }

        if (connectedFields != null && connectedFields.Count > 0)
        {
            for (int i = 0; i < connectedFields.Count; i++)
            {
            }
        }

        float radius = 20f;
        if (connectedFields != null && connectedFields.Count > 0)
        {
            if (connectedFields[0].buttonActionPoints.Length == 2)
            {
                activeIndexes[2].gameObject.SetActive(false);
                activeIndexes[3].gameObject.SetActive(false);
                activeIndexes[0].GetComponent<RectTransform>().anchoredPosition3D = PointOnCircle(radius, 90, Vector3.zero);
                activeIndexes[1].GetComponent<RectTransform>().anchoredPosition3D = PointOnCircle(radius, 270, Vector3.zero);
                totalActiveIndexes = 2;
                rotationAngle = -180;
            }
            else if (connectedFields[0].buttonActionPoints.Length == 3)
            {
                activeIndexes[3].gameObject.SetActive(false);
                activeIndexes[0].GetComponent<RectTransform>().anchoredPosition3D = PointOnCircle(radius, 90, Vector3.zero);
                activeIndexes[1].GetComponent<RectTransform>().anchoredPosition3D = PointOnCircle(radius, 210, Vector3.zero);
                activeIndexes[2].GetComponent<RectTransform>().anchoredPosition3D = PointOnCircle(radius, 330, Vector3.zero);
                totalActiveIndexes = 3;
                rotationAngle = -120;
            }
            else if (connectedFields[0].buttonActionPoints.Length == 4)
            {
                activeIndexes[0].GetComponent<RectTransform>().anchoredPosition3D = PointOnCircle(radius, 90, Vector3.zero);
                activeIndexes[1].GetComponent<RectTransform>().anchoredPosition3D = PointOnCircle(radius, 180, Vector3.zero);
                activeIndexes[2].GetComponent<RectTransform>().anchoredPosition3D = PointOnCircle(radius, 270, Vector3.zero);
                activeIndexes[3].GetComponent<RectTransform>().anchoredPosition3D = PointOnCircle(radius, 0, Vector3.zero);
                totalActiveIndexes = 4;
                rotationAngle = -90;
            }
        }

        // The button scale-in and the line fades start together, with the lines delayed by 0.2s.
        FadeButtonIn(time);
        FadeLinesIn(time, 0.2f);
    }

    void Update()
    {
    }
}
