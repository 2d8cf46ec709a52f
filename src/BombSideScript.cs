/*
 * A side piece of a bomb that drops away on detonation and snaps back on undo. Awake records the
 * parent, position and rotation. Shoot unparents the piece and hands it to physics as a solid body
 * with gravity. RevertSnapshot stops the piece, makes it a gravity-free trigger again and restores
 * the recorded parent and pose. The restore position is refreshed in Start, by
 * UpdateRevertPosition and by Shoot, while the parent and rotation stay as captured in Awake.
 */
using System.Collections;
using UnityEngine;

public class BombSideScript : MonoBehaviour
{
    private Rigidbody rigidbody;
    private Collider collider;
    public EBlockSides side;
    public int originalParentInstanceId;
    private Transform originalParent;
    private Vector3 originalPosition;
    private Quaternion originalRotation;

    void Awake()
    {
        this.rigidbody = GetComponent<Rigidbody>();
        this.collider = GetComponent<Collider>();
        // A raised sleep threshold lets the body go to sleep at a higher energy than Unity's
        // default.
        this.rigidbody.sleepThreshold = 1.0f;
        originalParentInstanceId = transform.parent.GetInstanceID();
        this.originalParent = this.transform.parent;
        this.originalPosition = this.transform.position;
        this.originalRotation = this.transform.rotation;
    }

    public void RevertSnapshot()
    {
        // Velocities are zeroed before the pose is restored, so no leftover motion carries on
        // after the reset.
        this.rigidbody.angularVelocity = Vector3.zero;
        this.rigidbody.velocity = Vector3.zero;
        this.collider.isTrigger = true;
        this.rigidbody.useGravity = false;
        this.transform.parent = originalParent;
        transform.position = originalPosition;
        transform.rotation = originalRotation;
    }

	void Start ()
    {
        UpdateRevertPosition();
    }

	
	// Update is called once per frame
	void Update () {		
	}

    public void UpdateRevertPosition()
    {
        this.originalPosition = transform.position;
    }

    private IEnumerator StartSpinCO()
    {
        yield return new WaitForSeconds(0.2f);
    }
    public void StartSpin()
    {
        float spinSpeed = 700.0f;
        rigidbody.maxAngularVelocity = 12;
        // Each side spins about its own right axis, capped at 12 rad/s. X_FORWARD and Z_FORWARD
        // reverse the direction.
        switch (side)
        {
            case EBlockSides.X_BACKWARD: rigidbody.angularVelocity = transform.right * spinSpeed; break;
            case EBlockSides.Y_BACKWARD: rigidbody.angularVelocity = transform.right * spinSpeed; break;
            case EBlockSides.Z_BACKWARD: rigidbody.angularVelocity = transform.right * spinSpeed; break;

            case EBlockSides.X_FORWARD: rigidbody.angularVelocity = transform.right * spinSpeed * -1.0f; break;
            case EBlockSides.Y_FORWARD: rigidbody.angularVelocity = transform.right * spinSpeed * 1.0f; break;
            case EBlockSides.Z_FORWARD: rigidbody.angularVelocity = transform.right * spinSpeed * -1.0f; break;
        }
    }

    public void Shoot()
    {
        // Recording the position here overwrites the value from UpdateRevertPosition, so undo
        // returns the piece to where it was at the moment of the blast.
        this.originalPosition = transform.position;
        this.transform.parent = null;
        this.collider.isTrigger = false;
        this.rigidbody.useGravity = true;
    }
}
