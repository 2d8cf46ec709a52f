/*
 * Declares wireframe baking modes and a two-value channel choice: UV3 or Color.
 */
using UnityEngine;

namespace WireframeArtist
{
	public enum BakingMode
	{
		Default,
		ScreenSpace,
		WorldSpace,
		Barycentric,
		AngleThreshold
	}

	public enum Channel
	{
		UV3,
		Color
	}
}
