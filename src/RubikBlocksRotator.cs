/*
 * Drives a pivot transform that rotates or moves blocks between a stored origin pose and a
 * precomputed target pose with DOTween. Targets are computed in Awake, and again in AddBlocks for
 * a side chosen at run time. OnButtonPressed acts only when the pressed state changes: pressing
 * tweens toward the target, releasing tweens back to the origin. Before each tween the blocks are
 * parented under this transform, and afterwards OnRotationByButtonComplete hands them back to
 * originalParentGroup and tells TouchController to reset cubes.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class RubikBlocksRotator : MonoBehaviour
{
	private bool isActionInProgress;

	private Quaternion originRotation;

	private Quaternion targetRotation;

	private Vector3 originPosition = Vector3.zero;

	private Vector3 targetPosition = Vector3.zero;

	private bool activePressedState;

	public bool isBlockActionReceiver;

	public bool reverseInitAction;

	public bool rotateBy180;

	public float moveByUnits = 1f;

	private float rotateByAngle = 90f;

	private float rotationTime = 0.5f;

	public Transform originalParentGroup;

	public EButtonActionType actionType;

	public EBlockSides planeOfRotation;

	public EBlockSides planeOfMovement;

	public List<Transform> blockToTakeAction;

	private bool isReverseAction;

	private void Awake()
	{
		// Must happen before the targets are computed, because CalculateRotations reads
		// rotateByAngle.
		if (this.rotateBy180)
		{
			this.rotateByAngle = 180f;
		}
		this.CalculateTargetsAndStoreOrigins();
	}

	private void CalculateTargetsAndStoreOrigins()
	{
		this.CalculateRotations();
		this.CalculateMovements();
	}

	private void CalculateMovements()
	{
		this.originPosition = base.transform.position;
		// Worked example: with moveByUnits 1, reverseInitAction true and PLANE_Y, a start of (0,
		// 2, 0) gives targetPosition (0, 1, 0). Any other plane leaves the target equal to the
		// origin.
		float direction = 1f;
		if (this.reverseInitAction)
		{
			direction *= -1f;
		}
		this.targetPosition = base.transform.position;
		switch (this.planeOfMovement)
		{
		case EBlockSides.PLANE_X:
			this.targetPosition.x += this.moveByUnits * direction;
			break;
		case EBlockSides.PLANE_Y:
			this.targetPosition.y += this.moveByUnits * direction;
			break;
		case EBlockSides.PLANE_Z:
			this.targetPosition.z += this.moveByUnits * direction;
			break;
		}
	}

	private void CalculateRotations(EBlockSides newPlaneOfRotation)
	{
		// Converts the chosen side into the axis to turn about and whether to negate the turn;
		// unlisted values keep the current plane and flag.
		switch (newPlaneOfRotation)
		{
		case EBlockSides.X_BACKWARD:
			this.planeOfRotation = EBlockSides.PLANE_Z;
			Debug.Log("------------ ROTATION X_BACKWARD PLANE_Z 1111 ");
			this.reverseInitAction = false;
			break;
		case EBlockSides.X_FORWARD:
			this.planeOfRotation = EBlockSides.PLANE_Z;
			Debug.Log("------------ ROTATION X_FORWARD PLANE_Z 2222 ");
			this.reverseInitAction = true;
			break;
		case EBlockSides.Y_BACKWARD:
			this.planeOfRotation = EBlockSides.PLANE_Y;
			Debug.Log("------------ ROTATION Y_BACKWARD PLANE_Y 3333 ");
			this.reverseInitAction = true;
			break;
		case EBlockSides.Y_FORWARD:
			this.planeOfRotation = EBlockSides.PLANE_Y;
			Debug.Log("------------ ROTATION Y_FORWARD PLANE_Y 4444 ");
			this.reverseInitAction = false;
			break;
		case EBlockSides.Z_BACKWARD:
			this.planeOfRotation = EBlockSides.PLANE_X;
			Debug.Log("------------ ROTATION Z_BACKWARD PLANE_X 555 ");
			this.reverseInitAction = true;
			break;
		case EBlockSides.Z_FORWARD:
			this.planeOfRotation = EBlockSides.PLANE_X;
			this.reverseInitAction = false;
			Debug.Log("------------ ROTATION Z_FORWARD PLANE_X 666 ");
			break;
		}
		this.CalculateRotations();
	}

	private void CalculateRotations()
	{
		this.originRotation = base.transform.rotation;
		Quaternion rotationStep = Quaternion.identity;
		float direction = 1f;
		if (this.reverseInitAction)
		{
			direction *= -1f;
		}
		switch (this.planeOfRotation)
		{
		case EBlockSides.PLANE_X:
			rotationStep = Quaternion.Euler(this.rotateByAngle * direction, 0f, 0f);
			break;
		case EBlockSides.PLANE_Y:
			// The Y case negates the angle: with reverseInitAction false and 90 degrees the step
			// is -90 about Y, while X and Z get +90.
			rotationStep = Quaternion.Euler(0f, -this.rotateByAngle * direction, 0f);
			break;
		case EBlockSides.PLANE_Z:
			rotationStep = Quaternion.Euler(0f, 0f, this.rotateByAngle * direction);
			break;
		}
		this.targetRotation = base.transform.rotation * rotationStep;
	}

	public void RotateByButton(ButtonAction buttonAction)
	{
		if (buttonAction.isPressed)
		{
			this.Rotate(this.targetRotation);
		}
		else
		{
			this.Rotate(this.originRotation);
		}
	}

	public void MoveByButton(ButtonAction buttonAction)
	{
		if (buttonAction.isPressed)
		{
			this.Move(this.targetPosition);
		}
		else
		{
			this.Move(this.originPosition);
		}
	}

	private void Rotate(Quaternion targetRotationIn)
	{
		// Stops any tween still running on this transform so a new press or release can take over
		// mid-way.
		DOTween.Kill(base.transform, false);
		base.transform.parent = this.originalParentGroup.parent;
		// With a block list only those blocks turn with the pivot; otherwise the whole
		// originalParentGroup is attached and turns.
		if (this.blockToTakeAction != null && this.blockToTakeAction.Count > 0)
		{
			for (int i = 0; i < this.blockToTakeAction.Count; i++)
			{
				this.blockToTakeAction[i].transform.parent = base.transform;
			}
		}
		else
		{
			this.originalParentGroup.parent = base.transform;
		}
		base.transform.DORotateQuaternion(targetRotationIn, this.rotationTime).OnComplete(new TweenCallback(this.OnRotationByButtonComplete));
	}

	public void Move(Vector3 targetPositionIn)
	{
		DOTween.Kill(base.transform, false);
		// Action receivers move alone; other pivots reparent the blocks exactly as Rotate does.
		if (!this.isBlockActionReceiver)
		{
			base.transform.parent = this.originalParentGroup.parent;
			if (this.blockToTakeAction != null && this.blockToTakeAction.Count > 0)
			{
				for (int i = 0; i < this.blockToTakeAction.Count; i++)
				{
					this.blockToTakeAction[i].transform.parent = base.transform;
				}
			}
			else
			{
				this.originalParentGroup.parent = base.transform;
			}
		}
		base.transform.DOMove(targetPositionIn, this.rotationTime, false).OnComplete(new TweenCallback(this.OnRotationByButtonComplete));
	}

	public void OnButtonPressed(ButtonAction buttonAction)
	{
		Debug.Log(string.Concat(new object[]
		{
			"ButtonActionReceiver: ",
			base.transform.name,
			" OnButtonPressed: action: ",
			this.actionType,
			" activePressedState: ",
			this.activePressedState,
			" isPressed: ",
			buttonAction.isPressed
		}));
		// Repeated events with the same pressed state are ignored; only a change triggers an
		// action.
		if (buttonAction.isPressed != this.activePressedState)
		{
			switch (this.actionType)
			{
			case EButtonActionType.ROTATE:
				this.RotateByButton(buttonAction);
				break;
			case EButtonActionType.MOVE:
				this.MoveByButton(buttonAction);
				break;
			case EButtonActionType.EXPAND_FIGURE:
				this.ExpandFigure(buttonAction);
				break;
			}
			this.activePressedState = buttonAction.isPressed;
		}
	}

	public void ExpandFigure(ButtonAction buttonAction)
	{
		if (this.blockToTakeAction != null && this.blockToTakeAction.Count > 0)
		{
			for (int i = 0; i < this.blockToTakeAction.Count; i++)
			{
				// Forwards the same event to the ButtonActionReceiver on each listed block.
				this.blockToTakeAction[i].GetComponent<ButtonActionReceiver>().OnButtonPressed(buttonAction);
			}
		}
	}

	public void AddBlocks(List<RubikSideManager> cubes, EBlockSides newPlaneOfRotation)
	{
		this.blockToTakeAction = new List<Transform>();
		for (int i = 0; i < cubes.Count; i++)
		{
			this.blockToTakeAction.Add(cubes[i].transform);
		}
		// Targets are recomputed for the new side, and the rotation starts at once without a
		// button event or any change to activePressedState.
		this.CalculateRotations(newPlaneOfRotation);
		this.Rotate(this.targetRotation);
	}

	private void OnRotationByButtonComplete()
	{
		this.isActionInProgress = false;
		this.isReverseAction = false;
		// When isBlockActionReceiver is set this step is skipped, and the pivot keeps its current
		// parent and rotation.
		if (!this.isBlockActionReceiver)
		{
			// The group goes back under the pivot's parent, then each block moves into the group;
			// reparenting keeps world pose, so blocks stay where the tween left them.
			this.originalParentGroup.parent = base.transform.parent;
			if (this.blockToTakeAction != null && this.blockToTakeAction.Count > 0)
			{
				for (int i = 0; i < this.blockToTakeAction.Count; i++)
				{
					this.blockToTakeAction[i].transform.parent = this.originalParentGroup;
				}
			}
			else
			{
				base.transform.parent = this.originalParentGroup;
			}
			base.transform.parent = this.originalParentGroup.parent;
			// Resetting the rotation only after the blocks are detached returns the pivot to its
			// origin pose without moving them, ready for the next turn.
			base.transform.rotation = this.originRotation;
		}
		// Runs after every finished rotate or move tween, whether or not the grouping was undone.
		TouchController.Get().ResetRubikCubes();
	}

	public bool GetActivePressedState()
	{
		return this.activePressedState;
	}
}
