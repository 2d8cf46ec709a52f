using UnityEngine;
using DG.Tweening;

/// <summary>
/// Carries an IMovable to a position: it is marked moving and untouchable on the way, and on arrival
/// it is told (OnMoveToPositionComplete) and then its after-move callback runs.
/// </summary>
public class ObjectsMover
{
    public delegate void AfterMoveDelegate();

    public static Tween MoveToPosition(IMovable movable, Transform movableTransform, Vector3 position, float time)
    {
        movable.SetIsMoving(true);
        movable.SetTouchable(false);

        return movableTransform.DOMove(position, time).OnComplete(() =>
        {
            movable.SetIsMoving(false);
            movable.SetTouchable(true);
            movable.OnMoveToPositionComplete();

            AfterMoveDelegate afterMove = movable.GetCallbackAction();
            if (afterMove != null)
            {
                afterMove();
            }
        });
    }
}
