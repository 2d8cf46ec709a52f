/*
 * Requires a MeshFilter on the same object and has an empty Start method.
 */
using UnityEngine;
[RequireComponent(typeof(MeshFilter))]

public class ReverseNormals : MonoBehaviour
{
    void Start()
    {
    }
}
