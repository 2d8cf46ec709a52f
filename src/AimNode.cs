/*
 * Tracks whether a group of voxel blocks under the same parent still counts as an aim target,
 * disables it when too few voxels survive, and can restore earlier states. Start gathers the
 * sibling VoxelBlocks, the block type and an optional SuperAimNode, then records a first snapshot.
 * Hits call TryToDisableAimNode or its force-field variant, which compare the surviving fraction
 * against threshold and, when it is low enough, remove the rest, turn off the collider and report
 * to Annihilator. TakeSnapshot and RevertSnapshot form a paired stack over the disabled flag and
 * the collider state. MarkSelected spawns or fades a move pointer at this node.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class AimNode : MonoBehaviour, IAimable {
    private BoxCollider collider;
    private Rigidbody rigidbody;
    public bool isDisabled;
    [HideInInspector]
    public bool isEmpty = false;
    private VoxelBlock[] voxels;
    /// <summary>
    /// Largest fraction of voxels that may remain for the node to be disabled; with 10 voxels and
    /// 0.8, the node goes once 8 or fewer are left.
    /// </summary>
    public float threshold = 0.8f;
    /// <summary>
    /// Parallel arrays indexed by snapshotCounter; each entry pairs the disabled flag with the
    /// collider state recorded by one TakeSnapshot call.
    /// </summary>
    private bool[] isDisabledSnapshot;
    private bool[] isColliderEnabledSnapshot;
    /// <summary>
    /// Number of outstanding snapshots, which is also the next slot TakeSnapshot writes and one
    /// past the slot RevertSnapshot reads.
    /// </summary>
    private int snapshotCounter = 0;

    private SuperAimNode superAimNode;

    public MovableBlockSideContainer mbsc;
    [HideInInspector]
    public bool isPartOfMovable;

    public EVoxelBlockType type;

    private MovePointerScript touchPointer;

    //----------------
    private void Awake() {
        // Makes sure a MovingRigidbodySwitch is on this object even when the prefab lacks one.
        if (GetComponent<MovingRigidbodySwitch>() == null) {
            gameObject.AddComponent<MovingRigidbodySwitch>();
        }

        // A container on the node itself marks it movable, while one found among siblings in Start
        // instead leaves the node empty.
        if (transform.GetComponent<MovableBlockSideContainer>() != null) {
            isPartOfMovable = true;
        }
    }

    void Start() {
        try {
            // A movable container anywhere under the parent means the voxels are not collected, so
            // voxels stays null and the node is treated as empty; a missing parent throws and
            // lands in the catch.
            var movableContainer = transform.parent.GetComponentInChildren<MovableBlockSideContainer>();

            if (movableContainer == null) {
                voxels = transform.parent.GetComponentsInChildren<VoxelBlock>();
            } else {
                isEmpty = true;
            }
        } catch (System.Exception ex) {
            isEmpty = true;
        }

        if (voxels == null || voxels.Length == 0) {
            isEmpty = true;
        }

        try {
            // Any failure here, such as a missing grandparent, leaves superAimNode null, so
            // HasSuperAimNode returns false.
            superAimNode = transform.parent.parent.GetComponentInChildren<SuperAimNode>();
        } catch (System.Exception ex) {

        }

        if (voxels != null && voxels.Length > 0) {
            // The block type is taken from the first voxel only.
            this.type = voxels[0].GetVoxelBlockConfig().type;
        }

        rigidbody = GetComponent<Rigidbody>();
        collider = GetComponent<BoxCollider>();

        // Runs after collider is fetched because TakeSnapshot reads collider.enabled; the starting
        // state becomes the first snapshot.
        TakeSnapshot();
    }

    public bool IsAnnihilated() {
        return isDisabled;
    }

    void Update() {
    }

    public bool IsPartOfMovable() {
        if (isPartOfMovable) {
            return isPartOfMovable;
        }
        // Also true once SetMovableBlockScript has supplied a container.
        return mbsc != null;
    }

    public void GoMadVoxels() {
        // The guard keeps Annihilator's counters from being bumped twice, but the voxels are told
        // to GoMad on every call.
        if (!this.isDisabled) {
            EnableCollider(false);

            this.isDisabled = true;

            Annihilator.Get().AnnihilateAimNode(type);
            Annihilator.Get().IncrementAnnihilatedAimNodesCounter();
        }

        for (int i = 0; i < voxels.Length; i++) {
            voxels[i].GoMad();
        }
    }

    /// <summary>
    /// Pushes the current state onto a stack of at most 50. Once full, each later snapshot
    /// overwrites slot 49.
    /// </summary>
    public void TakeSnapshot() {
        if (isDisabledSnapshot == null) {
            isDisabledSnapshot = new bool[TimeKeeper.MAX_SNAPSHOTS];
            isColliderEnabledSnapshot = new bool[TimeKeeper.MAX_SNAPSHOTS];
        }

        if (snapshotCounter >= TimeKeeper.MAX_SNAPSHOTS) {
            snapshotCounter = TimeKeeper.MAX_SNAPSHOTS - 1;
        }

        isDisabledSnapshot[snapshotCounter] = this.isDisabled;
        isColliderEnabledSnapshot[snapshotCounter] = collider.enabled;

        snapshotCounter++;
    }

    public void RevertSnapshot() {
        if (snapshotCounter == 0) {
            return;
        }

        // Only a revert from disabled to enabled undoes the earlier increment; reverting an
        // enabled node to disabled leaves the counter alone.
        if (isDisabled && !isDisabledSnapshot[snapshotCounter - 1]) {
            Annihilator.Get().DecrementAnnihilatedAimNodesCounter();
        }
        // Goes through SetIsDisabled rather than the field so the movable container's active state
        // follows.
        SetIsDisabled(isDisabledSnapshot[snapshotCounter - 1]);
        EnableCollider(isColliderEnabledSnapshot[snapshotCounter - 1]);

        // Pops the entry just restored, so repeated calls step back one snapshot each until the
        // counter reaches zero.
        snapshotCounter--;

        if (snapshotCounter < 0) {
            snapshotCounter = 0;
        }

    }

    public void WakeUp() {
        if (voxels != null) {
            for (int i = 0; i < voxels.Length; i++) {
                voxels[i].WakeUp();
            }
        }
    }

    public void TryToDisableAimNodeAFterDestroyByForceField() {
        if (this.isDisabled) {
            return;
        }

        float voxelCount = voxels.Length;

        int remainingCnt = CheckRemainingVoxelCount();


        // Dividing by a float keeps the decimals, so 8 of 10 gives 0.8. With no voxels the result
        // is NaN, the comparison fails and the node is never disabled.
        float percent = (remainingCnt / voxelCount);
        if (percent <= threshold) {
            for (int i = 0; i < voxels.Length; i++) {
                if (voxels[i].IsAnnihilated()) {
                    continue;
                }
                // Unlike TryToDisableAimNode, survivors are destroyed by the force field and the
                // type is reported through AnnihilateAimNode.
                voxels[i].DestroyByForceField(true);
            }

            EnableCollider(false);
            this.SetIsDisabled(true);

            MasterAudio.PlaySound("ff_anihilate_voxels");

            Annihilator.Get().AnnihilateAimNode(this.type);
            Annihilator.Get().IncrementAnnihilatedAimNodesCounter();
        }
    }

    public void TryToDisableAimNode(bool playCrackingSoundOnExplosion) {
        if (this.isDisabled) {
            return;
        }

        float voxelCount = voxels.Length;

        int remainingCnt = CheckRemainingVoxelCount();


        float percent = (remainingCnt / voxelCount);
        if (percent <= threshold) {
            for (int i = 0; i < voxels.Length; i++) {
                if (voxels[i].IsAnnihilated()) {
                    continue;
                }
                // Each survivor is registered with Annihilator before it falls.
                Annihilator.Get().Annihilate(voxels[i]);
                voxels[i].Fall();
            }

            MasterAudio.PlaySound("impact_light", 0.6f);
            if (playCrackingSoundOnExplosion) {
                MasterAudio.PlaySound("impact_success");
            }

            EnableCollider(false);
            this.SetIsDisabled(true);

            // Only the counter is incremented on this path; AnnihilateAimNode is not called.
            Annihilator.Get().IncrementAnnihilatedAimNodesCounter();
        }
    }

    void SetIsDisabled(bool state) {
        isDisabled = state;

        if (mbsc != null) {
            // The container object is hidden while the node is disabled and shown again when a
            // revert re-enables it.
            mbsc.transform.gameObject.SetActive(!state);
        }

    }

    public void SetMovableBlockScript(MovableBlockSideContainer mbscIn) {
        mbsc = mbscIn;
    }
    private int CheckRemainingVoxelCount() {
        int remainingCnt = 0;
        for (int i = 0; i < voxels.Length; i++) {
            if (!voxels[i].IsAnnihilated()) {
                remainingCnt++;
            }
        }
        return remainingCnt;
    }

    public void EnableCollider(bool state) {


        collider.enabled = (state);
    }

    public SuperAimNode GetSuperAimNode() {
        return superAimNode;
    }

    public bool HasSuperAimNode() {
        return superAimNode != null;
    }

    public void MarkSelected(bool state) {
        if (voxels != null) {
            for (int i = 0; i < voxels.Length; i++) {

            }
        }



        if (state) {
            // Each selection spawns a new pointer and overwrites touchPointer, so only the latest
            // one is faded on deselect.
            var pointer = MovePointerScript.CreateInstance(GameAssetsHolder.Get().movePointerPrefab);
            pointer.transform.position = this.transform.position;

            // A zero-length tween sets the pointer to 1.6 times unit scale.
            pointer.transform.DOScale(Vector3.one * 1.6f, 0f);

            this.touchPointer = pointer;

        } else {
            if (touchPointer != null) {
                touchPointer.FadeOut();
            }

        }


    }

    public Transform GetTransform() {
        if (this.transform != null) {
            return this.transform;
        }
        return null;
    }


}
