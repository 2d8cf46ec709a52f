/*
 * Drives a ball weapon. The ball is placed at a launch point off a touched voxel, or behind a
 * struck strong voxel, then scales in and flies with a velocity derived from a block side. Super
 * and force-field variants change its mass, color, trail and collision behavior. Fire calls Fall,
 * which sweep-tests the path, and a scale tween then ends in ReleaseTheBall, which sets shoot;
 * FixedUpdate launches the ball, looks ahead, and makes the collider solid or trigger near the
 * expected hit. Collision handlers play sounds, affect voxels and can spawn a follow-up meteor.
 * State goes into parallel snapshot arrays and is rewound by MoveToLastPosition followed by
 * RevertSnapshot in FixedUpdate.
 */
using UnityEngine;
using System.Collections;
using Vectrosity;
using DG.Tweening;
using DarkTonic.MasterAudio;

/// <summary>
/// Init fetches a Rigidbody, SphereCollider, MeshRenderer and MeshRendererColorScript from the same
/// object, so all four must be present on the prefab.
/// </summary>
public class Meteor : Weapon
{
    /// <summary>
    /// Fall overwrites this with 90, or 80 for super and force-field balls, before building the
    /// launch velocity, so any inspector value is replaced once the ball fires.
    /// </summary>
    public float fallSpeed = 100f;
    private Rigidbody rigidbody;
    /// <summary>
    /// Set by the first collision or by force-field self-destruction. It gates first-hit effects,
    /// the trigger switch in FixedUpdate and annihilator counting, and snapshots restore it.
    /// </summary>
    private bool wasCollision = false;
    /// <summary>
    /// Launch point. FixedUpdate measures traveled distance from it, and rewinds return here when a
    /// snapshot has no recorded hit position.
    /// </summary>
    private Vector3 initPosition;
    /// <summary>
    /// Starts true, so the first FixedUpdate after creation records a snapshot before any
    /// TakeSnapshot call.
    /// </summary>
    private bool takeSnapshotInFixedUpdate = true;
    private bool isSuperBall = false;
    private bool isForceFieldBall = false;
    private MeshRendererColorScript meshColorScript;
    private Transform touchedVoxel;
    private EBlockSides detectedDirection;
    /// <summary>
    /// One-shot launch request, consumed by the next FixedUpdate; ReleaseTheBall sets it, and
    /// RevertSnapshot sets it to relaunch.
    /// </summary>
    private bool shoot = false;
    private SphereCollider collider;
    public bool isBillardBall = false;
    public bool wasKinematicBeforeExplosion;
    private Vector3 collisionPosition;
    /// <summary>
    /// Keeps the on-screen weapon counter from being decremented twice, once by the annihilator
    /// trigger and again by OnRevertComplete.
    /// </summary>
    private bool weaponDecremented = false;
    private Transform forceField;
    /// <summary>
    /// Distance along the launch direction to the nearest obstacle not tagged Meteor, taken from
    /// Fall's sweep; at 70% of it the collider leaves approach mode.
    /// </summary>
    private float distanceToCollision;
    private bool isFlying;
    private bool canRevertTime = false;
    private bool timeReverted = false;
    /// <summary>
    /// Collider trigger mode applied once the ball nears its target. Fall keeps the collider a
    /// trigger during approach and stores true here only for force-field balls.
    /// </summary>
    private bool isTriggerOriginal = false;
    private Light light;
    public Transform trailPrefabNormal;
    public Transform trailPrefabSuperBall;
    public Transform trailPrefabForceFieldBall;
    public Transform appearEffectPrefab;
    /// <summary>
    /// Launch velocity. Meteors spawned from another meteor or a shooter get the negated source
    /// velocity; otherwise Fall derives it from detectedDirection.
    /// </summary>
    private Vector3 calculatedVelocity;
    private Transform particleGlow;
    private bool wasOnTheFloor = false;
    private MeshRenderer meshRenderer;
    /// <summary>
    /// True between MoveToLastPosition and the end of RevertSnapshot; both contact handlers return
    /// early while it is set, so the rewind tween does not re-trigger hits.
    /// </summary>
    private bool isRevertingSnapshot = false;
    private bool collisionPositionSet = false;
    /// <summary>
    /// Limits each ball to one follow-up spawn from a strong voxel; snapshots restore it, so a
    /// rewind allows the spawn again.
    /// </summary>
    private bool spawnedNewMeteorByStrongBlock;
    public bool isCollectible = false;
    public EWeaponType weaponType;
    /// <summary>
    /// Set in Fall when a force-field ball's path meets an intact force-field wall; FixedUpdate
    /// then tweens the ball to forceFieldWallCollisionTarget instead of setting its velocity.
    /// </summary>
    private bool isGoingToHitForceFieldWall;
    private Vector3 forceFieldWallCollisionTarget;
    /// <summary>
    /// Set by the Init overloads that place the ball behind a struck voxel; Fall then keeps the
    /// inherited velocity, and OnArriveToForceWall only resumes velocity for these balls.
    /// </summary>
    private bool isSpawnedByMeteor = false;
    private bool wasCollisionWithVoxels = false;
    public int id;
    /// <summary>
    /// Deferred revert request, so RevertSnapshot writes rigidbody state inside the physics step.
    /// </summary>
    private bool revertInFixedUpdate = false;
    private bool wasDestroyedByForceField;

    /// <summary>
    /// Parallel snapshot arrays, one slot per snapshot. snapshotCounter is the number of filled
    /// slots, so the latest snapshot is at index snapshotCounter - 1.
    /// </summary>
    private Vector3[] initPositions;
    private Quaternion[] initRotation;
    private Vector3[] initVelocity;
    private Vector3[] initAngularVelocity;
    private float[] initMass;
    private bool[] initUseGravity;
    private bool[] initForceFieldIsActive;
    private bool[] initWasDestroyedByForceField;
    private bool[] initIsTrigger;
    private bool[] initSpawnedNewMeteorByStrongBlock;
    private bool[] initWasCollision;
    private bool[] initCollisionPositionSet;
    private bool[] initWasCollisionWithVoxels;
    private bool[] initIsFlying;
    private bool flyingBallRemoved = false;
    /// <summary>
    /// Largest sweep distance to any voxel found in Fall. A force-field ball with no wall ahead
    /// leaves the camera's flying count after traveling this far.
    /// </summary>
    private float farthestDistanceToVoxel = 0;
    /// <summary>
    /// Makes the 1.3-unit pull-back of the wall target happen only once, even when RevertSnapshot
    /// relaunches the ball.
    /// </summary>
    private bool forceFieldCollisionTargetRecalculated;
    private int snapshotCounter;
    /// <summary>
    /// True from Fall until ReleaseTheBall; lets MoveToLastPosition destroy a ball that is rewound
    /// before its first snapshot.
    /// </summary>
    private bool isBallBeingSpawned = false;

    /// <summary>
    /// CreateInstance has already run Init, so for those objects this repeats it and re-reads
    /// initPosition from the current position.
    /// </summary>
    private void Start()
    {
        id = GetInstanceID();
        Init();
    }

