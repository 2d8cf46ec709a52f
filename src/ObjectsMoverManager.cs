/*
 * Keeps up to two selected movable objects and moves them onto destination sides. A mouse press
 * picks the nearest destination side under the cursor, and the release moves the first selected
 * object there if it is a block. Each move offsets a point from the side along the side's absolute
 * up direction, reparents the object when the side belongs to another group, frees the old side
 * and hands the position to the object. A swap sets a flag, locks the buttons under both objects
 * and moves each into the other's place. ResetActiveObject empties the slots and ends the swap
 * once both are clear.
 */
using System;
using UnityEngine;
using Vectrosity;
using DG.Tweening;
using ProBuilder2.Common;
using System.Xml.Serialization;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;


public class ObjectsMoverManager : MonoBehaviour
{
    /// <summary>
    /// Filled on the first call to Get and reused after that.
    /// </summary>
    private static ObjectsMoverManager instance;
    /// <summary>
    /// Selection slots; SetActiveObject fills slot 1 before slot 2.
    /// </summary>
    private MovableObject activeObject1;
    private MovableObject activeObject2;
    /// <summary>
    /// Set by SwapActiveObjects and cleared by ResetActiveObject only when both slots are empty.
    /// </summary>
    private bool isSwap = false;
    private bool buttonDown = false;
    private Vector3 touchDownPosition = Vector3.zero;
    private Vector3 touchDownPositionWorld = Vector3.zero;
    private Vector3 touchUpPosition = Vector3.zero;
    /// <summary>
    /// Set on mouse press, used on release, then cleared, so each press needs a fresh pick.
    /// </summary>
    private DestinationSideScript touchedDestinationSide;

    public LayerMask raycastLayerMask;

    /// <summary>
    /// FindObjectOfType runs only while the cache is null, including after the cached object has
    /// been destroyed.
    /// </summary>
    public static ObjectsMoverManager Get()
    {
        if (instance == null)
        {
            instance = (ObjectsMoverManager) FindObjectOfType(typeof(ObjectsMoverManager));
        }

        return instance;
    }

    /// <summary>
    /// Returns false when both slots are taken; passing the same object twice fills both slots with
    /// it.
    /// </summary>
    public bool SetActiveObject(MovableObject activeObjectIn)
    {
        if (activeObject1 == null)
        {
            activeObject1 = activeObjectIn;
            return true;
        }

        if (activeObject2 == null)
        {
            activeObject2 = activeObjectIn;
            return true;
        }

        return false;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            buttonDown = true;

            // Raycasting happens only while slot 1 holds an object, but the press still sets
            // buttonDown.
            if (GetActiveObject1() != null)
            {
                touchDownPosition = Camera.main.ScreenToViewportPoint(Input.mousePosition);
                touchDownPositionWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                
                Ray castRay = Camera.main.ViewportPointToRay(touchDownPosition);
                RaycastHit[] hits = Physics.RaycastAll(castRay, Mathf.Infinity, raycastLayerMask);
                // This starting cutoff ignores any collider whose transform is 1000 units or more
                // from the camera.
                float nearestDistance = 1000f;

                for (int i = 0; i < hits.Length; i++)
                {
                    if (hits[i].collider != null)
                    {
                        // Distance is measured from the collider's transform origin, not from the
                        // hit point, to the camera.
                        float hitDistance = Vector3.Distance(hits[i].collider.transform.position, Camera.main.transform.position);

                        if (hitDistance < nearestDistance)
                        {
                            if (hits[i].collider.transform != null)
                            {
                                DestinationSideScript destinationSide = hits[i].collider.transform.GetComponent<DestinationSideScript>();

                                // Only colliders with a DestinationSideScript lower the cutoff, so
                                // a closer collider of any other kind does not hide a side behind
                                // it.
                                if (destinationSide != null)
                                {
                                    nearestDistance = hitDistance;
                                    touchedDestinationSide = destinationSide;
                                }
                            }
                        }
                    }
                    else
                    {
                        print("I'm looking at nothing!");
                    }
                }
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            buttonDown = false;

            // Only an object with a MovableBlock component is moved on release; other selections
            // leave the picked side unused.
            if (touchedDestinationSide != null && GetActiveObject1() != null && GetActiveObject1().GetComponent<MovableBlock>() != null)
            {
                HandleDestinationSideClickedByMovableBlock(touchedDestinationSide, GetActiveObject1());
            }

            touchedDestinationSide = null;
        }
    }

