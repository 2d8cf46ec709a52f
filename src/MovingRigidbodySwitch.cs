using UnityEngine;

/// <summary>
/// Tells whether its object is moving: isMoving is true while the object changed position or
/// rotation during the last physics step, whether its body flies or a tween or parent carries it.
/// Meteor reads it so a strong voxel that is already moving spawns no new meteor.
/// </summary>
public class MovingRigidbodySwitch : MonoBehaviour
{
    public bool isMoving;

    private const float POSITION_THRESHOLD = 0.0001f;
    private const float ANGLE_THRESHOLD = 0.1f;

    private Vector3 lastPosition;
    private Quaternion lastRotation;

    void Awake()
    {
        lastPosition = transform.position;
        lastRotation = transform.rotation;
    }

    void FixedUpdate()
    {
        isMoving = (transform.position - lastPosition).sqrMagnitude > POSITION_THRESHOLD
            || Quaternion.Angle(transform.rotation, lastRotation) > ANGLE_THRESHOLD;

        lastPosition = transform.position;
        lastRotation = transform.rotation;
    }
}
