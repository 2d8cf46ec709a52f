/*
 * Turns a block's parent transform by a fixed 90-degree step with a DOTween tween, either from a
 * button (always about X) or from a BlockSide that supplies the plane and direction. isRotating is
 * set when a tween starts and cleared in the completion handlers, so calls made while a tween runs
 * are ignored. Rotate also stores a callback, and OnRotationComplete invokes it once the tween
 * ends unless isInfiniteRotation is set.
 */
using DG.Tweening;
using UnityEngine;

public class BlockRotator : MonoBehaviour
{
	public bool isInfiniteRotation;

	private bool isRotating;

	protected BlockRotator.AfterRotationDelegate callbackAction;

	private float rotateByAngle = 90f;

	private float rotationTime = 0.5f;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void RotateByButton(bool clockwise)
	{
		if (!this.isRotating)
		{
			this.isRotating = true;
			Quaternion rotationStep = Quaternion.identity;
			// Clockwise maps to a negative angle, so 90 * -1 gives a -90 degree step about the
			// chosen axis.
			float direction = 1f;
			if (clockwise)
			{
				direction = -1f;
			}
			// The switch value is a constant, so this path always takes the PLANE_X case.
			switch (EBlockSides.PLANE_X)
			{
			case EBlockSides.PLANE_X:
				rotationStep = Quaternion.Euler(this.rotateByAngle * direction, 0f, 0f);
				break;
			case EBlockSides.PLANE_Y:
				rotationStep = Quaternion.Euler(0f, -this.rotateByAngle * direction, 0f);
				break;
			case EBlockSides.PLANE_Z:
				rotationStep = Quaternion.Euler(0f, 0f, this.rotateByAngle * direction);
				break;
			}
			// The step is applied in the local space of this block's current rotation, but the
			// tween drives the parent transform.
			Quaternion endValue = base.transform.rotation * rotationStep;
			base.transform.parent.DORotateQuaternion(endValue, this.rotationTime).OnComplete(new TweenCallback(this.OnRotationByButtonComplete));
		}
	}

	public void Rotate(BlockSide activeBlockSide, BlockRotator.AfterRotationDelegate callbackActionIn)
	{
		// The callback is replaced even while a rotation is running, so that tween's completion
		// calls the newest callback.
		this.callbackAction = callbackActionIn;
		if (!this.isRotating)
		{
			Debug.Log("Rotate block");
			this.isRotating = true;
			Quaternion rotationStep = Quaternion.identity;
			float direction = 1f;
			if (activeBlockSide.clockwise)
			{
				direction = -1f;
			}
			switch (activeBlockSide.plane)
			{
			case EBlockSides.PLANE_X:
				rotationStep = Quaternion.Euler(this.rotateByAngle * direction, 0f, 0f);
				break;
			case EBlockSides.PLANE_Y:
				rotationStep = Quaternion.Euler(0f, -this.rotateByAngle * direction, 0f);
				break;
			case EBlockSides.PLANE_Z:
				rotationStep = Quaternion.Euler(0f, 0f, this.rotateByAngle * direction);
				break;
			}
			Quaternion endValue = base.transform.rotation * rotationStep;
			base.transform.parent.DORotateQuaternion(endValue, this.rotationTime).OnComplete(new TweenCallback(this.OnRotationComplete));
		}
	}

	private void OnRotationByButtonComplete()
	{
		this.isRotating = false;
	}

	private void OnRotationComplete()
	{
		this.isRotating = false;
		if (!this.isInfiniteRotation)
		{
			Debug.Log("Call callback action");
			this.callbackAction();
		}
	}

	public delegate void AfterRotationDelegate();
}