    public MovableObject GetActiveObject1()
    {
        return activeObject1;
    }

    public MovableObject GetActiveObject2()
    {
        return activeObject2;
    }

    /// <summary>
    /// Both slots must be filled before calling.
    /// </summary>
    public void SwapActiveObjects()
    {
        SetIsSwap(true);

        Debug.Log("-------------- activeObject1: " + activeObject1.transform.name + " activeObject2: " + activeObject2.transform.name);

        if (activeObject1.GetButtonUnderObject() != null)
        {
            activeObject1.GetButtonUnderObject().ToggleButtonLock(true);
        }

        if (activeObject2.GetButtonUnderObject() != null)
        {
            activeObject2.GetButtonUnderObject().ToggleButtonLock(true);
        }

        HandleDestinationSideClicked(activeObject2.GetActiveDestinationSide(), activeObject1);
        // Object 2 goes to object 1's origin side rather than its active side, because the call
        // above has already passed object 2's side to object 1's SetActiveDestinationSide.
        HandleDestinationSideClicked(activeObject1.GetOriginDestinationSide(), activeObject2);
    }

    /// <summary>
    /// Only slot 1 is compared; an object held in slot 2 gives false.
    /// </summary>
    public bool IsActiveObject(Transform activeObjectIn)
    {
        if (activeObject1 == null)
        {
            return false;
        }

        return activeObject1.transform.Equals(activeObjectIn);
    }

    /// <summary>
    /// Places the object half a unit out from the side's position; for example, a side at (2, 1, 0)
    /// facing Y_FORWARD gives (2, 1.5, 0).
    /// </summary>
    public void HandleDestinationSideClicked(DestinationSideScript destinationSide, MovableObject objectToMove)
    {
        if (!ObjectsHelper.IsMovableObjectDestinationInTheSameGroup(objectToMove.transform, destinationSide.transform))
        {
            MoveToNewGroup(destinationSide.transform.parent.gameObject, objectToMove);
        }

        print("CALCULATING NEW DISTANCE x,y,z: " + destinationSide.transform.position.x + " " + destinationSide.transform.position.y + " " + destinationSide.transform.position.z);

        float dist = 0.5f;
        float xDist = 0.0f;
        float yDist = 0.0f;
        float zDist = 0.0f;

        // A direction matching no case leaves all offsets at zero, so the object lands exactly on
        // the side's position.
        switch (UpKeeper.GetAbsoluteObjectUpDirection(destinationSide.transform))
        {
            case EBlockSides.X_BACKWARD:
                xDist = dist;
                break;
            case EBlockSides.X_FORWARD:
                xDist = -dist;
                break;
            case EBlockSides.Y_BACKWARD:
                yDist = -dist;
                break;
            case EBlockSides.Y_FORWARD:
                yDist = dist;
                break;
            case EBlockSides.Z_BACKWARD:
                zDist = dist;
                break;
            case EBlockSides.Z_FORWARD:
                zDist = -dist;
                break;
        }

        Vector3 newPosition = new Vector3(destinationSide.transform.position.x + xDist, destinationSide.transform.position.y + yDist, destinationSide.transform.position.z + zDist);

        // The old side is freed before the new one is assigned; the new side's occupancy is not
        // set here.
        objectToMove.GetActiveDestinationSide().SetIsOccupied(false);
        objectToMove.GetActiveDestinationSide().SetOccupyingMovableObject(null);
        objectToMove.SetActiveDestinationSide(destinationSide);
        objectToMove.MoveActiveObjectToPosition(newPosition);
    }

