/*
 * Turns the attached mesh inside out once on wake, so it is seen from the inside, by reversing
 * each triangle's winding and flipping every normal.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class MeshInverter : MonoBehaviour {
    void Awake () {
        Mesh mesh = GetComponent<MeshFilter>().mesh;
        int[] triangles = mesh.triangles;
        for (int i = 0, n = triangles.Length / 3; i < n; i++) {
            int firstIndex = triangles[i * 3];
            // Swapping the first two indices reverses the winding, e.g. triangle (4,5,6) becomes
            // (5,4,6).
            triangles[i * 3] = triangles[i * 3 + 1];
            triangles[i * 3 + 1] = firstIndex;
        }
        mesh.triangles = triangles;
        Vector3[] normals = mesh.normals;
        for (int i = 0; i < normals.Length; i++) {
            normals[i] = -normals[i];
        }
        mesh.normals = normals;
    }

    // Update is called once per frame
    void Update () {
		
	}
}
