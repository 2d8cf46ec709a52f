using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// An object that stands on a DestinationSideScript and moves between such sides: a click selects it
/// in the ObjectsMoverManager, a click on a free side facing the same way moves it there, and a click
/// on another object while one is selected swaps the two. It needs a collider (for clicks and for the
/// sides' and buttons' triggers) and a kinematic Rigidbody for the trigger messages.
/// </summary>
public abstract class MovableObject : MonoBehaviour, IMovable
{
    public float moveTime = 0.4f;

    protected bool isSelected = false;
    private bool isMoving = false;
    private bool isTouchable = true;

    private DestinationSideScript activeDestinationSide;
    // The side the object stood on when it was selected; a swap sends the other object there.
    private DestinationSideScript originDestinationSide;
    private ButtonObj buttonUnderObject;

    private List<Collider> colliders;
    private Renderer[] renderers;
    private Color[] rendererColors;

    void Awake()
    {
        // The object's own colliders; colliders of landing sides it carries stay on.
        colliders = new List<Collider>();
        Collider[] allColliders = GetComponentsInChildren<Collider>();
        for (int i = 0; i < allColliders.Length; i++)
        {
            if (allColliders[i].GetComponent<DestinationSideScript>() == null)
            {
                colliders.Add(allColliders[i]);
            }
        }

        renderers = GetComponentsInChildren<Renderer>();
        rendererColors = new Color[renderers.Length];
        for (int i = 0; i < renderers.Length; i++)
        {
            if (renderers[i].material != null)
            {
                rendererColors[i] = renderers[i].material.color;
            }
        }
    }

    /// <summary>
    /// With nothing selected a click selects this object; a second click drops the selection; a click
    /// while another object is selected swaps the two when both stand on sides facing the same way.
    /// </summary>
    protected virtual void OnMouseUp()
    {
        if (!isTouchable || isMoving)
        {
            return;
        }

        ObjectsMoverManager manager = ObjectsMoverManager.Get();
        MovableObject activeObject = manager.GetActiveObject1();

        if (activeObject == null)
        {
            manager.SetActiveObject(this);
            Select();
        }
        else if (activeObject == this)
        {
            manager.ResetActiveObject(this);
            DeSelect();
        }
        else if (!activeObject.IsMoving() && manager.GetActiveObject2() == null
            && activeObject.GetActiveDestinationSide() != null && GetActiveDestinationSide() != null
            && UpKeeper.IsFacingSameDirection(activeObject.GetActiveDestinationSide().transform, GetActiveDestinationSide().transform))
        {
            manager.SetActiveObject(this);
            Select();
            manager.SwapActiveObjects();
        }
    }

    public void CallOnMouseUp()
    {
        OnMouseUp();
    }

    public void Select()
    {
        isSelected = true;
        originDestinationSide = GetActiveDestinationSide();
        TintRenderers(true);
    }

    public void DeSelect()
    {
        isSelected = false;
        TintRenderers(false);
    }

    private void TintRenderers(bool selected)
    {
        Color selectedColor = ColorHelper.hexToColor(ColorConfig.Voxel.SELECTED);
        for (int i = 0; i < renderers.Length; i++)
        {
            if (renderers[i] != null && renderers[i].material != null)
            {
                DOTween.Kill(renderers[i].material);
                renderers[i].material.DOColor(selected ? selectedColor : rendererColors[i], 0.1f);
            }
        }
    }

    public void MoveActiveObjectToPosition(Vector3 position)
    {
        ObjectsMover.MoveToPosition(this, transform, position, moveTime);
    }

    /// <summary>
    /// On arrival the object holds its new side, which trigger messages skip while it moves.
    /// </summary>
    public void OnMoveToPositionComplete()
    {
        if (activeDestinationSide != null)
        {
            activeDestinationSide.SetIsOccupied(true);
            activeDestinationSide.SetOccupyingMovableObject(this);
        }
    }

    /// <summary>
    /// Ends the move: the object leaves the selection, and a diamond shaft also leaves its controller.
    /// </summary>
    public void OnMoveComplete()
    {
        ObjectsMoverManager.Get().ResetActiveObject(this);
        DeSelect();

        DiamondLaserShaftsController diamondController = DiamondLaserShaftsController.Get();
        if (diamondController != null && diamondController.IsActiveLaserShaft(this as DiamondLaserShaft))
        {
            diamondController.ResetActiveLaserShaft();
        }
    }

    public ObjectsMover.AfterMoveDelegate GetCallbackAction()
    {
        return OnMoveComplete;
    }

    /// <summary>
    /// Untouchable objects ignore clicks and their colliders are off, so they pass through triggers
    /// while moving and enter the ones at their destination afresh once they stand still.
    /// </summary>
    public void SetTouchable(bool isTouchableIn)
    {
        isTouchable = isTouchableIn;
        for (int i = 0; i < colliders.Count; i++)
        {
            if (colliders[i] != null)
            {
                colliders[i].enabled = isTouchableIn;
            }
        }
    }

    public void SetIsMoving(bool isMovingIn)
    {
        isMoving = isMovingIn;
    }

    public bool IsMoving()
    {
        return isMoving;
    }

    public void SetActiveDestinationSide(DestinationSideScript destinationSide)
    {
        activeDestinationSide = destinationSide;
    }

    /// <summary>
    /// Until a side's trigger has reported the object, the side right under it (within 0.75) is taken
    /// and marked as held by it.
    /// </summary>
    public DestinationSideScript GetActiveDestinationSide()
    {
        if (activeDestinationSide == null)
        {
            DestinationSideScript[] sides = FindObjectsOfType<DestinationSideScript>();
            float closestDistance = 0.75f;
            for (int i = 0; i < sides.Length; i++)
            {
                float distance = Vector3.Distance(sides[i].transform.position, transform.position);
                if (distance < closestDistance)
                {
                    activeDestinationSide = sides[i];
                    closestDistance = distance;
                }
            }

            if (activeDestinationSide != null)
            {
                activeDestinationSide.SetIsOccupied(true);
                activeDestinationSide.SetOccupyingMovableObject(this);
            }
        }
        return activeDestinationSide;
    }

    public DestinationSideScript GetOriginDestinationSide()
    {
        return originDestinationSide;
    }

    public ButtonObj GetButtonUnderObject()
    {
        return buttonUnderObject;
    }

    public void SetButtonUnderObject(ButtonObj buttonObj)
    {
        buttonUnderObject = buttonObj;
    }
}
