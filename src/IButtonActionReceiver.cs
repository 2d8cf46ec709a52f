/*
 * Declares the button action and block enums, the ButtonAction press record, and a one-method
 * receiver interface.
 */
using UnityEngine;




public enum EButtonActionType
{
    ROTATE,
    MOVE,
    EXPAND_FIGURE,
    COLLAPSE_FIGURE
}

public enum EBlockFeatureType
{
    ROTAOR,
    MOVER
}

public enum EBlockSides
{
    PLANE_X,
    PLANE_Y,
    PLANE_Z,
    DIRECTION_FORWARD,
    DIRECTION_BACKWARD,
    X_FORWARD,
    X_BACKWARD,
    Y_FORWARD,
    Y_BACKWARD,
    Z_FORWARD,
    Z_BACKWARD
}

/// <summary>
/// A struct, so OnButtonPressed receives a copy and changes to it never reach the caller.
/// </summary>
public struct ButtonAction
{
    public bool isPressed;
    public int  orderInSequence;
}

public interface IButtonActionReceiver
{
    void OnButtonPressed( ButtonAction buttonAction );
}