    /// <summary>
    /// Caches components and sets the resting collider mode: billiard balls are solid and other
    /// balls are triggers. The collectible check runs last, so a collectible is a solid kinematic
    /// body whatever the billiard flag says.
    /// </summary>
    private void Init()
    {
        meshColorScript = GetComponent<MeshRendererColorScript>();
        rigidbody = GetComponent<Rigidbody>();
        meshRenderer = GetComponent<MeshRenderer>();
        initPosition = transform.position;
        rigidbody.useGravity = false;
        collider = GetComponent<SphereCollider>();

        if (isBillardBall)
        {
            collider.isTrigger = false;
        }
        else
        {
            collider.isTrigger = true;
        }

        if (isCollectible)
        {
            collider.isTrigger = false;
            rigidbody.isKinematic = true;
        }
    }

    /// <summary>
    /// Runs Init straight after instantiation, so the rigidbody reference exists before the
    /// caller's Init overload uses it; otherwise it would wait for Start.
    /// </summary>
    public static Meteor CreateInstance(Transform prefab)
    {
        Meteor meteor = Instantiate(prefab).GetComponent<Meteor>();
        meteor.Init();

        return meteor;
    }

    public bool IsForceFieldBall()
    {
        return isForceFieldBall;
    }

    public bool IsSuperBall()
    {
        return isSuperBall;
    }

    /// <summary>
    /// Allocates every snapshot array on first use, writes the current physics and flag state at
    /// snapshotCounter, then advances the counter. When the arrays are full the counter is pinned
    /// to the last index, so the newest state overwrites the final slot. With a capacity of 10, a
    /// counter of 10 becomes 9, slot 9 is rewritten, and the counter returns to 10.
    /// </summary>
    private void TakeSnapshotFixedUpdate()
    {
        if (initPositions == null)
        {
            initPositions = new Vector3[TimeKeeper.MAX_SNAPSHOTS];
            initRotation = new Quaternion[TimeKeeper.MAX_SNAPSHOTS];
            initVelocity = new Vector3[TimeKeeper.MAX_SNAPSHOTS];
            initAngularVelocity = new Vector3[TimeKeeper.MAX_SNAPSHOTS];
            initUseGravity = new bool[TimeKeeper.MAX_SNAPSHOTS];
            initForceFieldIsActive = new bool[TimeKeeper.MAX_SNAPSHOTS];
            initWasDestroyedByForceField = new bool[TimeKeeper.MAX_SNAPSHOTS];
            initIsTrigger = new bool[TimeKeeper.MAX_SNAPSHOTS];
            initSpawnedNewMeteorByStrongBlock = new bool[TimeKeeper.MAX_SNAPSHOTS];
            initWasCollision = new bool[TimeKeeper.MAX_SNAPSHOTS];
            initWasCollisionWithVoxels = new bool[TimeKeeper.MAX_SNAPSHOTS];
            initIsFlying = new bool[TimeKeeper.MAX_SNAPSHOTS];
            initCollisionPositionSet = new bool[TimeKeeper.MAX_SNAPSHOTS];
        }

        if (snapshotCounter >= TimeKeeper.MAX_SNAPSHOTS)
        {
            snapshotCounter = TimeKeeper.MAX_SNAPSHOTS - 1;
        }

        initPositions[snapshotCounter] = transform.position;
        initRotation[snapshotCounter] = transform.rotation;
        initVelocity[snapshotCounter] = rigidbody.velocity;
        initAngularVelocity[snapshotCounter] = rigidbody.angularVelocity;
        initUseGravity[snapshotCounter] = rigidbody.useGravity;
        // Stores the deferred trigger mode rather than the collider's current value, so a revert
        // restores the mode the ball should have after approach.
        initIsTrigger[snapshotCounter] = isTriggerOriginal;
        initSpawnedNewMeteorByStrongBlock[snapshotCounter] = spawnedNewMeteorByStrongBlock;
        initWasCollision[snapshotCounter] = wasCollision;
        initWasCollisionWithVoxels[snapshotCounter] = wasCollisionWithVoxels;
        initIsFlying[snapshotCounter] = isFlying;
        initCollisionPositionSet[snapshotCounter] = collisionPositionSet;

        // The force-field state is written only when a field exists; otherwise the slot keeps its
        // default of false.
        if (forceField != null)
        {
            initForceFieldIsActive[snapshotCounter] = forceField.gameObject.activeSelf;
        }
        initWasDestroyedByForceField[snapshotCounter] = wasDestroyedByForceField;

        snapshotCounter++;
    }

    /// <summary>
    /// Defers recording to the next FixedUpdate, so the snapshot is taken in step with physics.
    /// </summary>
    public override void TakeSnapshot()
    {
        takeSnapshotInFixedUpdate = true;
    }

    private void DebugMeteor()
    {
    }

    /// <summary>
    /// Visible half of a rewind: it stops the body, turns it into a trigger without gravity, and
    /// tweens it back over 0.12 s per leg to the latest snapshot's position. The state itself is
    /// restored later by RevertSnapshot, reached through OnMoveToPositionComplete and FixedUpdate.
    /// </summary>
    public override void MoveToLastPosition()
    {
        // With no snapshots, a ball still in its spawn animation is unregistered and destroyed;
        // any other ball is left untouched.
        if (snapshotCounter == 0)
        {
            if (isBallBeingSpawned)
            {
                WeaponsManager.Get().RemoveInitWeaponsSpawnedWeapon(this);
                Destroy(gameObject);
            }
            
            return;
        }

        // A force-field ball that was intact at the last snapshot gets back its field, its scale
        // of 3 and its glow, and any running light fade is cancelled.
        if (isForceFieldBall && !initWasDestroyedByForceField[snapshotCounter - 1])
        {
            forceField.gameObject.SetActive(initForceFieldIsActive[snapshotCounter - 1]);
            wasDestroyedByForceField = initWasDestroyedByForceField[snapshotCounter - 1];
            Vector3 scale = Vector3.one*3;
            transform.DOScale(scale, .1f);
            if (particleGlow != null)
            {
                particleGlow.DOKill();
                if (light != null)
                {
                    light.DOKill();
                }
                particleGlow.gameObject.SetActive(true);
            }             
        }
        
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;

        // Set before the move, so the trigger and collision handlers ignore contacts made along
        // the rewind path.
        isRevertingSnapshot = true;
        collider.isTrigger = true;
        rigidbody.useGravity = false;



        Sequence seq = DOTween.Sequence();

        // When rewinding the only snapshot after a hit, the ball first returns to the recorded hit
        // point, then takes the leg below.
        if (collisionPositionSet && snapshotCounter == 1)
        {
            seq.Append(transform.DOMove(collisionPosition, .12f));
        }

        // Same position rule as RevertSnapshot. With more than one snapshot and no hit position in
        // the latest, the target is the launch point; otherwise it is the stored position.
        // Example: counter 3 with slot 2 having no hit position goes to initPosition.
        if (snapshotCounter > 1 && !initCollisionPositionSet[snapshotCounter-1])
        {
            seq.Append(transform.DOMove(initPosition, .12f));
        }
        else
        {
            seq.Append(transform.DOMove(initPositions[snapshotCounter - 1], .12f));
        }
        

        // The rotation tween runs alongside the sequence for the same 0.12 s; it is not part of
        // the sequence.
        transform.DOLocalRotateQuaternion(initRotation[snapshotCounter - 1], .12f);
        seq.OnComplete(OnMoveToPositionComplete);

        seq.Play();

    }

