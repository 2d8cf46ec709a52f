using UnityEngine;

/// <summary>
/// A group is the object that holds blocks as its children: two blocks are in the same group when
/// they share a parent.
/// </summary>
public class ObjectsHelper
{
    public static bool IsInTheSameGroup(GameObject object1, GameObject object2)
    {
        return object1.transform.parent == object2.transform.parent;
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
