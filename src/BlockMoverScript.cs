/*
 * A weapon ball that is placed beside a touched voxel, launched along the shot direction and sent
 * back along its path on undo. Init(Transform, EBlockSides) stores the target and side and
 * computes the start point. Fire calls Fall, which sets mass, scale and spin and raises the shoot
 * flag, and the next FixedUpdate turns that flag into one velocity assignment. The first collision
 * records its position and turns gravity on. RevertSnapshot tweens back through that point to the
 * start and destroys the ball. The private Init fetches the components and must run before the
 * rest, so CreateInstance calls it right after instantiation.
 */
using UnityEngine;
using DG.Tweening;

public class BlockMoverScript : Weapon
{
    
    /// <summary>
    /// Overwritten on every Fall: 100 normally, 80 for a super ball.
    /// </summary>
    public float fallSpeed = 100;
    private Rigidbody rigidbody;
    private bool wasCollision;
    private Vector3 initPosition;
    private bool isSuperBall;
    private MeshRendererColorScript meshColorScript;
    /// <summary>
    /// Set by Init(Transform, EBlockSides). Fire reads it, so Init must come first.
    /// </summary>
    private Transform touchedVoxel;
    private EBlockSides detectedDirection;
    /// <summary>
    /// Raised by Fall and cleared by the next FixedUpdate, so the velocity is set once per launch,
    /// inside the physics step.
    /// </summary>
    private bool shoot;
    private SphereCollider collider;
    public bool isBillardBall;
    /// <summary>
    /// Position at the first collision. RevertSnapshot uses it only when wasCollision is set.
    /// </summary>
    private Vector3 collisionPosition;
    private bool weaponDecremented;

    void Start()
    {
       Init();
    }

    public override void FadeLightOut(float time)
    {
    }

    public override void TakeSnapshot()
    {
    }

    public override void MoveToLastPosition()
    {
    }


    private void Init()
    {
        meshColorScript = GetComponent<MeshRendererColorScript>();
        rigidbody = GetComponent<Rigidbody>();
        initPosition = transform.position;
        rigidbody.useGravity = false;
        collider = GetComponent<SphereCollider>();
        // A billiard ball gets a solid collider and any other ball gets a trigger. RevertSnapshot
        // later forces trigger mode in both cases.
        if (isBillardBall)
        {
            collider.isTrigger = false;
        }
        else
        {
            collider.isTrigger = true;
        }
    }

    public static BlockMoverScript CreateInstance(Transform prefab)
    {
        BlockMoverScript blockMoverScript =  Instantiate(prefab).GetComponent<BlockMoverScript>();
        blockMoverScript.Init();
        return blockMoverScript;
    }

    public override void RevertSnapshot()
    {
      
        // As a trigger, the ball has no physical collisions while it retraces its path.
        this.collider.isTrigger = true;

        Sequence revertSequence = DOTween.Sequence();
        // Retraces the path: to the first contact point, if there was one, then to the start point,
        // then the ball is destroyed.
        if (wasCollision)
        {
            revertSequence.Append(transform.DOMove(collisionPosition, 0.1f));
        }
        revertSequence.Append(transform.DOMove(initPosition, 0.1f));
        revertSequence.OnComplete(OnRevertComplete);
        revertSequence.Play();

    }

