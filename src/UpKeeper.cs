using UnityEngine;

/// <summary>
/// Tells which world axis an object's up vector points along. The sides follow the direction
/// convention of TouchAimScript.GetDirectionVectorFromDetectedSide, where a side's vector points into
/// the block: an up of +Y gives Y_FORWARD (vector down), +X gives X_BACKWARD (vector left) and +Z gives
/// Z_BACKWARD (vector back). ObjectsMoverManager then offsets a landing object along the up vector.
/// </summary>
public class UpKeeper
{
    public static EBlockSides GetAbsoluteObjectUpDirection(Transform objectTransform)
    {
        Vector3 up = objectTransform.up;
        float x = Mathf.Abs(up.x);
        float y = Mathf.Abs(up.y);
        float z = Mathf.Abs(up.z);

        if (y >= x && y >= z)
        {
            return up.y > 0 ? EBlockSides.Y_FORWARD : EBlockSides.Y_BACKWARD;
        }

        if (x >= z)
        {
            return up.x > 0 ? EBlockSides.X_BACKWARD : EBlockSides.X_FORWARD;
        }

        return up.z > 0 ? EBlockSides.Z_BACKWARD : EBlockSides.Z_FORWARD;
    }

    public static bool IsFacingSameDirection(Transform transform1, Transform transform2)
    {
        return GetAbsoluteObjectUpDirection(transform1) == GetAbsoluteObjectUpDirection(transform2);
    }
}
