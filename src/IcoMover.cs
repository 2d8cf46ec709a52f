using UnityEngine;

/// <summary>
/// Marks a movable object as an ico mover: ObjectsMoverManager lets only such objects land on a side
/// held by an IcoTarget.
/// </summary>
public class IcoMover : MonoBehaviour
{
}
