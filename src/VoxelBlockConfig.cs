using UnityEngine;

/// <summary>
/// Physical settings and colour of a voxel type, read by VoxelBlock.Init. Stronger types are heavier
/// and need a faster hit (squared velocity above staticVelMagThreshold) before they break loose.
/// STATIONARY voxels are kinematic and never move.
/// </summary>
public class VoxelBlockConfig
{
    public EVoxelBlockType type;
    public bool isGravitable;
    public bool isKinematic;
    public float mass;
    public float staticVelMagThreshold;
    public float gravityMagThreshold;
    // Hex colour from ColorConfig.Voxel.
    public string color;

    /// <summary>
    /// Returns a new config each call, so callers may change it (isGravitable) freely.
    /// </summary>
    public static VoxelBlockConfig Init(EVoxelBlockType type)
    {
        VoxelBlockConfig config = new VoxelBlockConfig();
        config.type = type;
        config.isGravitable = false;
        config.isKinematic = false;

        switch (type)
        {
            case EVoxelBlockType.ULTRA_LIGHT:
                config.mass = 1f;
                config.staticVelMagThreshold = 0.5f;
                config.gravityMagThreshold = 1f;
                config.color = ColorConfig.Voxel.ULTRA_LIGHT;
                break;
            case EVoxelBlockType.LIGHT:
                config.mass = 2f;
                config.staticVelMagThreshold = 1f;
                config.gravityMagThreshold = 1.8f;
                config.color = ColorConfig.Voxel.LIGHT;
                break;
            case EVoxelBlockType.MEDIUM:
                config.mass = 10f;
                config.staticVelMagThreshold = 1.8f;
                config.gravityMagThreshold = 2.8f;
                config.color = ColorConfig.Voxel.MEDIUM;
                break;
            case EVoxelBlockType.STRONG:
                config.mass = 50f;
                config.staticVelMagThreshold = 3f;
                config.gravityMagThreshold = 4f;
                config.color = ColorConfig.Voxel.STRONG;
                break;
            case EVoxelBlockType.ULTRA_STRONG:
                config.mass = 5000f;
                config.staticVelMagThreshold = 6f;
                config.gravityMagThreshold = 8f;
                config.color = ColorConfig.Voxel.ULTRA_STRONG;
                break;
            case EVoxelBlockType.STATIONARY:
                config.mass = 100000f;
                config.isKinematic = true;
                config.staticVelMagThreshold = 10000f;
                config.gravityMagThreshold = 10000f;
                config.color = ColorConfig.Voxel.STATIONARY;
                break;
        }

        return config;
    }
}
