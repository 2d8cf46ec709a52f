/*
 * Side of a block that reacts to mouse release by flipping its clockwise flag, unless the parent
 * BlockMover rotates infinitely. OnRotationComplete turns the child sprite half a turn about X
 * over 0.5 seconds.
 */
using DG.Tweening;
using UnityEngine;

public class BlockSideMover : MonoBehaviour
{
	private BlockFeatureManager blockFeatureManager;

	private BlockMover blockMover;

	public EBlockSides plane;

	public EBlockSides direction;

	private SpriteRenderer tileSpriteRenderer;

	private bool clockwise;

	private void Awake()
	{
		this.tileSpriteRenderer = base.GetComponentInChildren<SpriteRenderer>();
		// Looked up once; OnMouseUp needs a BlockMover on this object or an ancestor.
		this.blockMover = base.GetComponentInParent<BlockMover>();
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
		if (!this.blockMover.isInfiniteRotation)
		{
			this.clockwise = !this.clockwise;
		}
	}

	private void OnRotationComplete()
	{
		this.tileSpriteRenderer.transform.DORotateQuaternion(this.tileSpriteRenderer.transform.rotation * Quaternion.Euler(180f, 0f, 0f), 0.5f);
		Debug.Log("OnRotationComplete callback");
	}
}
