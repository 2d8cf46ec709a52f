using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the level's score of destruction: which voxels are annihilated (and so earn weapon points),
/// how many aim nodes of each type the level has and how many are down, and how many annihilated
/// voxels still fly before they reach the trigger tagged "Annihilator" below the level.
/// At Start it hands the level's voxels and aim nodes to the TimeKeeper for its snapshots.
/// </summary>
public class Annihilator : MonoBehaviour
{
    private static Annihilator instance;

    // Aim nodes per voxel type on the level; the weapon UI sizes its rows from these.
    public Dictionary<EVoxelBlockType, int> aimNodesCounters
    {
        get
        {
            CountLevel();
            return aimNodesCountersByType;
        }
    }

    // Annihilated voxels that have not yet reached the "Annihilator" trigger.
    public int flyingVoxels = 0;

    private Dictionary<EVoxelBlockType, int> aimNodesCountersByType;
    private Dictionary<EVoxelBlockType, int> voxelsCounters;
    private Dictionary<EVoxelBlockType, int> annihilatedVoxelsCounters;
    private int aimNodesCounter = 0;
    private int annihilatedAimNodesCounter = 0;
    private bool isCounted = false;

    private int[] flyingVoxelsSnapshot;
    private int snapshotCounter = 0;

    public static Annihilator Get()
    {
        if (instance == null)
        {
            instance = (Annihilator)FindObjectOfType(typeof(Annihilator));
        }
        return instance;
    }

    void Start()
    {
        CountLevel();

        if (TimeKeeper.Get() != null)
        {
            TimeKeeper.Get().SetVoxels(FindObjectsOfType<VoxelBlock>());
            TimeKeeper.Get().SetAimNodes(FindObjectsOfType<AimNode>());
        }
    }

    /// <summary>
    /// Counts once, after every object of the scene woke: voxels per type, and aim nodes that guard
    /// voxels (the same rule as AimNode.Start, so the node on a movable block's side container, which
    /// guards none, is left out). A node's type is its first voxel's type.
    /// </summary>
    private void CountLevel()
    {
        if (isCounted)
        {
            return;
        }
        isCounted = true;

        aimNodesCountersByType = NewCounters();
        voxelsCounters = NewCounters();
        annihilatedVoxelsCounters = NewCounters();

        VoxelBlock[] voxels = FindObjectsOfType<VoxelBlock>();
        for (int i = 0; i < voxels.Length; i++)
        {
            if (voxels[i].GetVoxelBlockConfig() != null)
            {
                voxelsCounters[voxels[i].GetVoxelBlockConfig().type]++;
            }
        }

        AimNode[] aimNodes = FindObjectsOfType<AimNode>();
        for (int i = 0; i < aimNodes.Length; i++)
        {
            Transform parent = aimNodes[i].transform.parent;
            if (parent == null || parent.GetComponentInChildren<MovableBlockSideContainer>() != null)
            {
                continue;
            }

            VoxelBlock[] nodeVoxels = parent.GetComponentsInChildren<VoxelBlock>();
            if (nodeVoxels.Length == 0 || nodeVoxels[0].GetVoxelBlockConfig() == null)
            {
                continue;
            }

            aimNodesCountersByType[nodeVoxels[0].GetVoxelBlockConfig().type]++;
            aimNodesCounter++;
        }
    }

    private static Dictionary<EVoxelBlockType, int> NewCounters()
    {
        Dictionary<EVoxelBlockType, int> counters = new Dictionary<EVoxelBlockType, int>();
        foreach (EVoxelBlockType type in Enum.GetValues(typeof(EVoxelBlockType)))
        {
            counters.Add(type, 0);
        }
        return counters;
    }

    /// <summary>
    /// Marks the voxel annihilated, blinks it, counts it as flying and credits its weapon points.
    /// A voxel already annihilated is not counted twice.
    /// </summary>
    public void Annihilate(VoxelBlock voxel)
    {
        CountLevel();

        if (voxel.IsAnnihilated())
        {
            return;
        }

        voxel.SetIsAnnihilated(true);
        voxel.AnimateAnnihilation();

        // Kinematic voxels (stationary ones, or those the force field takes) never fall, so they
        // are not counted as flying.
        Rigidbody body = voxel.GetComponent<Rigidbody>();
        if (body == null || !body.isKinematic)
        {
            flyingVoxels++;
        }

        if (voxel.GetVoxelBlockConfig() == null)
        {
            return;
        }

        EVoxelBlockType type = voxel.GetVoxelBlockConfig().type;
        annihilatedVoxelsCounters[type]++;

        if (WeaponsManager.Get() != null)
        {
            WeaponsManager.Get().HandleVoxelAnnihilated(voxel, 0, GetPercentVoxels(type));
        }
    }

