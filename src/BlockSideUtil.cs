/*
 * Maps a BlockSide's plane and direction to one of six combined side values.
 */
using System;
using UnityEngine;

public class BlockSideUtil : MonoBehaviour
{
	public static EBlockSides GetSideType(BlockSide blockSide)
	{
		if (blockSide.plane.Equals(EBlockSides.PLANE_X))
		{
			// Any direction other than DIRECTION_FORWARD counts as backward.
			if (blockSide.direction.Equals(EBlockSides.DIRECTION_FORWARD))
			{
				return EBlockSides.X_FORWARD;
			}
			return EBlockSides.X_BACKWARD;
		}
		else if (blockSide.plane.Equals(EBlockSides.PLANE_Y))
		{
			if (blockSide.direction.Equals(EBlockSides.DIRECTION_FORWARD))
			{
				return EBlockSides.Y_FORWARD;
			}
			return EBlockSides.Y_BACKWARD;
		}
		else
		{
			if (blockSide.plane.Equals(EBlockSides.PLANE_Z))
			{
				if (blockSide.direction.Equals(EBlockSides.DIRECTION_FORWARD))
				{
					return EBlockSides.Z_FORWARD;
				}
				return EBlockSides.Z_BACKWARD;
			}
			// A plane outside X, Y and Z falls back to X_BACKWARD rather than failing.
			return EBlockSides.X_BACKWARD;
		}
	}
}
