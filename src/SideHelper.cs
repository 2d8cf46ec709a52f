using UnityEngine;

/// <summary>
/// Relations between block sides: X_FORWARD and X_BACKWARD are opposite and lie in PLANE_X, and so
/// on for Y and Z.
/// </summary>
public class SideHelper
{
    public static EBlockSides GetOppositeSide(EBlockSides side)
    {
        switch (side)
        {
            case EBlockSides.X_FORWARD: return EBlockSides.X_BACKWARD;
            case EBlockSides.X_BACKWARD: return EBlockSides.X_FORWARD;
            case EBlockSides.Y_FORWARD: return EBlockSides.Y_BACKWARD;
            case EBlockSides.Y_BACKWARD: return EBlockSides.Y_FORWARD;
            case EBlockSides.Z_FORWARD: return EBlockSides.Z_BACKWARD;
            case EBlockSides.Z_BACKWARD: return EBlockSides.Z_FORWARD;
            case EBlockSides.DIRECTION_FORWARD: return EBlockSides.DIRECTION_BACKWARD;
            case EBlockSides.DIRECTION_BACKWARD: return EBlockSides.DIRECTION_FORWARD;
        }
        // Planes have no opposite.
        return side;
    }

    public static bool IsOppositeSides(EBlockSides side1, EBlockSides side2)
    {
        return side1 != side2 && GetOppositeSide(side1) == side2;
    }

    /// <summary>
    /// True when both sides lie in the same plane, e.g. X_FORWARD and X_BACKWARD (or PLANE_X).
    /// </summary>
    public static bool IsSamePlane(EBlockSides side1, EBlockSides side2)
    {
        EBlockSides plane = GetPlane(side1);
        return plane == GetPlane(side2) && (plane == EBlockSides.PLANE_X || plane == EBlockSides.PLANE_Y || plane == EBlockSides.PLANE_Z);
    }

    private static EBlockSides GetPlane(EBlockSides side)
    {
        switch (side)
        {
            case EBlockSides.X_FORWARD:
            case EBlockSides.X_BACKWARD:
                return EBlockSides.PLANE_X;
            case EBlockSides.Y_FORWARD:
            case EBlockSides.Y_BACKWARD:
                return EBlockSides.PLANE_Y;
            case EBlockSides.Z_FORWARD:
            case EBlockSides.Z_BACKWARD:
                return EBlockSides.PLANE_Z;
        }
        return side;
    }
}