    /// <summary>
    /// Called by a voxel that a rewind brings back; its weapon points are taken back.
    /// </summary>
    public void DeAnnihilate(VoxelBlock voxel)
    {
        CountLevel();

        if (voxel.GetVoxelBlockConfig() == null)
        {
            return;
        }

        EVoxelBlockType type = voxel.GetVoxelBlockConfig().type;
        if (annihilatedVoxelsCounters[type] > 0)
        {
            annihilatedVoxelsCounters[type]--;
        }

        if (WeaponsManager.Get() != null)
        {
            WeaponsManager.Get().HandleVoxelDeAnnihilated(voxel, GetPercentVoxels(type));
        }
    }

    /// <summary>
    /// Share of the type's voxels annihilated, 0..100 in whole percents.
    /// </summary>
    private float GetPercentVoxels(EVoxelBlockType type)
    {
        if (voxelsCounters[type] == 0)
        {
            return 0;
        }
        return Mathf.Floor(100f * annihilatedVoxelsCounters[type] / voxelsCounters[type]);
    }

    /// <summary>
    /// Called by an aim node that a sweep takes down (its voxels went mad or the force field took
    /// them); nothing is kept per type, IncrementAnnihilatedAimNodesCounter counts the node.
    /// </summary>
    public void AnnihilateAimNode(EVoxelBlockType type)
    {
    }

    /// <summary>
    /// One more aim node is down; the level may now be complete.
    /// </summary>
    public void IncrementAnnihilatedAimNodesCounter()
    {
        CountLevel();
        annihilatedAimNodesCounter++;

        if (SolutionManager.Get() != null)
        {
            SolutionManager.Get().CheckLevelComplete();
        }
    }

    public void DecrementAnnihilatedAimNodesCounter()
    {
        annihilatedAimNodesCounter--;
        if (annihilatedAimNodesCounter < 0)
        {
            annihilatedAimNodesCounter = 0;
        }
    }

    /// <summary>
    /// Share of the level's aim nodes that are down, 0..100; a level without aim nodes counts as 100.
    /// </summary>
    public int GetPercentAimNodes()
    {
        CountLevel();

        if (aimNodesCounter == 0 || annihilatedAimNodesCounter >= aimNodesCounter)
        {
            return 100;
        }
        return annihilatedAimNodesCounter * 100 / aimNodesCounter;
    }

    /// <summary>
    /// A flying voxel reached the "Annihilator" trigger.
    /// </summary>
    public void DecrementFlyingVoxels()
    {
        flyingVoxels--;
        if (flyingVoxels < 0)
        {
            flyingVoxels = 0;
        }
    }

    /// <summary>
    /// Saves the flying voxels; a stack of at most 50 like the other snapshots. Voxel and aim node
    /// totals are not saved: the voxels and nodes take them back themselves through DeAnnihilate and
    /// DecrementAnnihilatedAimNodesCounter.
    /// </summary>
    public void OnSnapshot()
    {
        CountLevel();

        if (flyingVoxelsSnapshot == null)
        {
            flyingVoxelsSnapshot = new int[TimeKeeper.MAX_SNAPSHOTS];
        }

        if (snapshotCounter >= TimeKeeper.MAX_SNAPSHOTS)
        {
            snapshotCounter = TimeKeeper.MAX_SNAPSHOTS - 1;
        }

        flyingVoxelsSnapshot[snapshotCounter] = flyingVoxels;

        snapshotCounter++;
    }

    public void RevertSnapshot()
    {
        if (snapshotCounter == 0)
        {
            return;
        }

        flyingVoxels = flyingVoxelsSnapshot[snapshotCounter - 1];

        snapshotCounter--;
    }

    /// <summary>
    /// After a rewind, sets every weapon row of the UI back to the share of its voxel type destroyed.
    /// </summary>
    public void RefreshUI()
    {
        CountLevel();

        if (WeaponsManager.Get() == null || UIScript.Get() == null)
        {
            return;
        }

        WeaponsManager.WeaponsInVoxels[] setup = WeaponsManager.Get().weaponsInVoxelsSetup;
        for (int i = 0; i < setup.Length; i++)
        {
            for (int j = 0; j < setup[i].availableWeapons.Length; j++)
            {
                if (IsWeaponOnLevel(setup[i].availableWeapons[j].weaponType))
                {
                    UIScript.Get().UpdatePercentText(GetPercentVoxels(setup[i].voxelType), setup[i].availableWeapons[j].weaponType, setup[i].voxelType, null, 0);
                }
            }
        }
    }

    private bool IsWeaponOnLevel(EWeaponType weaponType)
    {
        WeaponsManager.AvailableWeapon[] weaponsOnLevel = WeaponsManager.Get().weaponsOnLevel;
        for (int i = 0; i < weaponsOnLevel.Length; i++)
        {
            if (weaponsOnLevel[i].weaponType.Equals(weaponType))
            {
                return true;
            }
        }
        return false;
    }
}
