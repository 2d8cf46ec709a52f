/*
 * Outer block group. Awake collects all VoxelBlocks and the first AimNode beneath it, and inits
 * from its type and gravity flag the blocks that no nested VoxelBlocksChildContainer owns.
 */
using UnityEngine;

public class VoxelBlocksContainer : MonoBehaviour {

	private VoxelBlock[] blocks;
	private AimNode aimNode;
    public bool isGravitable;
    public EVoxelBlockType type;

	void Awake()
	{
		blocks = GetComponentsInChildren<VoxelBlock>();
		aimNode = GetComponentInChildren<AimNode>();
        VoxelBlockConfig voxelBlockConfig = VoxelBlockConfig.Init(type);
        for (var i = 0; i < blocks.Length; i++)
        {
            voxelBlockConfig.isGravitable = isGravitable;
            // Skipping those blocks keeps the child container's type and gravity settings from
            // being overwritten.
            if(!blocks[i].HasVoxelBlocksChildContainer()) blocks[i].Init(voxelBlockConfig);
        }
	}

    public VoxelBlock[] GetVoxelBlocks()
    {
        return blocks;
    }

	public AimNode GetAimNode()
	{
		return aimNode;
	}
	
	// Update is called once per frame
	void Update () {

	}
}
