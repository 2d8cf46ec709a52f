/*
 * Copies the transform's up vector into a public field on wake and every frame, and offers a
 * static vector remap.
 */
using UnityEngine;

public class GroupChildren : MonoBehaviour
{
	public Vector3 vectorUP;

	private void Awake()
	{
		this.vectorUP = base.transform.up;
	}

	private void Start()
	{
	}

	private void Update()
	{
		this.vectorUP = base.transform.up;
	}

	public static Vector3 FloorValue(Vector3 pos)
	{
		// For example (1, 2, 3) becomes (3, 5, 2).
		return new Vector3(pos.x + pos.y, pos.z + pos.y, pos.y);
	}
}
