/*
 * Controls a bomb block. A hard enough hit from a meteor or voxel block, or a force-field ball
 * entering its trigger, detonates it once. Detonation blinks out the center cube, drops the side
 * pieces and fires every child Bomb. TakeSnapshot pushes the detonated flag onto a fixed-size
 * stack and RevertSnapshot pops it, restoring the pieces when the block goes from detonated back
 * to intact. For half a second after a revert, isRevertingSnapshot blocks new detonations.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class BombBlockScript : MonoBehaviour
{

    private Bomb[] bombs;
    private BombSideScript[] bombSides;
    private bool isDetonated;
    private Collider collider;
    private BombCenterCube bombCenterCube;
    private bool isRevertingSnapshot;
    private bool[] initIsDetonated;
    public int snapshotCounter = 0;
    // Use this for initialization
    void Start()
    {
        collider = GetComponent<Collider>();
        bombCenterCube = GetComponentInChildren<BombCenterCube>();
        bombs = GetComponentsInChildren<Bomb>();
        // Side pieces are searched under the parent, which also finds pieces outside this block's
        // own hierarchy.
        bombSides = transform.parent.GetComponentsInChildren<BombSideScript>();
        //Set All Bombs to Not Detonated
        for (int i = 0; i < bombs.Length; i++)
        {
            bombs[i].Init(0, bombs[i].transform, true);
        }
    }

    public void TakeSnapshot()
    {
        if (initIsDetonated == null)
        {
            // Holds up to 50 snapshots. Past that each new snapshot overwrites slot 49.
            initIsDetonated = new bool[TimeKeeper.MAX_SNAPSHOTS];
        }
        if (snapshotCounter >= TimeKeeper.MAX_SNAPSHOTS)
        {
            snapshotCounter = TimeKeeper.MAX_SNAPSHOTS - 1;
        }
        // snapshotCounter is the number of stored states, so the newest one sits at
        // snapshotCounter - 1.
        initIsDetonated[snapshotCounter] = isDetonated;
        snapshotCounter++;
    }

    public void RevertSnapshot()
    {
        // Pieces are restored only when the block changes from detonated to intact, that is,
        // detonated now and false in the popped snapshot. Any other combination just copies the
        // flag.
        if (this.isDetonated && !initIsDetonated[snapshotCounter - 1])
        {
            this.collider.isTrigger = false;
            this.bombCenterCube.RevertSnapshot();
            for (int i = 0; i < bombSides.Length; i++)
            {
                bombSides[i].RevertSnapshot();
            }
            for (int i = 0; i < bombs.Length; i++)
            {
                bombs[i].RevertSnapshot();
            }
        }

        // Set before the cooldown starts, so hits during the restore cannot detonate the block
        // again.
        this.isRevertingSnapshot = true;
        this.isDetonated = initIsDetonated[snapshotCounter - 1];

        // Unity cannot start a coroutine on an inactive object, so in that case the flag is
        // cleared at once.
        if (this.gameObject.activeInHierarchy)
        {
            StartCoroutine(IsRevertingSnapshotCooldown());
        }
        else
        {
            this.isRevertingSnapshot = false;
        }
        snapshotCounter--;
        // Keeps the counter at zero or above when reverts outnumber snapshots.
        if (snapshotCounter < 0)
        {
            snapshotCounter = 0;
        }
    }

    private IEnumerator IsRevertingSnapshotCooldown()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        this.isRevertingSnapshot = false;
    }

    /// <summary>
    /// Marks the block detonated immediately, even when the visible blast is delayed, then asks
    /// SolutionManager to check completion, so a delayed blast already counts. A revert during the
    /// delay makes ShootBomb skip the blast.
    /// </summary>
    public void Shoot(EWeaponType weaponType, float delay)
    {
        if (!isRevertingSnapshot && !isDetonated)
        {
            if (delay > 0)
            {
                StartCoroutine(ShootWithDelay(weaponType,delay));
            }
            else
            {
                ShootBomb(weaponType);
            }
            this.isDetonated = true;
            SolutionManager.Get().CheckLevelComplete();
            if (!TouchAimScript.Get().touchLock)
            {
                Camera.main.transform.DOKill(true);
                Camera.main.transform.DOShakePosition(0.15f, 0.2f, 5, 1, false, false);
            }
        }
    }

    private IEnumerator ShootWithDelay(EWeaponType weaponType, float delay)
    {
        // Stores the side pieces' current positions before waiting, so a revert puts them back
        // where they were when the shot was ordered.
        for (int i = 0; i < bombSides.Length; i++)
        {
            bombSides[i].UpdateRevertPosition();
        }
        // A realtime wait, so the delay is unaffected by the slowed time scale.
        yield return new WaitForSecondsRealtime(delay);
        ShootBomb(weaponType);
    }

    void ShootBomb(EWeaponType weaponType)
    {
        if (!isRevertingSnapshot)
        {
            this.collider.isTrigger = true;
            this.bombCenterCube.Shoot();
            for (int i = 0; i < bombSides.Length; i++)
            {
                bombSides[i].Shoot();
            }
            for (int i = 0; i < bombs.Length; i++)
            {
                bombs[i].Shoot(weaponType);
            }
            TimeKeeper.Get().SlowdownTimeScale(false, false);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        if (!isRevertingSnapshot && !isDetonated)
        {
            if (other.transform.CompareTag("Meteor"))
            {
                Meteor meteor = other.transform.GetComponent<Meteor>();
                // A meteor already destroyed by a force field is ignored.
                if (meteor != null && meteor.WasDestroyedByForceField())
                {
                    return;
                }
                if (meteor != null && meteor.IsForceFieldBall())
                {
                    // A force-field ball detonates the block with its own weapon type and is used
                    // up, and the camera rotator is told one fewer ball is flying.
                    Shoot(meteor.weaponType, 0);
                    meteor.DestroyOnForceFieldCollision();
                    CameraTopDownRotator.Get().RemoveFlyingBall();
                }
                else if (meteor == null)
                {
                    // Objects tagged Meteor that have no Meteor component are checked as
                    // ShooterSideScript pieces, which detonate with METEOR_FORCE_FIELD.
                    ShooterSideScript shooterSideScript = other.transform.GetComponent<ShooterSideScript>();
                    if (shooterSideScript != null && shooterSideScript.WasDestroyedByForceField())
                    {
                        return;
                    }
                    if (shooterSideScript != null && shooterSideScript.isForceFieldBall)
                    {
                        Shoot(EWeaponType.METEOR_FORCE_FIELD, 0);
                        shooterSideScript.DestroyAfterForceFieldUse();
                        CameraTopDownRotator.Get().RemoveFlyingBall();
                    }
                }
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (!isRevertingSnapshot && !isDetonated)
        {
            if (collision.transform.CompareTag("Meteor") || collision.transform.CompareTag(VoxelBlock.TAG))
            {
                // Only impacts with a relative speed above sqrt(10), about 3.16 units/s, detonate
                // the block. Comparing the squared magnitude avoids a square root.
                if (collision.relativeVelocity.sqrMagnitude > 10)
                {
                    Meteor meteor = collision.transform.GetComponent<Meteor>();
                    if (meteor != null)
                    {
                        Shoot(meteor.weaponType, 0);
                    }
                    else
                    {
                        Shoot(EWeaponType.BOMB, 0);
                    }
                }
            }
        }
    }

    public bool IsDetonated()
    {
        return this.isDetonated;
    }
}