    private void OnMouseUp()
    {
    }

    /// <summary>
    /// Hands the state restore to FixedUpdate and slows time for the replay.
    /// </summary>
    private void OnMoveToPositionComplete()
    {
        revertInFixedUpdate = true;
        TimeKeeper.Get().SlowDownTimeScaleOnRevert();
    }

    private IEnumerator WaitWithRevert(float time)
    {
        yield return new WaitForSeconds(time);
        TimeKeeper.Get().SlowDownTimeScaleOnRevert();
        revertInFixedUpdate = true;
    }

    /// <summary>
    /// Restores the latest snapshot into the transform, rigidbody and flags, then pops it by
    /// decrementing snapshotCounter. Popping the last snapshot unregisters and destroys the ball
    /// through OnRevertComplete. Otherwise a ball sitting back at initPosition is relaunched on the
    /// next FixedUpdate.
    /// </summary>
    public override void RevertSnapshot()
    {
        // Stops any rigidbody DOMove, such as the force-field wall approach, so it cannot keep
        // moving the restored ball.
        rigidbody.DOKill();
        if (snapshotCounter > 1 && !initCollisionPositionSet[snapshotCounter - 1])
        {
            transform.position = initPosition;
        }
        else
        {
            transform.position = initPositions[snapshotCounter - 1];
        }

        
        // A force-field ball that is intact and aimed at a wall is relaunched toward it, except
        // when restoring slot 0.
        if (isForceFieldBall && !initWasDestroyedByForceField[snapshotCounter - 1] &&
            isGoingToHitForceFieldWall &&  snapshotCounter-1 !=0)
        {
            shoot = true;
        }
        transform.rotation = initRotation[snapshotCounter - 1];
        rigidbody.velocity = initVelocity[snapshotCounter - 1];
        collisionPositionSet = initCollisionPositionSet[snapshotCounter - 1];
        rigidbody.angularVelocity = initAngularVelocity[snapshotCounter - 1];
        rigidbody.useGravity = initUseGravity[snapshotCounter - 1];
        collider.isTrigger = initIsTrigger[snapshotCounter - 1];
        spawnedNewMeteorByStrongBlock = initSpawnedNewMeteorByStrongBlock[snapshotCounter - 1];
        wasCollision = initWasCollision[snapshotCounter - 1];
        wasCollisionWithVoxels = initWasCollisionWithVoxels[snapshotCounter - 1];
        isFlying = initIsFlying[snapshotCounter - 1];


        // Removes the ball from the camera's flying count on every revert; relaunching through
        // shoot does not add it back.
        CameraTopDownRotator.Get().RemoveFlyingBall();
        DebugMeteor();
        snapshotCounter--;

        if (snapshotCounter < 0)
        {
            snapshotCounter = 0;
        }

        if (snapshotCounter == 0)
        {
            WeaponsManager.Get().RemoveInitWeaponsSpawnedWeapon(this);
            OnRevertComplete();
        }
        else if (initPosition == transform.position)
        {
            shoot = true;
        }

        isRevertingSnapshot = false;
    }

    /// <summary>
    /// Decrements the on-screen weapon counter unless the annihilator trigger already did, then
    /// destroys the ball.
    /// </summary>
    private void OnRevertComplete()
    {
        if (!weaponDecremented)
        {
            WeaponsManager.Get().DecrementWeaponsOnScreenCounter();
        }
        Destroy(gameObject);
    }

    private void Update()
    {
    }



    /// <summary>
    /// Must be called before Fire, because Fall reads the flag to choose mass, color and field.
    /// Passing false clears the flag but leaves weaponType unchanged.
    /// </summary>
    public void SetForceFieldBall(bool state)
    {
        if (state)
        {
            weaponType = EWeaponType.METEOR_FORCE_FIELD;
        }
        isForceFieldBall = state;
    }

    /// <summary>
    /// Same contract as SetForceFieldBall: call it before Fire; false leaves weaponType as it was.
    /// </summary>
    public void SetSuperBall(bool state)
    {
        if (state)
        {
            weaponType = EWeaponType.SUPERBALL;
        }
        isSuperBall = state;
    }

