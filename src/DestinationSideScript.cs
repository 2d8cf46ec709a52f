/*
 * Acts as a landing spot that tracks, through trigger callbacks, whether a MovableObject or an
 * IcoTarget sits on it, and routes clicks to ObjectsMoverManager. A MovableObject that is at rest
 * when it enters is linked both ways and marks the side occupied. When that same object exits, the
 * flag is cleared. An IcoTarget overlapping the trigger is linked and marks the side occupied by
 * it. On release with an active object, the manager is asked to move it here if the side can take
 * it. Otherwise the click goes to the occupant.
 */
using UnityEngine;

/**
 * This represents a plane on which movable object lands.
 * */ 

public class DestinationSideScript : MonoBehaviour 
{
    // Connections to other destination pieces.
    private SideConnector				sideConnector;

    private	bool						isInit = true;

    /// <summary>
    /// Only read back through GetPlaneDirection.
    /// </summary>
    public	EBlockSides					planeDirection;

    private bool isOccupied				= false;					// DestinationSideScript can hold only one movable object
    /// <summary>
    /// Set from OnTriggerStay. It lets an occupied side still accept an ico mover.
    /// </summary>
    private	bool						isOccupiedByIcoTarget = false;

	/// <summary>
	/// Captured once in Awake as the world up direction at that moment.
	/// </summary>
	public Vector3 vectorUP;

	// if the destinationSideScript is occupied, then this is the movableobj that is occupying it
	private	MovableObject				occupyingMovableObject;

	void Awake()
	{
		sideConnector = GetComponent<SideConnector> ();
        vectorUP = transform.up;

	}


    /// <summary>
    /// Lets other code run the same click handling as a real mouse release.
    /// </summary>
    public void CallOnMouseUp()
    {
        OnMouseUp();
    }

    /**
     * General click handler for all types of destination sides.
     * */
    private void OnMouseUp ()
    {
        // Debug helper: when an object named FloorHelperText exists, it shows the parent name and
        // its floor value. Otherwise this step is skipped.
        GameObject go = GameObject.Find("FloorHelperText");
        if (go != null)
        {
            UnityEngine.UI.Text floorText = go.GetComponent<UnityEngine.UI.Text>();
            floorText.text = transform.parent.name + " " + GroupChildren.FloorValue(transform.parent.position);
        }

        Debug.Log("CHECK FLOOR OF: " + transform.name + " ORG POS: " + transform.position + " FLOOR: " + GroupChildren.FloorValue(transform.parent.position));
        

        Debug.Log("DestinationSideSript OnMouseUp");
        if (ObjectsMoverManager.Get().GetActiveObject1() != null) {
            // The side counts as open when it is free or held only by an IcoTarget.
            if (!isOccupied || isOccupiedByIcoTarget) {
                bool canSet = true;
                if (isOccupiedByIcoTarget) {
                    // Over an IcoTarget, only an active ico mover may land.
                    canSet = ObjectsMoverManager.Get ().IsActiveObjectIcoMover ();
                }

				// The active object's current side must also face the same way as this side, as
				// UpKeeper judges it.
				if (canSet &&
					UpKeeper.IsFacingSameDirection(ObjectsMoverManager.Get().GetActiveObject1().GetActiveDestinationSide().transform, transform)) {
					
                    ObjectsMoverManager.Get ().HandleDestinationSideClicked (this, ObjectsMoverManager.Get ().GetActiveObject1());
                }
            } else if (occupyingMovableObject != null)
            {
                Debug.Log("occupyingMovableObject.CallOnMouseUp ();");
                occupyingMovableObject.CallOnMouseUp();
            } else {
                // Occupied but with no recorded occupant: the active object's move is completed
                // instead.
                ObjectsMoverManager.Get().GetActiveObject1().OnMoveComplete();
                Debug.Log("ObjectsMoverManager.Get ().GetActiveObject1 ().OnMoveComplete ();");
            }
        } else if (isOccupied && occupyingMovableObject != null) {
            Debug.Log("occupyingMovableObject.CallOnMouseUp (); 333");
            occupyingMovableObject.CallOnMouseUp ();
        }
    }


	// on trigger ULAZ
	private void OnTriggerEnter(Collider collider)
	{
		MovableObject movable = collider.transform.GetComponentInParent<MovableObject>();

		// A movable that is still moving when it enters is not registered here.
		if (movable != null && !movable.IsMoving ()) {
			movable.SetActiveDestinationSide (this);
			SetIsOccupied (true);
			SetOccupyingMovableObject (movable); // to call onmouseup
		} 
	}

    private void OnTriggerStay(Collider collider)
    {
        // This runs on every physics step while the IcoTarget overlaps, so the link is renewed
        // repeatedly.
        IcoTarget icoTarget = collider.transform.GetComponentInParent<IcoTarget>();
        if (icoTarget != null)
        {
            icoTarget.SetActiveDestinationSide(this);

            SetIsOccupiedByIcoTarget(true);
        }
    }

	public	void SetIsOccupied (bool state)
	{
        isOccupied = state;
	}

    public void SetIsOccupiedByIcoTarget(bool state)
    {
        isOccupiedByIcoTarget = state;
    }

	public void SetOccupyingMovableObject (MovableObject movableIn)
	{
		occupyingMovableObject = movableIn;
	}


	private void OnTriggerExit(Collider collider)
	{
		MovableObject movable = collider.transform.GetComponentInParent<MovableObject>();
		// Only the occupying movable clears the flag when it exits; others pass through.
		if (movable != null && movable == occupyingMovableObject) {
			SetIsOccupied (false);
		}
	}

	void Start ()
	{
	}

	void Update ()
	{
	}

    public	bool IsOccupied ()
    {
        return isOccupied;
    }

	public EBlockSides GetPlaneDirection ()
	{
		return planeDirection;
	}
}
