/*
 * A clickable button that toggles on each mouse release and passes its state to connected objects.
 * A release calls TurnButtonOn or TurnButtonOff. These set the pressed flag, move the child
 * cylinder and send a ButtonAction, holding the flag and orderInSequence, to the
 * IButtonActionReceiver on each connected object. While ToggleButtonLock holds the lock, releases
 * are ignored.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class ButtonTouchObj : MonoBehaviour
{
    public List<GameObject> connectedGameObjects;
    private bool isPressed;
    private bool isStay;
    private MovableObject movableObjectOnButton;
    private bool isColliding;
    private bool isButtonLocked;
    private ButtonCylinder cylinder;
    /// <summary>
    /// Sent unchanged in every ButtonAction; it stays -1 unless set in the inspector.
    /// </summary>
    public int orderInSequence = -1;
    // Use this for initialization
    void Awake()
    {
        this.cylinder = GetComponentInChildren<ButtonCylinder>();
        for (int i = 0; i < connectedGameObjects.Count; i++)
        {
            ButtonsActionSequencer buttonsActionSequencer = connectedGameObjects[i].GetComponent<ButtonsActionSequencer>();
            if (buttonsActionSequencer != null)
            {
            }
        }
    }

    /// <summary>
    /// Unity sends OnMouseUp only to objects with a collider; each release flips the pressed state
    /// unless the button is locked.
    /// </summary>
    private void OnMouseUp()
    {
        Debug.Log("OnMouseUpButton");
        if (isButtonLocked)
        {
            return;
        }
        if (!isPressed)
        {
            TurnButtonOn();
        }
        else
        {
            TurnButtonOff();
        }
    }

    public void SetIsPressed(bool state)
    {
        // Sets only the flag: nothing is animated and no receiver is notified.
        this.isPressed = state;
    }

    public bool IsPressed()
    {
        return this.isPressed;
    }

    void AnimatePressed(bool isPressed)
    {
        float moveValue = -0.4f;
        if (!isPressed)
        {
            moveValue = 0.4f;
        }
        // Moves the cylinder 0.4 down on press and 0.4 up on release, relative to where the running
        // move ends.
        cylinder.transform.DOKill(true);
        cylinder.transform.DOLocalMoveY(cylinder.transform.localPosition.y + moveValue, 0.2f);
    }

    void TurnButtonOn()
    {
        SetIsPressed(true);
        // The flag is set first; the animation and the receivers then read it back through
        // IsPressed.
        AnimatePressed(IsPressed());
        Action(IsPressed());
    }

    void TurnButtonOff()
    {
        SetIsPressed(false);
        AnimatePressed(IsPressed());
        Action(IsPressed());
    }

    void Action(bool activateConnectedItem)
    {
        for (int i = 0; i < connectedGameObjects.Count; i++)
        {
            // Null entries in the list are skipped.
            if (connectedGameObjects[i] != null)
            {
                ButtonAction buttonAction;
                // A struct local: both fields must be assigned before it is passed, because it is
                // not created with new.
                buttonAction.isPressed = activateConnectedItem;
                buttonAction.orderInSequence = orderInSequence;
                connectedGameObjects[i].GetComponent<IButtonActionReceiver>().OnButtonPressed(buttonAction);
            }
        }
    }

    void Start ()
    {
	}

    public MovableObject GetMovableObjectOnButton()
    {
        return movableObjectOnButton;
    }

    public void ToggleButtonLock(bool lockState)
    {
        this.isButtonLocked = lockState;
    }
}
