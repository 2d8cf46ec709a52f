/*
 * Inits every VoxelBlock under it with one VoxelBlockConfig built from its type, with gravity
 * taken from its own isGravitable flag.
 */
using UnityEngine;

public class VoxelBlocksChildContainer : MonoBehaviour {

	private VoxelBlock[] blocks;
    public bool isGravitable;
    public EVoxelBlockType type;

	void Awake()
	{
		blocks = GetComponentsInChildren<VoxelBlock>();
        VoxelBlockConfig voxelBlockConfig = VoxelBlockConfig.Init(type);
        for (var i = 0; i < blocks.Length; i++)
        {
            voxelBlockConfig.isGravitable = isGravitable;
            blocks[i].Init(voxelBlockConfig);
        }
	}
	
	// Update is called once per frame
	void Update () {

	}
}
