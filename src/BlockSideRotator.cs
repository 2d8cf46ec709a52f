/*
 * Side of a block tied to a BlockRotator: a mouse release toggles the clockwise flag unless that
 * rotator is infinite, and OnRotationComplete flips the child sprite 180 degrees about X.
 */
using DG.Tweening;
using UnityEngine;

public class BlockSideRotator : MonoBehaviour
{
	private BlockRotator blockRotator;

	public EBlockSides plane;

	private SpriteRenderer tileSpriteRenderer;

	private bool clockwise;

	private void Awake()
	{
		this.tileSpriteRenderer = base.GetComponentInChildren<SpriteRenderer>();
		this.blockRotator = base.GetComponentInParent<BlockRotator>();
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnMouseUp()
	{
		Debug.Log("OnMouseDown on SIDE");
		if (!this.blockRotator.isInfiniteRotation)
		{
			this.clockwise = !this.clockwise;
		}
	}

	private void OnRotationComplete()
	{
		// The 180-degree step is multiplied onto the current rotation, so each call flips the tile
		// from wherever it is.
		this.tileSpriteRenderer.transform.DORotateQuaternion(this.tileSpriteRenderer.transform.rotation * Quaternion.Euler(180f, 0f, 0f), 0.5f);
		Debug.Log("OnRotationComplete callback");
	}
}
