/*
 * Helpers that tween a transform to a position in 0.5 seconds, or scatter the voxels onto a sphere
 * of radius 70 around the world origin.
 */
using UnityEngine;
using DG.Tweening;

public class VoxelAnimator : MonoBehaviour {
	private VoxelBlock[] voxels;

	void Awake () {

	}

	private void AnimateVoxelsToInitPosition()
	{
		for(int i = 0; i < voxels.Length; i++)
		{
		}

	}

	private void AnimateVoxelToPosition(Transform target, Vector3 targetPosition)
	{
		target.DOMove(targetPosition, 0.5f);
	}

	private void ScatterVoxels()
	{
		for(int i = 0; i < voxels.Length; i++)
		{
			// onUnitSphere has length 1, so every voxel lands exactly 70 units from the origin.
			voxels[i].transform.position = Random.onUnitSphere * 70;
		}
	}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
