/*
 * Turns this object by a quarter turn in one of three planes using a DOTween tween, and exposes
 * itself through a static instance set in Awake. Rotate ignores calls while isRotating is set, and
 * the tween's OnComplete callback clears the flag. GetRotationPlane maps a face direction to the
 * plane it turns in.
 */
using UnityEngine;
using DG.Tweening;

public class BlockMainContainerRotator : MonoBehaviour
{
    /// <summary>
    /// The last instance to run Awake is the one stored.
    /// </summary>
    public static BlockMainContainerRotator instance;

    private bool isRotating;
    private Camera cam;
    public Transform pivot;
    public Quaternion rotationQuaternion;

    /// <summary>
    /// Degrees per turn and tween duration in seconds.
    /// </summary>
    private float rotateByAngle = 90f;
    private float rotationTime = 0.2f;

    // Use this for initialization
    void Awake()
    {
        instance = this;
        cam = Camera.main;
    }

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Sets the same flag that Rotate checks, so Rotate does nothing until OnRotationComplete runs.
    /// </summary>
    public void StartRotatingCamera()
    {
        isRotating = true;
    }

    // Update is called once per frame
    void Update()
    {


    }

    private EBlockSides GetRotationPlane(EBlockSides direction)
    {
        // This default is kept for any direction other than the six faces; for example, Z_FORWARD
        // maps to PLANE_X.
        EBlockSides rotationPlane = EBlockSides.PLANE_Y;

        switch(direction)
        {
            case EBlockSides.X_BACKWARD:
                rotationPlane = EBlockSides.PLANE_Z;
                break;
            case EBlockSides.X_FORWARD:
                rotationPlane = EBlockSides.PLANE_Z;
                break;
            case EBlockSides.Y_BACKWARD:
                rotationPlane = EBlockSides.PLANE_Y;
                break;
            case EBlockSides.Y_FORWARD:
                rotationPlane = EBlockSides.PLANE_Y;
                break;
            case EBlockSides.Z_BACKWARD:
                rotationPlane = EBlockSides.PLANE_X;
                break;
            case EBlockSides.Z_FORWARD:
                rotationPlane = EBlockSides.PLANE_X;
                break;
        }
        return rotationPlane;
    }

    public void Rotate(EBlockSides plane, bool clockwise)
    {
        if(!isRotating)
        {
            Debug.Log( "Rotate blocks main container");
            isRotating = true;
            

            float clockwiseSign = 1;
            // clockwise true gives -1, so PLANE_Y turns by -90 degrees; false gives +90.
            if(clockwise) { clockwiseSign = -1;  }

            // Stays identity for any plane other than the three handled, so the tween ends where
            // it starts.
            Quaternion turn = Quaternion.identity;

            switch(plane)
            {
                case EBlockSides.PLANE_X:
                    turn = Quaternion.Euler(39.53f, -19.09f, -53.6f); 
                    break;
                case EBlockSides.PLANE_Y:
                    turn = Quaternion.Euler(0, rotateByAngle * clockwiseSign, 0);
                    break;
                case EBlockSides.PLANE_Z:
                    turn = Quaternion.Euler(0, 0, rotateByAngle);
                    break;
            }

           
            // turn is applied after the current rotation, so it turns about the object's own
            // axes. The result is a world rotation handed to a local-rotation tween; the two agree
            // only while the parent has no rotation.
            Quaternion targetRotation = transform.rotation * turn;



            // The flag stays set for the 0.2 s tween, and OnRotationComplete clears it.
            transform.DOLocalRotateQuaternion(targetRotation, rotationTime).OnComplete(OnRotationComplete);
        }
    }

    private void OnRotationComplete()
    {
        isRotating = false;
    }
}
