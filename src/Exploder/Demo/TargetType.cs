/*
 * Declares the four target categories used by the Exploder demo.
 */
using UnityEngine;

namespace Exploder.Demo
{
  public enum TargetType { DestroyableObject, UseObject, Default, None }
}