    /// <summary>
    /// Sets up and starts the launch: heavy mass with sleeping disabled, variant colors and field,
    /// and launch velocity. Sweep tests supply distanceToCollision, farthestDistanceToVoxel and any
    /// wall target. The ball then scales from zero to 4.2 and back to 3 over 0.1 s, ends in
    /// ReleaseTheBall, and requests a snapshot. The velocity uses the field detectedDirection set
    /// by Init.
    /// </summary>
    public void Fall(EBlockSides detectedShotDirection)
    {
        isBallBeingSpawned = true;

        fallSpeed = 90f;
        rigidbody.mass = 1000f;
        // A sleep threshold of 0 keeps the body awake, so velocities set later always take effect.
        rigidbody.sleepThreshold = 0f;
        if (isSuperBall)
        {
            rigidbody.mass = 99999f;
            Color color = ColorHelper.hexToColor(ColorConfig.Weapon.SUPERBALL);
            meshColorScript.SetColor(color);
            fallSpeed = 80f;
            if (light != null)
            {
                light.color = color;
            }
        }

        if (isForceFieldBall)
        {
            forceField = Instantiate(WeaponsManager.Get().meteorForceFieldPrefab);
            forceField.position = transform.position;
            forceField.SetParent(transform);
            forceField.localPosition = Vector3.zero;

            Color color = ColorHelper.hexToColor(ColorConfig.Voxel.BLINK_BY_FORCE_FIELD);
            if (light != null)
            {
                light.color = color;
            }
            gameObject.AddComponent<Exploder.ExploderOption>();
            rigidbody.mass = 99999f;

            meshColorScript.SetColor(color);
            fallSpeed = 80f;
        }

        RaycastHit sweepHit;
        bool hit = false;

        // Spawned meteors keep the negated velocity their Init assigned.
        if (!isSpawnedByMeteor)
        {
            calculatedVelocity = TouchAimScript.GetDirectionVectorFromDetectedSide(detectedDirection) * fallSpeed;
        }


        // Sweeps 100 units along the launch direction, ignoring triggers. The nearest hit not
        // tagged Meteor gives distanceToCollision, and the farthest voxel hit gives
        // farthestDistanceToVoxel. Example: a voxel at 12, the floor at 20 and a voxel at 25 yield
        // 12 and 25.
        RaycastHit[] hits = rigidbody.SweepTestAll(calculatedVelocity.normalized, 100, QueryTriggerInteraction.Ignore);
        float nearestHitDistance = 1000;
        for (int i = 0; i < hits.Length; i++)
        {
            if (!hits[i].transform.CompareTag("Meteor"))
            {
                if (hits[i].distance <= nearestHitDistance)
                {
                    hit = true;
                    distanceToCollision = hits[i].distance;
                    nearestHitDistance = hits[i].distance;
                }
            }

            if (hits[i].transform.CompareTag(VoxelBlock.TAG))
            {
                if (hits[i].distance >= farthestDistanceToVoxel)
                {
                    farthestDistanceToVoxel = hits[i].distance;
                }
            }
        }

        rigidbody.SweepTest(calculatedVelocity.normalized, out sweepHit, 100);

        // If the first swept obstacle is the floor, the ball is raised by that distance plus 3 and
        // swept again, so the distance is measured from the raised start. Example: the floor at 18
        // raises the ball 21 units.
        if (hit && sweepHit.transform.CompareTag("Floor"))
        {
            transform.position = new Vector3(transform.position.x,
                transform.position.y + distanceToCollision + 3, transform.position.z);
            if (rigidbody.SweepTest(calculatedVelocity.normalized, out sweepHit, 100))
            {
                hit = true;
                distanceToCollision = sweepHit.distance;
            }
        }

        // Force-field balls look for the nearest wall that is not destroyed; its hit point becomes
        // FixedUpdate's DOMove target.
        if (IsForceFieldBall())
        {
            RaycastHit[] hitsArr = rigidbody.SweepTestAll(calculatedVelocity.normalized, 100, QueryTriggerInteraction.Ignore);
            float minDistance = 1000;
            for (int i = 0; i < hitsArr.Length; i++)
            {
                if (hitsArr[i].transform.CompareTag("ForceFieldWall") 
                && hitsArr[i].distance <= minDistance
                 && !hitsArr[i].transform.GetComponent<ForceWallScript>().IsDestroyed())
                {
                    minDistance = hitsArr[i].distance;
                    isGoingToHitForceFieldWall = true;
                    forceFieldWallCollisionTarget = hitsArr[i].point;
                }
            }
        }

        transform.localScale = Vector3.zero;

        float meteorScale = 3;
        Transform appearEffect = Instantiate(appearEffectPrefab);
        appearEffect.localPosition = Vector3.zero;
        appearEffect.position = transform.position;

        // Run by the weapons manager, so a meteor removed within the second still clears its effect.
        WeaponsManager.Get().StartCoroutine(DestroyAppearEffect(1, appearEffect));

        Sequence seq = DOTween.Sequence();


        seq.Append(transform.DOScale(Vector3.one * meteorScale * 1.4f, 0.05f));

        seq.Append(transform.DOScale(Vector3.one * meteorScale, 0.05f));

        seq.OnComplete(ReleaseTheBall);

        // Both variants approach as triggers. Only the deferred mode differs: force-field balls
        // stay triggers after approach, and other balls become solid.
        if (isForceFieldBall)
        {
            isTriggerOriginal = true;
            collider.isTrigger = true;
        }
        else
        {
            isTriggerOriginal = false;
            collider.isTrigger = true;
        }

        // The snapshot is recorded at the next FixedUpdate, before release.
        TakeSnapshot();
    }

    /// <summary>
    /// Uses real time, so a slowed time scale does not delay removing the appear effect.
    /// </summary>
    private IEnumerator DestroyAppearEffect(float time, Transform toDestroy)
    {
        yield return new WaitForSecondsRealtime(time);
        Destroy(toDestroy.gameObject);
    }

    /// <summary>
    /// Runs at the end of the scale-in. It spins the ball, attaches the variant trail, picks up the
    /// trail's light, and sets shoot so FixedUpdate launches it. Z sides spin about X and X sides
    /// about Z; other sides keep +X. The 700 magnitude is capped by maxAngularVelocity of 7, so
    /// mainly the axis and sign matter.
    /// </summary>
    private void ReleaseTheBall()
    {
        float magnitude = 700f;

        Vector3 angularVelocity = new Vector3(magnitude, 0, 0);
        switch (detectedDirection)
        {
            case EBlockSides.Z_FORWARD:
                angularVelocity = new Vector3(-magnitude, 0, 0);
                break;
            case EBlockSides.Z_BACKWARD:
                angularVelocity = new Vector3(magnitude, 0, 0);
                break;
            case EBlockSides.X_FORWARD:
                angularVelocity = new Vector3(0, 0, magnitude);
                break;
            case EBlockSides.X_BACKWARD:
                angularVelocity = new Vector3(0, 0, -magnitude);
                break;
        }

        // The spin axis turns with camera yaw minus 45. Example: a yaw of 135 rotates it 90
        // degrees about Y, turning (-700,0,0) into (0,0,700).
        float eulerAnglesY = Camera.main.transform.eulerAngles.y - 45;
        angularVelocity = Quaternion.Euler(0, eulerAnglesY, 0) * angularVelocity;
        rigidbody.maxAngularVelocity = 7f;
        rigidbody.angularVelocity = angularVelocity;

        Transform trailPrefab = trailPrefabNormal;
        // Super takes precedence over force field when choosing the trail.
        if (isSuperBall)
        {
            trailPrefab = trailPrefabSuperBall;
        }
        else if (isForceFieldBall)
        {
            trailPrefab = trailPrefabForceFieldBall;
        }
        particleGlow = Instantiate(trailPrefab);
        particleGlow.SetParent(transform);
        particleGlow.localPosition = Vector3.zero;

        // The trail's child light becomes the ball's light, later used by FadeLightOut and the
        // annihilator handler.
        light = particleGlow.GetComponentInChildren<Light>();
        shoot = true;

        CameraTopDownRotator.Get().AddFlyingBall();
        isBallBeingSpawned = false;
    }

    /// <summary>
    /// Returns a point 30 units from aimingVoxelPosition on the side set by the shot direction,
    /// with the offset rotated by camera yaw minus 45. Example: yaw 45, X_BACKWARD and a voxel at
    /// (0,0,0) give (30,0,0). Y sides are unaffected by the rotation, and unlisted sides return the
    /// voxel position itself.
    /// </summary>
    public static Vector3 DetectSphereShootingPosition(EBlockSides detectedShotDirection, Vector3 aimingVoxelPosition)
    {
        Vector3 addPosition = Vector3.zero;
        float distance = 30;
        switch (detectedShotDirection)
        {
            case EBlockSides.X_BACKWARD:
                addPosition = Vector3.right * distance;
                break;
            case EBlockSides.X_FORWARD:
                addPosition = Vector3.left * distance;
                break;
            case EBlockSides.Z_BACKWARD:
                addPosition = Vector3.forward * distance;
                break;
            case EBlockSides.Z_FORWARD:
                addPosition = Vector3.back * distance;
                break;
            case EBlockSides.Y_BACKWARD:
                addPosition = Vector3.down * distance;
                break;
            case EBlockSides.Y_FORWARD:
                addPosition = Vector3.up * distance;
                break;
        }

        float eulerAnglesY = Camera.main.transform.eulerAngles.y - 45;
        addPosition = Quaternion.Euler(0, eulerAnglesY, 0) * addPosition;
        addPosition = addPosition + aimingVoxelPosition;

        return addPosition;
    }

