using UnityEngine;

public class ObjectsHelper
{
    /// <summary>
    /// A group is an object with everything under it: two objects are in the same group when they
    /// are one object or one holds the other, e.g. a rubik cube and its own sides.
    /// </summary>
    public static bool IsInTheSameGroup(GameObject object1, GameObject object2)
    {
        return object1.transform.IsChildOf(object2.transform) || object2.transform.IsChildOf(object1.transform);
    }

    /// <summary>
    /// True when the movable object already sits in the group that holds the destination side, so it
    /// need not be moved to a new group.
    /// </summary>
    public static bool IsMovableObjectDestinationInTheSameGroup(Transform movableObject, Transform destinationSide)
    {
        return movableObject.parent == destinationSide.parent;
    }
}
