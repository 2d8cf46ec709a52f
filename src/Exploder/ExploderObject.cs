/*
 * Declares the Exploder option and task-type enums and MeshObject, which groups a mesh, its
 * material, a transform snapshot and its source objects into one value.
 */
using UnityEngine;

namespace Exploder
{
  public enum DeactivateOptions { Never, OutsideOfCamera, Timeout }
  public enum FadeoutOptions { None, FadeoutAlpha, ScaleDown }

    public enum TaskType
  {
    None,
    Preprocess,
    ProcessCutter,
    PartialSeparator,
    IsolateMeshIslands,
    PostprocessExplode,
    PostprocessCrack,
    /// <summary>
    /// TaskMax comes last, so its integer value, 7, equals the number of task kinds before it.
    /// </summary>
    TaskMax,
  }

  /// <summary>
  /// A struct, so assignment copies every field; edits to a copy leave the original unchanged.
  /// </summary>
  struct MeshObject
  {
    public ExploderMesh mesh;
    public Material     material;
    public ExploderTransform transform;

    public Transform  parent;
    public Vector3    position;
    public Quaternion rotation;
    public Vector3    localScale;
    public GameObject original;
    public ExploderOption option;
    public GameObject skinnedOriginal;

    public GameObject bakeObject;

    public float distanceRatio;
    public int id;
  }
}
