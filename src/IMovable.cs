/*
 * Declares the contract for a selectable, movable object: touch and moving flags, an active
 * destination side and an after-move callback.
 */
using UnityEngine;



public interface IMovable
{
    void Select();
    void DeSelect();
    void OnMoveToPositionComplete();
    void SetTouchable( bool isTouchable );
    void SetIsMoving( bool isMoving );
    void SetActiveDestinationSide( DestinationSideScript destinationSide );

    DestinationSideScript GetActiveDestinationSide();

    bool IsMoving();

    ObjectsMover.AfterMoveDelegate GetCallbackAction();
}
