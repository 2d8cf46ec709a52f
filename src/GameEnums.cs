/*
 * Declares three global game enums: weapon kinds, voxel block strengths from ULTRA_LIGHT through
 * STATIONARY, and connector shapes.
 */
using UnityEngine;


    public enum EWeaponType
    {
        METEOR,
        BOMB,
        SUPERBALL,
        DOUBLEBALL,
        BLOCK_MOVER,
        METEOR_FORCE_FIELD
    }
	public enum EVoxelBlockType 
	{
		ULTRA_LIGHT,
		LIGHT,
		MEDIUM,
		STRONG,
		ULTRA_STRONG,
		STATIONARY
	}
    public enum EConnectorTypes
    {
        DOT,
        X,
        SQUARE,
        SINGLE,
        DOUBLE,
        TRIPLE
    }