    /// <summary>
    /// Makes the line fully transparent, fades it to opaque over duration, then chains FadeLineOut
    /// over 0.2 s, which destroys the line when it finishes. A null line is ignored.
    /// </summary>
    private void FadeLineIn(VectorLine vectorLine, float duration)
    {
        if (vectorLine != null)
        {
            DOTween.Kill(vectorLine.color);
            Color tmp = vectorLine.color;
            tmp.a = 0;
            vectorLine.color = tmp;
            DOTween.ToAlpha(() => vectorLine.color, x => vectorLine.color = x, 1, duration).OnComplete(() => FadeLineOut(vectorLine, 0.2f));
        }
    }

    private void FadeLineOut(VectorLine vectorLine, float duration)
    {
        if (vectorLine != null)
        {
            DOTween.Kill(vectorLine.color);
            DOTween.ToAlpha(() => vectorLine.color, x => vectorLine.color = x, 0, duration).OnComplete(() => OnLineFadeOutComplete(vectorLine));
        }
    }

    private void OnLineFadeOutComplete(VectorLine vectorLine)
    {
        VectorLine.Destroy(ref vectorLine);
    }

    /// <summary>
    /// Places a follow-up ball for a shooter hit. Velocity is the shooter's, reversed. The ball
    /// goes beyond hitPosition along the direction from initPositionIn, 30 units plus the gap from
    /// hitPosition to the first voxel block found looking back toward the hit. Example: a gap of 6
    /// places it 36 units beyond the hit. A line from the hit to the new launch point fades in and
    /// out.
    /// </summary>
    public void InitByShooter(Vector3 initPositionIn, Vector3 shooterVelocity, Vector3 hitPosition)
    {
        isSpawnedByMeteor = true;
        
        calculatedVelocity = shooterVelocity*-1;

        Vector3 normalizedDir = (hitPosition - initPositionIn).normalized;
        Vector3 addOffset = normalizedDir * 30;

        transform.position = hitPosition + addOffset;

        Vector3 firstVoxelBlockPosition = TouchAimScript.Get()
            .GetFirstVoxelBlockPosition(rigidbody, transform.position, (normalizedDir * -1));
        float distanceToBlock = Vector3.Distance(hitPosition, firstVoxelBlockPosition);

        transform.position = transform.position + normalizedDir * distanceToBlock;


        // initPosition is set only after both offsets, so the line and later distance checks use
        // the final launch point.
        initPosition = transform.position;
        rigidbody.useGravity = false;

        Color color = ColorHelper.hexToColor(ColorConfig.Voxel.STRONG);

        VectorLine line3D = VectorLine.SetLine3D(color, new[] { hitPosition, initPosition });
        line3D.layer = LayerMask.NameToLayer("VectorLines");
        line3D.rectTransform.GetComponent<Renderer>().
            sortingLayerName = "Lines";
        line3D.rectTransform.GetComponent<Renderer>().
            sortingOrder = -8;
        // Uses the aim line's material and texture, so this line looks like the aim line.
        line3D.material = TouchAimScript.Get().aimLineMaterial;
        line3D.texture = TouchAimScript.Get().aimLineTexture;
        line3D.SetWidth(5f);
        line3D.Draw3D();

        FadeLineIn(line3D, 0.5f);

    }

    /// <summary>
    /// Same placement as InitByShooter, measured from the spawning meteor's launch point and based
    /// on its reversed velocity. It also copies the touched voxel and flips the side, which
    /// ReleaseTheBall uses for the spin axis.
    /// </summary>
    public void Init(Meteor spawningMeteor, Vector3 hitPosition)
    {
        isSpawnedByMeteor = true;
        calculatedVelocity = spawningMeteor.calculatedVelocity * -1;

        touchedVoxel = spawningMeteor.touchedVoxel;
        detectedDirection = SideHelper.GetOppositeSide(spawningMeteor.detectedDirection);

        Vector3 normalizedDir = (hitPosition - spawningMeteor.initPosition).normalized;
        Vector3 addOffset = normalizedDir*30;

        transform.position = hitPosition + addOffset;
        Vector3 firstVoxelBlockPosition = TouchAimScript.Get()
            .GetFirstVoxelBlockPosition(rigidbody, transform.position, (normalizedDir * -1));
        float distanceToBlock = Vector3.Distance(hitPosition, firstVoxelBlockPosition);

        transform.position = transform.position + normalizedDir * distanceToBlock;


        initPosition = transform.position;
        rigidbody.useGravity = false;

        Color color = ColorHelper.hexToColor(ColorConfig.Voxel.STRONG);

        VectorLine line3D = VectorLine.SetLine3D(color, new[] { hitPosition, initPosition });
        line3D.layer = LayerMask.NameToLayer("VectorLines");
        line3D.rectTransform.GetComponent<Renderer>().
            sortingLayerName = "Lines";
        line3D.rectTransform.GetComponent<Renderer>().
            sortingOrder = -8;
        line3D.material = TouchAimScript.Get().aimLineMaterial;
        line3D.texture = TouchAimScript.Get().aimLineTexture;
        line3D.SetWidth(5f);
        line3D.Draw3D();
        FadeLineIn(line3D, 0.5f);
    }

    /// <summary>
    /// Places a player-fired ball 30 units off the touched voxel, on the side set by the shot
    /// direction. If WakeUpObjectsAhead returns a nonzero point, the ball is re-anchored to it
    /// first. The start is then shifted against the shot direction by the distance from the touched
    /// voxel to the first voxel block found along it. Nothing launches until Fire.
    /// </summary>
    public void Init(Transform touchedVoxelIn, EBlockSides detectedDirectionIn)
    {
        touchedVoxel = touchedVoxelIn;
        detectedDirection = detectedDirectionIn;

        Vector3 directionVectorFromDetectedSide = TouchAimScript.GetDirectionVectorFromDetectedSide(detectedDirectionIn);
        Vector3 shootingPosition = DetectSphereShootingPosition(detectedDirectionIn, touchedVoxelIn.transform.position);
        Vector3 positionFromWakeUp = TouchAimScript.Get()
            .WakeUpObjectsAhead(shootingPosition, directionVectorFromDetectedSide);
        if (positionFromWakeUp != Vector3.zero)
        {
            shootingPosition = DetectSphereShootingPosition(detectedDirectionIn, positionFromWakeUp);
        }

        Vector3 firstVoxelBlockPosition = TouchAimScript.Get()
            .GetFirstVoxelBlockPosition(rigidbody, shootingPosition, directionVectorFromDetectedSide);
        float distanceToBlock =
            Vector3.Distance(touchedVoxelIn.transform.position, firstVoxelBlockPosition);

        shootingPosition = shootingPosition + (directionVectorFromDetectedSide.normalized * -distanceToBlock);

        transform.position = shootingPosition;
        initPosition = shootingPosition;
        rigidbody.useGravity = false;

    }