    /// <summary>
    /// Works like HandleDestinationSideClicked but with a full unit offset from a base point of
    /// world position minus local position. For example, a side at local (0, 0.5, 0) and world (3,
    /// 1.5, 0) facing Y_FORWARD gives (3, 2, 0) when its parent is unrotated and unscaled.
    /// </summary>
    public void HandleDestinationSideClickedByMovableBlock(DestinationSideScript destinationSide, MovableObject objectToMove)
    {
        if (!ObjectsHelper.IsMovableObjectDestinationInTheSameGroup(objectToMove.transform, destinationSide.transform))
        {
            MoveToNewGroup(destinationSide.transform.parent.gameObject, objectToMove);
        }

        print("CALCULATING NEW DISTANCE x,y,z: " + destinationSide.transform.position.x + " " + destinationSide.transform.position.y + " " + destinationSide.transform.position.z);

        float dist = 1f;
        float xDist = 0.0f;
        float yDist = 0.0f;
        float zDist = 0.0f;

        switch (UpKeeper.GetAbsoluteObjectUpDirection(destinationSide.transform))
        {
            case EBlockSides.X_BACKWARD:
                xDist = dist;
                break;
            case EBlockSides.X_FORWARD:
                xDist = -dist;
                break;
            case EBlockSides.Y_BACKWARD:
                yDist = -dist;
                break;
            case EBlockSides.Y_FORWARD:
                yDist = dist;
                break;
            case EBlockSides.Z_BACKWARD:
                zDist = dist;
                break;
            case EBlockSides.Z_FORWARD:
                zDist = -dist;
                break;
        }

        Vector3 newPosition = new Vector3(destinationSide.transform.position.x - destinationSide.transform.localPosition.x + xDist, destinationSide.transform.position.y - destinationSide.transform.localPosition.y + yDist, destinationSide.transform.position.z - destinationSide.transform.localPosition.z + zDist);

        objectToMove.GetActiveDestinationSide().SetIsOccupied(false);
        objectToMove.GetActiveDestinationSide().SetOccupyingMovableObject(null);
        objectToMove.SetActiveDestinationSide(destinationSide);
        objectToMove.MoveActiveObjectToPosition(newPosition);
    }

    public void SetIsSwap(bool isSwapIn)
    {
        isSwap = isSwapIn;
    }

    public bool IsSwapAction()
    {
        return isSwap;
    }

    /// <summary>
    /// Assigning Transform.parent keeps the object's world position; only its place in the
    /// hierarchy changes.
    /// </summary>
    public void MoveToNewGroup(GameObject targetGroup, MovableObject activeObject)
    {
        activeObject.transform.parent = targetGroup.transform;
    }

    /// <summary>
    /// Returns the vector from the destination side to the object.
    /// </summary>
    public Vector3 CalculatePossibleDestinationVector(Vector3 destinationSidePosition, GameObject activeObject)
    {
        return activeObject.transform.position - destinationSidePosition;
    }

    /// <summary>
    /// Either or both slots can match; each matching slot has its button unlocked before it is
    /// emptied. Resetting one object mid-swap keeps the swap flag until the other is reset too.
    /// </summary>
    public void ResetActiveObject(MovableObject activeObject)
    {
        if (activeObject1 != null && activeObject1.Equals(activeObject))
        {
            if (activeObject1.GetButtonUnderObject() != null)
            {
                activeObject1.GetButtonUnderObject().ToggleButtonLock(false);
            }

            activeObject1 = null;
        }

        if (activeObject2 != null && activeObject2.Equals(activeObject))
        {
            if (activeObject2.GetButtonUnderObject() != null)
            {
                activeObject2.GetButtonUnderObject().ToggleButtonLock(false);
            }

            activeObject2 = null;
        }

        if (isSwap && activeObject1 == null && activeObject2 == null){
            SetIsSwap(false);
        }
    }

    /// <summary>
    /// True only when slot 1 holds an object that has an IcoMover component.
    /// </summary>
    public bool IsActiveObjectIcoMover()
    {
        if (activeObject1 == null)
        {
            return false;
        }

        IcoMover icoMover = activeObject1.GetComponent<IcoMover>();
        if (icoMover != null)
        {
            return true;
        }

        return false;
    }
}
