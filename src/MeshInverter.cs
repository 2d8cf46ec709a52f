using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class MeshInverter : MonoBehaviour {
    void Awake () {
        Mesh mesh = GetComponent<MeshFilter>().mesh;
        int[] t = mesh.triangles;
        // Swapping two indices per triangle reverses its winding, so the other face side renders.
        for (int i = 0, n = t.Length / 3; i < n; i++) {
            int a = t[i * 3];
            t[i * 3] = t[i * 3 + 1];
            t[i * 3 + 1] = a;
        }
        mesh.triangles = t;
        // Normals are negated to match the flipped faces for lighting.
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