    /// <summary>
    /// End of the wall DOMove: an intact meteor spawned from another continues with its stored
    /// velocity; other balls get no new velocity here.
    /// </summary>
    private void OnArriveToForceWall()
    {
        if ( !wasDestroyedByForceField && isSpawnedByMeteor)
        {
            rigidbody.velocity = calculatedVelocity;
        }
    }

    /// <summary>
    /// Runs a pending revert, then a pending snapshot, then a pending launch, then per-step checks.
    /// Because the revert comes first, a step with both flags set records the restored state.
    /// </summary>
    private void FixedUpdate()
    {
        if (revertInFixedUpdate)
        {
            RevertSnapshot();
            revertInFixedUpdate = false;
        }

        if (takeSnapshotInFixedUpdate)
        {
            TakeSnapshotFixedUpdate();
            takeSnapshotInFixedUpdate = false;
        }

        if (shoot)
        {
            MasterAudio.PlaySound("ball_flying_2");
            shoot = false;
            isFlying = true;

            if (isGoingToHitForceFieldWall && IsForceFieldBall())
            {
                if (!forceFieldCollisionTargetRecalculated)
                {
                    // The wall target is pulled 1.3 units back toward the launch point, so the
                    // ball stops just short of the hit point. Example: a target 20 units out ends
                    // up 18.7 units out.
                    forceFieldWallCollisionTarget -= (forceFieldWallCollisionTarget - initPosition).normalized * 1.3f;
                    forceFieldCollisionTargetRecalculated = true;
                }
             
                
                rigidbody.DOKill();
                float duration = 1f;
                // The tween takes 1 s, or 2 s beyond 30 units. It runs linearly on unscaled time,
                // so slow motion does not stretch the approach.
                if (Vector3.Distance(forceFieldWallCollisionTarget, initPosition) > 30)
                {
                    duration = 2f;
                }
                rigidbody.DOMove(forceFieldWallCollisionTarget, duration).SetEase(Ease.Linear).SetUpdate(UpdateType.Normal, true).OnComplete(OnArriveToForceWall);
            }
            else
            {
                rigidbody.velocity = calculatedVelocity;
            }
        }


        // Until the ball touches a voxel, a 10-unit look-ahead that includes triggers sets
        // annihilated voxels' mass to 0.01. The scan stops at the first non-strong voxel once
        // there are 5 or more hits.
        if (!wasCollisionWithVoxels)
        {
            RaycastHit[] hits = rigidbody.SweepTestAll(calculatedVelocity.normalized, 10, QueryTriggerInteraction.Collide);
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].transform.CompareTag(VoxelBlock.TAG))
                {
                    if (
                        !hits[i].transform.GetComponent<VoxelBlock>().GetVoxelBlockConfig().type.Equals(EVoxelBlockType.STRONG) &&
                        hits.Length>=5)
                    {
                        break;
                    }

                    if (hits[i].transform.GetComponent<VoxelBlock>().IsAnnihilated())
                    {
                        StartCoroutine(hits[i].transform.GetComponent<VoxelBlock>().ChangeStrongVoxelMassTo(0.01f, 0));
                    }
                }
            }
        }

        // A force-field ball with no wall ahead leaves the camera's flying count once it has
        // traveled farthestDistanceToVoxel.
        if (isForceFieldBall && !flyingBallRemoved && !isGoingToHitForceFieldWall)
        {
            float distance = Vector3.Distance(transform.position, initPosition);
            
            if (distance >= farthestDistanceToVoxel)
            {
                CameraTopDownRotator.Get().RemoveFlyingBall();
                flyingBallRemoved = true;
            }
        }

        // With a wall ahead, that happens at 110% of the distance to the target: a target 20 units
        // away releases it at 22.
        if (isForceFieldBall && !flyingBallRemoved && isGoingToHitForceFieldWall)
        {
            float distance = Vector3.Distance(transform.position, initPosition);
            if (distance >= (Vector3.Distance(initPosition,forceFieldWallCollisionTarget)*1.1f))
            {
                CameraTopDownRotator.Get().RemoveFlyingBall();
                flyingBallRemoved = true;
            }
        }


        // At 70% of distanceToCollision (28 of 40, for example) the collider takes its deferred
        // trigger mode and time slows. This runs once per launch, because isFlying is cleared.
        if (isFlying && !wasCollision && Vector3.Distance(transform.position, initPosition) >= distanceToCollision * 0.7f)
        {

            isFlying = false;

            collider.isTrigger = isTriggerOriginal;

            TimeKeeper.Get().SlowdownTimeScale(false, false);
        }

    }

    /// <summary>
    /// Sets the side-derived velocity, and tweens the time scale to 0.4 and the fixed step to 0.06
    /// over 0.3 s.
    /// </summary>
    private void OnArriveToCollisionPoint()
    {
        rigidbody.velocity = TouchAimScript.GetDirectionVectorFromDetectedSide(detectedDirection) * fallSpeed;

        DOTween.To(() => Time.timeScale, x => Time.timeScale = x, 0.4f, .3f);
        DOTween.To(() => Time.fixedDeltaTime, x => Time.fixedDeltaTime = x, 0.06f, .3f);
    }

    private IEnumerator SlowdownTimescaleCO()
    {
        yield return new WaitForSeconds(0.15f);
    }

    private IEnumerator TimeStampCooldownCO()
    {
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Plays the charge sound and starts Fall; SetSuperBall or SetForceFieldBall must be called
    /// before this.
    /// </summary>
    public override void Fire()
    {
        MasterAudio.PlaySound("ball_charge", 1f, 0.3f);
        Fall(detectedDirection);
    }


    /// <summary>
    /// Handles trigger contacts. A force-field ball with no prior collision destroys voxels it
    /// passes and records the position; on a force-field wall it removes itself and explodes the
    /// wall. Any ball can spawn a follow-up from a strong voxel. After its first collision, an
    /// annihilator contact decrements the weapon counter once and checks for game over.
    /// </summary>
    private void OnTriggerEnter(Collider colliderIn)
    {
        if (isRevertingSnapshot)
        {
            return;
        }

        if (!wasCollision && isForceFieldBall)
        {
            if (colliderIn.transform.CompareTag(VoxelBlock.TAG))
            {
                colliderIn.transform.GetComponent<VoxelBlock>().DestroyByForceField(false);
                collisionPosition = transform.position;
                collisionPositionSet = true;
            }

            if (colliderIn.transform.CompareTag("ForceFieldWall"))
            {
                DestroyOnForceFieldCollision();
                colliderIn.transform.GetComponent<ForceWallScript>().Explode();
            }
        }

        TryToSpawnByStrongVoxelBlock(colliderIn.transform, transform.position);

        if (!weaponDecremented)
        {
            if (wasCollision)
            {
                if (colliderIn.CompareTag("Annihilator"))
                {
                    WeaponsManager.Get().DecrementWeaponsOnScreenCounter();

                    if (light != null)
                    {
                        // ForceVertex mode is skipped at level finish, but the culling-mask change
                        // below always applies.
                        if (!CameraTopDownRotator.Get().isLevelFinish)
                        {
                            light.renderMode = LightRenderMode.ForceVertex;
                        }

                          light.cullingMask |= 1 << LayerMask.NameToLayer("Default");
                        
                    }

                    weaponDecremented = true;
                    SolutionManager.Get().CheckGameOver();
                }
            }
        }
    }

    /// <summary>
    /// Records the wall hit point for rewinds, hides the ball, and removes it from the camera's
    /// flying count.
    /// </summary>
    public void DestroyOnForceFieldCollision()
    {
        collisionPosition = transform.position;
        collisionPositionSet = true;

        DestroyAfterForceFieldUse();
        CameraTopDownRotator.Get().RemoveFlyingBall();
        flyingBallRemoved = true;
    }

    /// <summary>
    /// Marks the ball as collided and consumed, stops it, and shrinks it to zero after a short
    /// punch. The object stays alive, so a rewind can restore it. It needs particleGlow, which
    /// ReleaseTheBall creates.
    /// </summary>
    public void DestroyAfterForceFieldUse()
    {
        wasCollision = true;
        wasDestroyedByForceField = true;
        rigidbody.velocity = Vector3.zero;
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOPunchScale(Vector3.one*1.1f, 0.05f, 0, 0));
        seq.Append(transform.DOScale(Vector3.zero, 0.1f));
        seq.Play();

        particleGlow.gameObject.SetActive(false);
    }

    public bool WasDestroyedByForceField()
    {
        return wasDestroyedByForceField;
    }

    /// <summary>
    /// Waits 0.05 s, then starts ActivateObjectBack, which after another 0.05 s reactivates the
    /// object at zero scale.
    /// </summary>
    private IEnumerator ExplodeAfterForceFieldUse()
    {
        yield return new WaitForSeconds(0.05f);
        StartCoroutine(ActivateObjectBack());
    }

    private IEnumerator ActivateObjectBack()
    {
        yield return new WaitForSeconds(0.05f);
        gameObject.SetActive(true);
        transform.localScale = Vector3.zero;
    }


    /// <summary>
    /// Collection feedback: a punch, whose callback starts a 90-degree turn on each axis while the
    /// sequence shrinks the ball to zero. After that the object is deactivated.
    /// </summary>
    private void AnimateCollection()
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOPunchScale(Vector3.one * 0.3f, .1f, 0, 0).OnComplete(StartRotateOut));
        seq.Append(transform.DOScale(Vector3.zero, 0.1f));
        seq.OnComplete(OnAnimateCollectionComplete);

        seq.Play();
    }

    private void StartRotateOut()
    {
        transform.DORotate(new Vector3(transform.eulerAngles.x + 90, transform.eulerAngles.y + 90,
            transform.eulerAngles.z + 90), 0.09f);
    }

    private void OnAnimateCollectionComplete()
    {
        gameObject.SetActive(false);

    }

    /// <summary>
    /// Fades the trail light to zero over time. ScaleGlowDown then shrinks the glow over 0.3 s, and
    /// DestroyGlow destroys it 0.05 s later. Nothing happens without a glow or a child light.
    /// </summary>
    public override void FadeLightOut(float time)
    {
        if (particleGlow != null && particleGlow.transform != null 
            && particleGlow.transform.GetComponentInChildren<Light>() != null)
        {
            particleGlow.transform.GetComponentInChildren<Light>().DOKill();
            particleGlow.transform.GetComponentInChildren<Light>().
                DOIntensity(0, time).
                OnComplete(ScaleGlowDown).
                 OnUpdate(() => 
        { 
            OnParticleGlowLightUpdate(particleGlow.transform.GetComponentInChildren<Light>()); 
        });
        }


    }

    private void OnParticleGlowLightUpdate(Light light)
    {
    }

    /// <summary>
    /// Leaving a wedge sends the ball along the wedge's up axis at the launch speed, whatever speed
    /// it had. Example: a launch speed of 90 gives 90 along up.
    /// </summary>
    private void OnCollisionExit(Collision collision)
    {
        if (collision.transform.CompareTag("Wedge"))
        {
            rigidbody.velocity = collision.transform.up * calculatedVelocity.magnitude;
        }
    }
    /// <summary>
    /// Handles solid contacts in order. The first floor contact fades the light. Wall and
    /// inside-sphere impacts play sounds above speed thresholds. A collectible hit by a meteor is
    /// collected and returns early. Voxel contacts play type-based sounds on the first collision. A
    /// strong voxel may spawn a follow-up. The first collision records the hit and enables gravity.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (isRevertingSnapshot) return;
        if (!wasOnTheFloor && collision.transform.CompareTag("Floor"))
        {
            wasOnTheFloor = true;
            FadeLightOut(0.2f);
        }

        if (collision.transform.CompareTag("ForceFieldWall"))
        {
            // A sqrMagnitude of 200 is a relative speed of about 14.1; the inside-sphere check at
            // 700 is about 26.5.
            if (collision.relativeVelocity.sqrMagnitude > 200)
            {
                MasterAudio.PlaySound("node_aimed", 0.25f,0.7f);
                MasterAudio.PlaySound("impact_fail", 0.2f,0.7f);
                MasterAudio.PlaySound("ff_anihilate_voxels", 0.4f, 0.5f);
            }
        }

        if (collision.transform.CompareTag("InsideSphere") && meshRenderer.isVisible)
        {
            if (collision.relativeVelocity.sqrMagnitude > 700)
            {
                if (!isSuperBall && !isForceFieldBall)
                {
                    MasterAudio.PlaySound("impact_fail", 0.4f);
                }
                if (isSuperBall)
                {
                    MasterAudio.PlaySound("impact_fail", 0.5f);
                }
            }
        }

        // Collecting adds a METEOR image at scale 16 to that weapon's button and increments the
        // METEOR count. The return skips the hit handling below, and clearing isCollectible makes
        // collection happen only once.
        if (isCollectible)
        {
            if (collision.transform.CompareTag("Meteor"))
            {
                WeaponButtonScript weaponButton = WeaponButtonsManager.Get().GetWeaponButtonOfType(EWeaponType.METEOR);
                WeaponImageUI weaponImage = WeaponImageUI.CreateInstance(weaponButton.weaponImageUIPrefab);
                weaponImage.Init(EWeaponType.METEOR, true, null, weaponButton, 0);
                weaponImage.transform.SetParent(weaponButton.transform);
                weaponImage.isFirstWeapon = false;

                float scale = 16;
                weaponImage.transform.localScale = Vector3.one * scale;

                weaponButton.AddWeapon(weaponImage);
                AnimateCollection();
                WeaponsManager.Get().IncrementWeaponOfType(EWeaponType.METEOR);
                isCollectible = false;
                return;
            }
        }


        if (collision.collider.transform.CompareTag(VoxelBlock.TAG))
        {
            // From here on, FixedUpdate's voxel look-ahead stops.
            wasCollisionWithVoxels = true;
            if (!wasCollision)
            {
                if (
                    collision.collider.transform.GetComponent<VoxelBlock>().GetVoxelBlockConfig().type.Equals(
                        EVoxelBlockType.ULTRA_LIGHT))
                {
                    if (!isForceFieldBall)
                    {
                        MasterAudio.PlaySound("impact_success");
                    }

                    if (isSuperBall)
                    {
                        MasterAudio.PlaySound("impact_success_strong");
                    }
                }

                if (
                    collision.collider.transform.GetComponent<VoxelBlock>().GetVoxelBlockConfig().type.Equals(
                        EVoxelBlockType.LIGHT))
                {
                    MasterAudio.PlaySound("go_mad_voxels");
                    MasterAudio.PlaySound("impact_success");
                }

                if (
                    collision.collider.transform.GetComponent<VoxelBlock>().GetVoxelBlockConfig().type.Equals(
                        EVoxelBlockType.MEDIUM))
                {
                    if (!isSuperBall && !isForceFieldBall)
                    {
                        MasterAudio.PlaySound("impact_rip_slow");
                    }

                    if (isSuperBall)
                    {
                        MasterAudio.PlaySound("impact_success");
                    }
                }

                if (
                    collision.collider.transform.GetComponent<VoxelBlock>().GetVoxelBlockConfig().type.Equals(
                        EVoxelBlockType.STRONG))
                {
                    MasterAudio.PlaySound("impact_success");
                    MasterAudio.PlaySound("ff_anihilate_voxels");
                }

                if (
                    collision.collider.transform.GetComponent<VoxelBlock>().GetVoxelBlockConfig().type.Equals(
                        EVoxelBlockType.ULTRA_STRONG))
                {
                    if (!isSuperBall && !isForceFieldBall)
                    {
                        MasterAudio.PlaySound("impact_fail", 0.7f);
                    }

                    if (isSuperBall)
                    {
                        MasterAudio.PlaySound("impact_fail", 0.7f);
                        MasterAudio.PlaySound("impact_rip_slow");
                    }
                }
            }

            // This check sits outside the first-collision branch, so every contact with a LIGHT
            // voxel calls GoMadVoxels on its aim node.
            if (collision.collider.transform.GetComponent<VoxelBlock>().GetVoxelBlockConfig().type.Equals(
                EVoxelBlockType.LIGHT))
            {
                collision.collider.transform.GetComponent<VoxelBlock>().GetContainer().GetAimNode().GoMadVoxels();
            }
        }

        TryToSpawnByStrongVoxelBlock(collision.transform, transform.position);


        // First collision: gravity turns on and the hit point is recorded for rewinds.
        if (!wasCollision)
        {
            DebugMeteor();
            wasCollision = true;
            CameraTopDownRotator.Get().RemoveFlyingBall();
            flyingBallRemoved = true;
            collisionPositionSet = true;
            collisionPosition = transform.position;
            rigidbody.useGravity = true;

            // Super balls shake the camera twice as far (0.2 against 0.1); there is no shake while
            // touch is locked.
            if (!TouchAimScript.Get().touchLock)
            {
                if (isSuperBall)
                {

                    Camera.main.transform.DOKill(true);
                    Camera.main.transform.DOShakePosition(.15f, .2f, 5, 1, false, false);
                }
                else
                {
                    Camera.main.transform.DOKill(true);
                    Camera.main.transform.DOShakePosition(.15f, .1f, 5, 1, false, false);
                }
            }
        }
    }

    /// <summary>
    /// Spawns a follow-up meteor when this ball reaches a strong voxel whose aim node is not
    /// annihilated and whose block is not moving. It runs once per ball, since both contact
    /// handlers call it and the flag blocks a second spawn until a rewind. The new ball is placed
    /// from the aim node position instead of hitPosition, inherits both variant flags, is
    /// registered and fired at once.
    /// </summary>
    private void TryToSpawnByStrongVoxelBlock(Transform hitTransform, Vector3 hitPosition)
    {
        if (!spawnedNewMeteorByStrongBlock && hitTransform.CompareTag(VoxelBlock.TAG) 
        && hitTransform.GetComponent<VoxelBlock>().GetVoxelBlockConfig().type.Equals(EVoxelBlockType.STRONG)
        && !hitTransform.GetComponent<VoxelBlock>().GetContainer().GetAimNode().IsAnnihilated()
        && !hitTransform.GetComponent<VoxelBlock>().GetComponent<MovingRigidbodySwitch>().isMoving)
        {
            
            spawnedNewMeteorByStrongBlock = true;
            Meteor meteor = CreateInstance(WeaponsManager.Get().meteorPrefab);
            hitPosition = hitTransform.GetComponent<VoxelBlock>().GetContainer().GetAimNode().transform.position;
            meteor.Init(this, hitPosition);
            if (IsForceFieldBall())
            {
                meteor.SetForceFieldBall(true);
            }
            if (IsSuperBall())
            {
                meteor.SetSuperBall(true);
            }
            
            WeaponsManager.Get().AddNewSpawnedWeapon(meteor);
            meteor.Fire();
        }
    }
    /// <summary>
    /// Shooter variant with the same voxel checks. It has no once-per-ball flag, takes the
    /// force-field state from the caller, never sets super, and returns whether a meteor was
    /// spawned.
    /// </summary>
    public static bool TryToSpawnByStrongVoxelBlockFromShooter(Transform hitTransform, Vector3 hitPosition, Vector3 initPositionIn,
        Vector3 initVelocityIn, bool isForceFieldBallIn)
    {
        bool spawned = false;
        if (hitTransform.CompareTag(VoxelBlock.TAG) && hitTransform.GetComponent<VoxelBlock>().GetVoxelBlockConfig().type.Equals(EVoxelBlockType.STRONG)
            && !hitTransform.GetComponent<VoxelBlock>().GetContainer().GetAimNode().IsAnnihilated()
            && !hitTransform.GetComponent<VoxelBlock>().GetComponent<MovingRigidbodySwitch>().isMoving)
        {
            
            Meteor meteor = CreateInstance(WeaponsManager.Get().meteorPrefab);
            hitPosition = hitTransform.GetComponent<VoxelBlock>().GetContainer().GetAimNode().transform.position;
            meteor.InitByShooter(initPositionIn, initVelocityIn,  hitPosition);
            meteor.SetForceFieldBall(isForceFieldBallIn);
            WeaponsManager.Get().AddNewSpawnedWeapon(meteor);
            meteor.Fire();
            spawned = true;
        }
        return spawned;
    }

    private void ScaleGlowDown()
    {
        particleGlow.DOScale(Vector3.zero, 0.3f).OnComplete(DestroyGlow);
    }

    private void DestroyGlow()
    {
        particleGlow.DOKill();
        StartCoroutine(WaitWithDestroyParticleGlow());
    }

    /// <summary>
    /// Uses scaled time, so in slow motion this 0.05 s wait lasts longer in real time.
    /// </summary>
    private IEnumerator WaitWithDestroyParticleGlow()
    {
        yield return new WaitForSeconds(0.05f);
        Destroy(particleGlow.transform.gameObject);
    }

}
