/*
 * One face of a cube that links itself to the touching face of a neighbouring cube.
 * RecalculateOrientation reads the face's world-up direction and searches a small box around it
 * for a side of another group facing the opposite way. That side and its cube become the link
 * PropagateNeighbourCheck follows. Releasing the mouse on a face resets its parent cube.
 */
using UnityEngine;

public class RubikSideScript : MonoBehaviour {

    public EBlockSides sideDirection;
    private RubikSideManager parentRubikCube;
    public RubikSideManager connectedRubikCube;
    public RubikSideScript connectedRubikSideScript;
    private bool isCheckLock;
    private BoxCollider boxCollider;

    // Use this for initialization
    void Start () {
        // Expects the parent to carry a RubikSideManager, which OnMouseUp calls.
        parentRubikCube = transform.parent.GetComponent<RubikSideManager>();
        boxCollider = transform.GetComponent<BoxCollider>();
        RecalculateOrientation();
    }
	
	// Update is called once per frame
	void Update () {
	}

    private void OnTriggerEnter(Collider collider)
    {
    }

    private void OnMouseUp()
    {    
        parentRubikCube.ResetRubikCube();
    }

    public bool PropagateNeighbourCheck(EBlockSides clickedSideDirection)
    {
        if(GetConnectedRubikCube() != null)
        {
            return GetConnectedRubikCube().CheckForNeighbourRubikCubes(clickedSideDirection);
        }

        return false;
    }

    public EBlockSides GetSideDirection()
    {
        // Computed from the current transform on each call, while sideDirection changes only in
        // RecalculateOrientation.
        return UpKeeper.GetAbsoluteObjectUpDirection(transform);
    }

    public void RecalculateOrientation()
    {
        // Links are cleared first so a face with no match ends with none.
        connectedRubikCube = null;
        connectedRubikSideScript = null;

        sideDirection = UpKeeper.GetAbsoluteObjectUpDirection(transform);
        // Half extents are 0.1, so the box is 0.2 units across and centred on this face.
        Collider[] hitColliders = Physics.OverlapBox(transform.position, new Vector3(0.1f, 0.1f, 0.1f));
        for(int i = 0; i < hitColliders.Length; i++)
        {
            RubikSideScript rubikSideScript = hitColliders[i].transform.GetComponent<RubikSideScript>();
            if(rubikSideScript != null)
            {
                
                // Faces whose parents IsInTheSameGroup reports as one group are never linked.
                if(ObjectsHelper.IsInTheSameGroup(rubikSideScript.gameObject.transform.parent.gameObject, gameObject.transform.parent.gameObject))
                {
                    continue;
                }

                // If several faces qualify, the last one in the returned array wins.
                if(SideHelper.IsOppositeSides(rubikSideScript.GetSideDirection(), sideDirection))
                {
                    connectedRubikCube = hitColliders[i].transform.parent.GetComponent<RubikSideManager>();
                    connectedRubikSideScript = rubikSideScript;
                }
            }
        }
    }

    public void SetIsCheckLock(bool isCheckLockIn)
    {
        isCheckLock = isCheckLockIn;
    }

    public bool IsCheckLock()
    {
        return isCheckLock;
    }


    public RubikSideManager GetConnectedRubikCube()
    {
        return connectedRubikCube;
    }

    public RubikSideScript GetConnectedRubikSideScript()
    {
        return connectedRubikSideScript;
    }
}
