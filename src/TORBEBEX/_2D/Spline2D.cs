/*
 * An empty MonoBehaviour; its attributes make Unity add a MeshFilter and a MeshRenderer.
 */
using UnityEngine;

namespace TORBEBEX._2D
{
    [RequireComponent(typeof(MeshFilter)), RequireComponent(typeof(MeshRenderer))]
    public class Spline2D : MonoBehaviour
    {
    }
}
