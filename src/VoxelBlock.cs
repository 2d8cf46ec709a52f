/*
 * Physics behaviour of one voxel cube. Init sets its Rigidbody, thresholds, material and colors
 * from a VoxelBlockConfig. FixedUpdate watches velocity to decide when a static block has been
 * knocked loose; the block then falls, its container's aim node is told to disable, and the block
 * goes to the Annihilator. Blocks lying on the floor are turned off once they slow down.
 * TakeSnapshot pushes the pose, the rigidbody settings and the flags onto per-field stacks.
 * MoveToLastSnapshot tweens the block back, then RevertSnapshot pops that state and undoes
 * annihilation or force-field destruction that happened since.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class VoxelBlock : MonoBehaviour, IAimable {

    /// <summary>
    /// A lighter input for the second Init overload: only mass and the gravity flag.
    /// </summary>
    public struct VoxelData
    {
        public float mass;
        public bool isGravitable;
    }
    
	/// <summary>
	/// Also the layer name set in Awake, so the project needs a layer with this name.
	/// </summary>
	public static string TAG = "VoxelBlock";

	/// <summary>
	/// The new modifier hides the inherited rigidbody and collider members behind cached private
	/// fields.
	/// </summary>
	new private Rigidbody rigidbody;
    public bool isGravitable;
    public bool isAnnihilated;
    /// <summary>
    /// Makes OnTriggerEnter decrement the Annihilator's flying count at most once per block; it is
    /// cleared again when a revert de-annihilates the block.
    /// </summary>
    bool isFlyingVoxelCounted;
    public float velY;
    /// <summary>
    /// Both thresholds are compared with squared velocity magnitudes, not speeds. Init replaces
    /// them with config values, or with 0.0001 for spheres.
    /// </summary>
    public float gravityMagThreshold = 2.8f;
    public float staticMagThreshold = 1.8f;
    public float angularDragThreshold = 0.05f;
	private MeshRendererColorScript meshColorScript;
    new private Collider collider;
    bool isFreeze;
    Vector3 beforeFreezeVelocity;
    Vector3 beforeFreezeAngularVelocity;
    bool beforeFreezeGravity;
    /// <summary>
    /// Parallel arrays, one per saved field, each TimeKeeper.MAX_SNAPSHOTS long, all indexed by
    /// snapshotCounter and used together as a stack.
    /// </summary>
    Vector3[] initPosition;
    Quaternion[] initRotation;
    Vector3[] initVelocity;
    Vector3[] initAngularVelocity;
    float[] initMass;
    bool[] initUseGravity;
    bool[] initIsGravitable;
    bool[] initIsAnnihilated;
    bool[] initWasGravityChange;
    bool[] initIsOnTheFloor;
    bool[] initWasTurnedOff;
    bool[] initIsDestroyedByForceField;
    bool[] initIsKinematic;
    float[] initSleepThreshold;
    /// <summary>
    /// The count of stored snapshots; the newest one sits at snapshotCounter - 1.
    /// </summary>
    public int snapshotCounter = 0;
    VoxelBlocksContainer container;
    bool weaponPointsUsed;
    public bool isSleeping;
    public float sqrMagVelocity;
    public float sqrMagAngularVelocity;
    /// <summary>
    /// Once set, FixedUpdate stops checking for the knock-loose change, so that change happens at
    /// most once until a revert clears the flag.
    /// </summary>
    bool wasGravityChange;
    bool isExplosionMode;
    bool isOnTheFloor;
    bool wasTurnedOff;
    float touchStartTime;
    /// <summary>
    /// Replaced in Init with the current scale; the force-field revert scales back to it.
    /// </summary>
    Vector3 originalScale = Vector3.one;
    private VoxelBlockConfig voxelBlockConfig;
    private MeshRenderer meshRenderer;
    private Color blinkColor;
    private Color blinkByForceFieldColor;
    private Color selectedColor;
    public Color color;
    private bool canUnparent = true;
    public bool animateConnectionLine;
    public bool isSphere;
    bool isDestroyedByForceField;

    private VoxelBlocksChildContainer voxelBlocksChildContainer;

	// Use this for initialization
	void Awake () {
        // Non-null when the block sits under a VoxelBlocksChildContainer; that container then
        // inits the block and the outer container skips it.
        voxelBlocksChildContainer = GetComponentInParent<VoxelBlocksChildContainer>();
		transform.gameObject.layer = LayerMask.NameToLayer(TAG);
		rigidbody = GetComponent<Rigidbody>();
        collider = GetComponent<Collider>();
        meshRenderer = GetComponent<MeshRenderer>();
        rigidbody.Sleep();
        meshColorScript = GetComponent<MeshRendererColorScript>();
        // This first snapshot fills slot 0 with the spawn pose and state and leaves
        // snapshotCounter at 1, so the block can later be reverted to where it spawned.
        TakeSnapshot();
        rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
        UpdateDebugVelocities();
        // Each block gets a MovingRigidbodySwitch added at runtime.
        gameObject.AddComponent<MovingRigidbodySwitch>();
	}

    public VoxelBlocksContainer GetContainer()
    {
        return container;
    }

    public bool HasVoxelBlocksChildContainer()
    {
        return voxelBlocksChildContainer != null;
    }

    void Start()
    {
        // The container is the grandparent, so blocks must sit two levels under a
        // VoxelBlocksContainer. It is resolved in Start, so FixedUpdate and DestroyByForceField,
        // which both use it, depend on Start having run.
        container = transform.parent.parent.GetComponent<VoxelBlocksContainer>();
    }

	public void SetIsOnTheFloor(bool state)
	{
		isOnTheFloor = state;
	}

	/// <summary>
	/// Fall wakes the block and gives it the downward nudge, then gravity is switched off again, so
	/// the block drifts rather than drops. A block not yet annihilated is handed to the
	/// Annihilator; otherwise only the annihilation animation plays.
	/// </summary>
	public void GoMad()
	{
		Fall();
        rigidbody.useGravity = false;
        if(!isAnnihilated)
        {
            Annihilator.Get().Annihilate(this);
        }
        else
        {
            AnimateAnnihilation();
        }
	}

    /// <summary>
    /// Freezes the block: it becomes kinematic, sleeps and gets a high sleep threshold. Setting
    /// wasTurnedOff makes FixedUpdate and both floor collision callbacks ignore the block from then
    /// on.
    /// </summary>
    public void TurnOff()
    {
        rigidbody.angularVelocity = Vector3.zero;
        rigidbody.velocity = Vector3.zero;
        rigidbody.isKinematic = true;
        rigidbody.Sleep();
        rigidbody.sleepThreshold = 100;
        wasTurnedOff = true;
        isOnTheFloor = false;
    }

    /// <summary>
    /// Runs at most once until a revert clears isDestroyedByForceField. The flag is set first, so
    /// AnimateAnnihilation, when it runs, picks the force-field animation instead of the blink.
    /// </summary>
    public void DestroyByForceField(bool isAimNodeAlreadyDestroyed)
    {
        if(!isDestroyedByForceField)
        {
            isDestroyedByForceField = true;
            rigidbody.angularVelocity = Vector3.zero;
            rigidbody.velocity = Vector3.zero;
            rigidbody.isKinematic = true;
            rigidbody.Sleep();
            rigidbody.sleepThreshold = 1;
            // As a trigger, the vanishing block no longer pushes other bodies.
            collider.isTrigger = true;
            wasTurnedOff = true;
            // Callers pass true when the aim node is already handled, which skips the container's
            // disable call.
            if(!isAimNodeAlreadyDestroyed) container.GetAimNode().TryToDisableAimNodeAFterDestroyByForceField();
            if(!isAnnihilated)
            {
                Annihilator.Get().Annihilate(this);
            }
            else
            {
                AnimateAnnihilation();
            }
        }
    }

    public VoxelBlockConfig GetVoxelBlockConfig()
    {
        return voxelBlockConfig;
    }

    public void SetCollisionsEnabled(bool state)
    {
        // Disabling collisions turns the collider into a trigger; trigger events still fire.
        collider.isTrigger = !state;
    }

    /// <summary>
    /// In explosion mode FixedUpdate no longer stops and re-sleeps slow static blocks, and the mode
    /// is passed to TryToDisableAimNode.
    /// </summary>
    public void EnableExplosionMode()
    {
        isExplosionMode = true;
    }

    /// <summary>
    /// Copies the rigidbody state into the public fields so it shows in the inspector; only Awake
    /// calls this.
    /// </summary>
    void UpdateDebugVelocities()
    {
        sqrMagVelocity = rigidbody.velocity.sqrMagnitude;
        sqrMagAngularVelocity = rigidbody.angularVelocity.sqrMagnitude;
        isSleeping = rigidbody.IsSleeping();
        velY = rigidbody.velocity.y;
    }

    /// <summary>
    /// Gravitable blocks get a full-size collider, the gravitable material, drag 1, sleep threshold
    /// 0.2 and one sixth of the config mass (config mass 3 becomes 0.5), and start falling. Static
    /// blocks get a sleep threshold of 10000, so they fall back asleep at almost any energy, and a
    /// collider shrunk to 0.9.
    /// </summary>
    public void Init(VoxelBlockConfig config)
    {
        voxelBlockConfig = config;
        meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.TwoSided;
        rigidbody.useGravity = config.isGravitable;
        rigidbody.mass = config.mass;
        isGravitable = config.isGravitable;
        rigidbody.isKinematic = config.isKinematic;
        // Spheres get near-zero thresholds, so almost any motion counts as moving.
        if(isSphere)
        {
            staticMagThreshold = 0.0001f;
            gravityMagThreshold = 0.0001f;
        }
        else
        {
            staticMagThreshold = config.staticVelMagThreshold;
            gravityMagThreshold = config.gravityMagThreshold;
        }
        
        if(isGravitable)
        {
            SetColliderSize(1f);
            meshRenderer.material = GameAssetsHolder.Get().voxelBlockGravitableMaterial;
            rigidbody.WakeUp();
            rigidbody.drag = 1f;
            rigidbody.sleepThreshold = 0.2f;
            rigidbody.mass /= 6f;
            Fall();
        }
        else
        {
            rigidbody.sleepThreshold = 10000;
            if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 4)
            {
            }
            SetColliderSize(0.9f);
        }
        // Only static blocks take the config color; gravitable blocks keep whatever the color
        // field already holds.
        if(!isGravitable)
        {
            color = ColorHelper.hexToColor(config.color);
            SetColor(color);
        }
        
        // The selected tint raises the HSB brightness by a factor of 1.6 and the saturation by
        // 1.7; a brightness of 0.5 becomes 0.8.
        HSBColor hsbColor = HSBColor.FromColor(color);
        hsbColor.b *= 1.6f;
        hsbColor.s *= 1.7f;
        selectedColor = hsbColor.ToColor();
        originalScale = transform.localScale;

        blinkColor = ColorHelper.hexToColor(ColorConfig.Voxel.BLINK);
        blinkByForceFieldColor = ColorHelper.hexToColor(ColorConfig.Voxel.BLINK_BY_FORCE_FIELD);
    }

    void SetColliderSize(float size)
    {
        // Colliders other than boxes keep their size.
        if(collider is BoxCollider) ((BoxCollider)collider).size = new Vector3(size, size, size);
    }

    /// <summary>
    /// Sets only the gravity flag and the mass; thresholds, material, colors and voxelBlockConfig
    /// are left untouched.
    /// </summary>
    public void Init(VoxelBlock.VoxelData voxelData)
    {
		rigidbody.useGravity = voxelData.isGravitable;
        rigidbody.mass = voxelData.mass;
		isGravitable = voxelData.isGravitable;
        if(voxelData.mass >= 9999)
        {

        }
    }

    public void SetCollisionDetectionMode(CollisionDetectionMode mode)
    {
        if(rigidbody != null)
        {
            rigidbody.collisionDetectionMode = mode;
        }
    }

    public Transform GetTransform()
    {
        if(transform != null)
        {
            return transform;
        }
        return null;
    }

	/// <summary>
	/// Annihilated blocks ignore selection. Otherwise the mesh fades to the brightened selected
	/// color, or back to the base color.
	/// </summary>
	public void MarkSelected(bool state)
	{
		if(!isAnnihilated && meshColorScript != null)
		{
			if(state)
			{
                meshColorScript.FadeToColor(selectedColor, true);			}
			else
			{
                meshColorScript.FadeToColor(color, false);
			}
		}
	}

	public void SetColor(Color32 color)
	{
		if(meshColorScript != null)
		{
			meshColorScript.SetColor(color);
		}
	}

    public void WakeUp()
    {
        rigidbody.WakeUp();
        // The low threshold of 0.1 keeps the block awake at lower energy than the 0.2 used for
        // falling.
        rigidbody.sleepThreshold = 0.1f;
    }

    void OnMouseDown()
    {
        touchStartTime = Time.time;
        rigidbody.WakeUp();
    }

    void OnMouseUp()
    {
    }
    // Update is called once per frame
    void Update ()
    {

    }

    /// <summary>
    /// Blocks destroyed by a force field shrink and vanish; any other block blinks in the blink
    /// color.
    /// </summary>
    public void AnimateAnnihilation()
    {
        if(isDestroyedByForceField)
        {
            AnimateDestroyByForceField();
        }
        else
        {
            meshColorScript.Blink(blinkColor);
        }
    }

    /// <summary>
    /// Reactivates the object and kills any transform tweens and the destroy sequence. It then
    /// scales back to originalScale after a random delay of 0 to 0.2 s and plays the rotate-in. The
    /// random delay staggers blocks that revert at the same moment.
    /// </summary>
    void RevertDestroyByForceField()
    {
        gameObject.SetActive(true);
        DOTween.Kill(transform);
        animateDestroyByForceFieldSequence.Kill();
        transform.DOScale(originalScale, 0.1f).OnComplete(StartRotateIn).SetDelay(Random.Range(0, 0.2f));
    }

    Sequence animateDestroyByForceFieldSequence;

    /// <summary>
    /// A 0.1 s punch scale whose completion starts the 90 degree rotate-out, then a 0.1 s shrink to
    /// zero, then deactivation. The sequence is kept in a field so a revert can kill it while it
    /// plays.
    /// </summary>
    void AnimateDestroyByForceField()
    {
        DOTween.Kill(transform);
        animateDestroyByForceFieldSequence = DOTween.Sequence();
        animateDestroyByForceFieldSequence.Append(transform.DOPunchScale(Vector3.one * 0.3f, 0.1f, 0, 0f).OnComplete(StartRotateOut));
        animateDestroyByForceFieldSequence.Append(transform.DOScale(Vector3.zero, 0.1f));
        animateDestroyByForceFieldSequence.OnComplete(OnAnimateDestroyByForceField);
        animateDestroyByForceFieldSequence.Play();
    }

    void StartRotateIn()
    {
        Quaternion originalRotation = transform.rotation;
        // The block jumps 90 degrees on each Euler axis, then turns back to its saved rotation in
        // 0.09 s, mirroring StartRotateOut. The collider stays a trigger during the turn and
        // becomes solid again when it ends.
        transform.rotation = Quaternion.Euler(new Vector3(transform.eulerAngles.x + 90, transform.eulerAngles.y + 90, transform.eulerAngles.z + 90));
        collider.isTrigger = true;
        transform.DORotateQuaternion(originalRotation, 0.09f).OnComplete(OnRotateInComplete);
    }

    void OnRotateInComplete()
    {
        collider.isTrigger = false;
    }

    void StartRotateOut()
    {
        transform.DORotate(new Vector3(transform.eulerAngles.x + 90, transform.eulerAngles.y + 90, transform.eulerAngles.z + 90), 0.09f, RotateMode.Fast);
    }

    void OnAnimateDestroyByForceField()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// toPosition is a viewport point (x and y from 0 to 1, z as distance from the main camera)
    /// converted to world space. Gravity and velocity are cleared so the rigidbody does not drift
    /// against the 0.4 s move tween.
    /// </summary>
    public void AnimateMoveToWeapon(Vector3 toPosition)
    {
        collider.isTrigger = true;
        rigidbody.useGravity = false;
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        Vector3 worldToPos = Camera.main.ViewportToWorldPoint(toPosition);
        transform.DOMove(worldToPos, 0.4f);
    }

    /// <summary>
    /// Turned-off blocks are skipped. A block on the floor whose squared speed falls below
    /// staticMagThreshold is turned off. After a gravity change nothing more is checked. An awake
    /// sphere that moves faster than the threshold switches to gravity once. A static block below
    /// the threshold is stopped and put to sleep unless explosion mode is on; above it, the block
    /// breaks loose: the aim node is told to disable, the block falls and is annihilated. With a
    /// threshold of 1.8, a velocity of (1,1,0) gives 2 and breaks the block loose, while (1,0,0)
    /// gives 1 and stops it.
    /// </summary>
    void FixedUpdate()
    {
        if(wasTurnedOff) return;
        if(isOnTheFloor)
        {
            float sqrMag = rigidbody.velocity.sqrMagnitude;
            if(!wasTurnedOff && rigidbody != null && sqrMag < staticMagThreshold)
            {
                TurnOff();
            }
        }
        if(wasGravityChange)
        {
            return;
        }
        if(!rigidbody.IsSleeping())
        {
            if(isSphere)
            {
                float sqrMag = rigidbody.velocity.sqrMagnitude;
                rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
                if(rigidbody != null && sqrMag > staticMagThreshold)
                {
                    rigidbody.useGravity = true;
                    wasGravityChange = true;
                    isGravitable = true;
                    rigidbody.sleepThreshold = 0.2f;
                }
            }
            else if(!isGravitable)
            {
                float sqrMag = rigidbody.velocity.sqrMagnitude;
                if(!wasGravityChange && !isExplosionMode && rigidbody != null && sqrMag < staticMagThreshold)
                {
                    rigidbody.velocity = Vector3.zero;
                    rigidbody.Sleep();
                }
                if(rigidbody != null && sqrMag > staticMagThreshold)
                {
                    container.GetAimNode().TryToDisableAimNode(isExplosionMode);
                    Fall();
                    wasGravityChange = true;
                    Annihilator.Get().Annihilate(this);
                }
            }
        }
    }

    /// <summary>
    /// Turns gravity on, sets the sleep threshold to 0.2 and wakes the block. A block that is
    /// nearly still (squared speed below 0.2) gets a downward velocity of 0.5 so it starts moving
    /// at once. It also stops receiving shadows.
    /// </summary>
    public void Fall()
    {
        rigidbody.useGravity = true;
        rigidbody.sleepThreshold = 0.2f;
        rigidbody.WakeUp();
        if(rigidbody.velocity.sqrMagnitude < 0.2f)
        {
            rigidbody.velocity = new Vector3(0f, -0.5f, 0f);
        }
        isGravitable = true;
        meshRenderer.receiveShadows = false;
        rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
        if(voxelBlockConfig.type.Equals(EVoxelBlockType.STRONG))
        {
        }
    }

    /// <summary>
    /// Waits in real time, so Time.timeScale does not stretch the wait, then sets the mass; it only
    /// runs when started with StartCoroutine.
    /// </summary>
    public IEnumerator ChangeStrongVoxelMassTo(float mass, float time)
    {
        yield return new WaitForSecondsRealtime(time);
        rigidbody.mass = mass;
    }

    public void TakeSnapshot()
    {
        // The arrays are allocated on the first call, which is the one from Awake.
        if(initPosition == null)
        {
            initPosition = new Vector3[TimeKeeper.MAX_SNAPSHOTS];
            initRotation = new Quaternion[TimeKeeper.MAX_SNAPSHOTS];
            initVelocity = new Vector3[TimeKeeper.MAX_SNAPSHOTS];
            initAngularVelocity = new Vector3[TimeKeeper.MAX_SNAPSHOTS];
            initUseGravity = new bool[TimeKeeper.MAX_SNAPSHOTS];
            initIsAnnihilated = new bool[TimeKeeper.MAX_SNAPSHOTS];
            initSleepThreshold = new float[TimeKeeper.MAX_SNAPSHOTS];
            initWasGravityChange = new bool[TimeKeeper.MAX_SNAPSHOTS];
            initIsGravitable = new bool[TimeKeeper.MAX_SNAPSHOTS];
            initIsOnTheFloor = new bool[TimeKeeper.MAX_SNAPSHOTS];
            initWasTurnedOff = new bool[TimeKeeper.MAX_SNAPSHOTS];
            initIsDestroyedByForceField = new bool[TimeKeeper.MAX_SNAPSHOTS];
            initIsKinematic = new bool[TimeKeeper.MAX_SNAPSHOTS];
            initMass = new float[TimeKeeper.MAX_SNAPSHOTS];
        }
        // When the stack is full the newest snapshot overwrites the top slot, MAX_SNAPSHOTS - 1,
        // and the counter returns to MAX_SNAPSHOTS.
        if(snapshotCounter >= TimeKeeper.MAX_SNAPSHOTS) snapshotCounter = TimeKeeper.MAX_SNAPSHOTS - 1;
        initPosition[snapshotCounter] = transform.position;
        initRotation[snapshotCounter] = transform.rotation;
        initVelocity[snapshotCounter] = rigidbody.velocity;
        initAngularVelocity[snapshotCounter] = rigidbody.angularVelocity;
        initUseGravity[snapshotCounter] = rigidbody.useGravity;
        initIsAnnihilated[snapshotCounter] = isAnnihilated;
        initSleepThreshold[snapshotCounter] = rigidbody.sleepThreshold;
        initWasGravityChange[snapshotCounter] = wasGravityChange;
        initIsGravitable[snapshotCounter] = isGravitable;
        initIsOnTheFloor[snapshotCounter] = isOnTheFloor;
        initWasTurnedOff[snapshotCounter] = wasTurnedOff;
        initIsDestroyedByForceField[snapshotCounter] = isDestroyedByForceField;
        initIsKinematic[snapshotCounter] = rigidbody.isKinematic;
        initMass[snapshotCounter] = rigidbody.mass;
        snapshotCounter++;
    }

    /// <summary>
    /// Pops the newest snapshot, so it needs snapshotCounter of at least 1; MoveToLastSnapshot
    /// checks this before it starts the tween.
    /// </summary>
    void RevertSnapshot()
    {
        transform.position = initPosition[snapshotCounter-1];
        transform.rotation = initRotation[snapshotCounter-1];
        rigidbody.velocity = initVelocity[snapshotCounter-1];
        rigidbody.angularVelocity = initAngularVelocity[snapshotCounter-1];
        rigidbody.useGravity = initUseGravity[snapshotCounter-1];
        // Compared before the flag is overwritten: a block annihilated after the snapshot is
        // de-annihilated and may be counted as flying again.
        if(isAnnihilated && !initIsAnnihilated[snapshotCounter-1])
        {
            Annihilator.Get().DeAnnihilate(this);
            isFlyingVoxelCounted = false;
        }
        isAnnihilated = initIsAnnihilated[snapshotCounter-1];
        rigidbody.sleepThreshold = initSleepThreshold[snapshotCounter-1];
        rigidbody.isKinematic = initIsKinematic[snapshotCounter-1];
        wasGravityChange = initWasGravityChange[snapshotCounter-1];
        isGravitable = initIsGravitable[snapshotCounter-1];
        isOnTheFloor = initIsOnTheFloor[snapshotCounter-1];
        wasTurnedOff = initWasTurnedOff[snapshotCounter-1];
        rigidbody.mass = initMass[snapshotCounter-1];
        // Same order as above: a destruction that happened after the snapshot is reversed before
        // the flag is restored.
        if(isDestroyedByForceField && !initIsDestroyedByForceField[snapshotCounter-1])
        {
            RevertDestroyByForceField();
        }
        isDestroyedByForceField = initIsDestroyedByForceField[snapshotCounter-1];

        // Woken so the restored velocity takes effect at once.
        rigidbody.WakeUp();
        snapshotCounter--;
        if(snapshotCounter < 0) snapshotCounter = 0;
        if(voxelBlockConfig.type.Equals(EVoxelBlockType.MEDIUM))
        {
        }
    }

    /// <summary>
    /// Does nothing when there is no snapshot. Physics is paused and the collider becomes a trigger
    /// while the block tweens to the saved position over revertTime. The rotation returns in 0.05 s
    /// after a 0.15 s delay. When the move ends, the collider is made solid again and the full
    /// state is restored.
    /// </summary>
    public void MoveToLastSnapshot(float revertTime)
    {
        if(snapshotCounter == 0) return;
        rigidbody.useGravity = false;
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        rigidbody.Sleep();
        collider.isTrigger = true;

        transform.DOMove(initPosition[snapshotCounter-1], revertTime).OnComplete(OnMoveToPositionComplete);
        transform.DORotateQuaternion(initRotation[snapshotCounter-1], 0.05f).SetDelay(0.15f);
    }

    void OnMoveToPositionComplete()
    {
        collider.isTrigger = false;
        RevertSnapshot();
    }

    void OnRotateToPositionComplete()

    {
        collider.isTrigger = false;
    }

    public void DebugVoxelBlockState()
    {
    }

    public bool IsAnnihilated()
    {
        return isAnnihilated;
    }

    public void SetIsAnnihilated(bool state)
    {
        isAnnihilated = state;
    }

    /// <summary>
    /// Plain voxel blocks have no super aim node, so these IAimable members return null and false.
    /// </summary>
    public SuperAimNode GetSuperAimNode()
    {
        return null;
    }

    public bool HasSuperAimNode()
    {
        return false;
    }

    void OnCollisionEnter(Collision collision)
    {
        // Floor contact is tracked only while the block is not turned off. It is set on entering a
        // collision with an object tagged "Floor" and cleared when that contact ends.
        if(!wasTurnedOff && !isOnTheFloor && collision.transform.CompareTag("Floor"))
        {
            isOnTheFloor = true;
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if(!wasTurnedOff && isOnTheFloor && collision.transform.CompareTag("Floor"))
        {
           isOnTheFloor = false;
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        // Entering a trigger tagged "Annihilator" removes the block from the flying count once,
        // then asks SolutionManager to check for game over.
        if(!isFlyingVoxelCounted && collider.CompareTag("Annihilator"))
        {
            Annihilator.Get().DecrementFlyingVoxels();
            isFlyingVoxelCounted = true;
            SolutionManager.Get().CheckGameOver();
        }
    }
}
