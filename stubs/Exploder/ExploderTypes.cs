// Stand-in for the Exploder asset's data types ExploderOption, ExploderMesh and ExploderTransform (namespace Exploder).
using UnityEngine;

namespace Exploder
{
	/// <summary>
	/// Per-object explosion settings; its presence marks the object as explodable.
	/// </summary>
	public class ExploderOption : MonoBehaviour
	{
	}

	/// <summary>
	/// The mesh the exploder cuts.
	/// </summary>
	public class ExploderMesh
	{
	}

	/// <summary>
	/// The pose the exploder keeps for a piece.
	/// </summary>
	public class ExploderTransform
	{
	}
}