    private void OnRevertComplete()
    {
        Destroy(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetSuperBall(bool state)
    {
        this.isSuperBall = state;
    }

    public bool ToggleSuperBall()
    {
        isSuperBall = !isSuperBall;
        return isSuperBall;
    }

    /*
     * Making Meteor fall with gravity and breaking whatever it collides with. 
     * */
    public void Fall(Vector3 voxelPosition, EBlockSides detectedShotDirection)
    {
        // Reset on every shot, so a ball switched out of super mode gets normal mass and speed
        // again.
        fallSpeed = 100;
        rigidbody.mass = 1000;
        if (isSuperBall)
        {
            rigidbody.mass = 99999;
            meshColorScript.SetColor(ColorHelper.hexToColor(ColorConfig.Weapon.SUPERBALL));
            fallSpeed = 80;

        }
        float scale = 3.0f;
        transform.localScale = new Vector3(scale, scale, scale);
        Debug.Log("Meteor on FALL: " + detectedDirection);
        float spinSpeed = 700.0f;
        // The spin axis follows the stored side. Z shots spin around X and X shots around Z, with
        // the sign flipped between forward and backward. Y sides keep the default (700, 0, 0).
        Vector3 angularVelocity = new Vector3(spinSpeed, 0, 0);
        switch (detectedDirection)
        {
            case EBlockSides.Z_FORWARD: angularVelocity = new Vector3(-spinSpeed, 0, 0); break;
            case EBlockSides.Z_BACKWARD: angularVelocity = new Vector3(spinSpeed, 0, 0); break;
            case EBlockSides.X_FORWARD: angularVelocity = new Vector3(0, 0, spinSpeed); break;
            case EBlockSides.X_BACKWARD: angularVelocity = new Vector3(0, 0, -spinSpeed); break;
        }
        // Angular speed is limited to 7 rad/s, far below the 700 requested.
        rigidbody.maxAngularVelocity = 7;
        rigidbody.angularVelocity = angularVelocity;

        shoot = true;
    }

    /// <summary>
    /// Returns a point 3 units from the aimed voxel on the side the shot comes from, turned about Y
    /// by the camera yaw minus 45 degrees. Example: X_FORWARD gives (-3, 0, 0); with a camera yaw
    /// of 45 the turn is 0, so the result is the voxel position minus 3 on X.
    /// </summary>
    public static Vector3 DetectSphereShootingPosition(EBlockSides detectedShotDirection, Vector3 aimingVoxelPosition)
    {
        Vector3 outPosition = Vector3.zero;
        float distanceMultiplier = 3;
        switch (detectedShotDirection)
        {
            case EBlockSides.X_BACKWARD: outPosition = Vector3.right * distanceMultiplier; break;
            case EBlockSides.X_FORWARD: outPosition = Vector3.left * distanceMultiplier; break;
            case EBlockSides.Z_BACKWARD: outPosition = Vector3.forward * distanceMultiplier; break;
            case EBlockSides.Z_FORWARD: outPosition = Vector3.back * distanceMultiplier; break;
            case EBlockSides.Y_BACKWARD: outPosition = Vector3.down * distanceMultiplier; break;
            case EBlockSides.Y_FORWARD: outPosition = Vector3.up * distanceMultiplier; break;
        }
        float angleY = Camera.main.transform.eulerAngles.y - 45.0f;

        outPosition = Quaternion.Euler(0, angleY, 0) * outPosition;

        outPosition += aimingVoxelPosition;

        return outPosition;
    }

    public void Init(Transform touchedVoxelIn, EBlockSides detectedDirectionIn)
    {
        this.touchedVoxel = touchedVoxelIn;
        this.detectedDirection = detectedDirectionIn;

        Vector3 sphereShootingPosition = DetectSphereShootingPosition(detectedDirectionIn, touchedVoxelIn.transform.position);
        // Asks TouchAimScript for a voxel ahead along the shot direction. A zero result keeps the
        // start point next to the touched voxel; any other result moves it next to the returned
        // voxel.
        Vector3 voxelToAimPosition = TouchAimScript.Get().WakeUpObjectsAhead(sphereShootingPosition, TouchAimScript.GetDirectionVectorFromDetectedSide(detectedDirectionIn));
        if (voxelToAimPosition != Vector3.zero)
        {
            sphereShootingPosition = DetectSphereShootingPosition(detectedDirectionIn, voxelToAimPosition);
        }
        transform.position = sphereShootingPosition;
        // Stored as the point RevertSnapshot returns to.
        this.initPosition = sphereShootingPosition;
        rigidbody.useGravity = false;
        Debug.Log("Meteor position : " + sphereShootingPosition + " distance2voxel: " + Vector3.Distance(sphereShootingPosition, this.touchedVoxel.position));
    }

    void FixedUpdate()
    {
        if (shoot)
        {
            shoot = false;
            // The launch velocity is the detected side's direction times fallSpeed, for example
            // 100 units/s, or 80 for a super ball.
            rigidbody.velocity = TouchAimScript.GetDirectionVectorFromDetectedSide(detectedDirection) * fallSpeed;
        }
    }

    public override void Fire()
    {
        Fall(touchedVoxel.transform.position, this.detectedDirection);
    }

    void OnCollisionEnter(Collision collision)
    {
        // Only the first hit counts: it records the contact point for undo and turns gravity on.
        // Later hits change nothing here.
        if (!wasCollision)
        { 
            this.collisionPosition = transform.position;
            wasCollision = true;
            rigidbody.useGravity = true;
            // The camera shakes only while touch input is unlocked, with strength 0.2 for a super
            // ball and 0.1 otherwise. DOKill(true) completes any running camera tween first.
            if (!TouchAimScript.Get().touchLock)
            {
                if (isSuperBall)
                {
                    Camera.main.transform.DOKill(true);
                    Camera.main.transform.DOShakePosition(0.15f, 0.2f, 5, 1, false, false);
                }
                else
                {
                    Camera.main.transform.DOKill(true);
                    Camera.main.transform.DOShakePosition(0.15f, 0.1f, 5, 1, false, false);
                }
            }
        }
    }
}
