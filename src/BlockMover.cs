/*
 * Slides the parent transform along one of its own axes with a DOTween tween, then calls back the
 * caller. Move stores the callback, picks the axis from the side's plane and the sign from its
 * direction and clockwise flag. OnMoveComplete invokes the callback unless isInfiniteRotation is
 * set.
 */
using UnityEngine;
using DG.Tweening;

public class BlockMover : MonoBehaviour
{
    public bool isInfiniteRotation;
    private bool isDown;
    private bool isMoving;

    public delegate void AfterRotationDelegate();
    protected AfterRotationDelegate callbackAction;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Move(BlockSide activeBlockSide, AfterRotationDelegate callbackActionIn)
    {
        callbackAction = callbackActionIn;
        isMoving = true;
        // Default axis, kept for planes other than X, Y and Z.
        Vector3 axisVec = transform.parent.up;
        // Stays zero for directions other than forward and backward, which sends the parent to the
        // world origin.
        Vector3 moveToVec = Vector3.zero;

        float clockwiseMultiplier = 1;
        if(activeBlockSide.clockwise) { clockwiseMultiplier = -1; }

        switch (activeBlockSide.plane)
        {
            case EBlockSides.PLANE_X:
                axisVec = transform.parent.right;
                break;
            case EBlockSides.PLANE_Y:
                axisVec = transform.parent.up;
                break;
            case EBlockSides.PLANE_Z:
                axisVec = transform.parent.forward;
                break;
        }

        switch (activeBlockSide.direction)
        {
            case EBlockSides.DIRECTION_FORWARD:
                // Axis vectors have unit length, so the step is one unit; for example, FORWARD
                // with clockwise true gives multiplier -1 and target = position + up.
                moveToVec = transform.parent.position -  axisVec * clockwiseMultiplier;
                break;
            case EBlockSides.DIRECTION_BACKWARD:
                moveToVec = transform.parent.position +  axisVec * clockwiseMultiplier;
                break;
        }

        Debug.Log("MoveTo Y: " + moveToVec);
        transform.parent.DOMove(moveToVec, 0.5f).OnComplete(OnMoveComplete);
    }

    private void OnMoveComplete()
    {
        isMoving = false;
        if(!isInfiniteRotation)
        {
            Debug.Log("Call callback action");

            // Skipped when isInfiniteRotation is set, so the caller's completion code does not
            // run.
            callbackAction();
        }
    }
}
