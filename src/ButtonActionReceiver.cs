using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class ButtonActionReceiver : MonoBehaviour, IButtonActionReceiver{

	//in game logic

	private bool isActionInProgress;
	private Quaternion originRotation;
	private Quaternion targetRotation;
	private bool activePressedState = false;

	private float rotateByAngle = 90f;
	public bool isBlockActionReceiver = false; //used to make sure the block doesn't become a child of the ButtonActionRevceiver on rotation so that the blocks would remain siblings.. since on revceiver entity is children we do some magic to make sure on animation we play in the correct PARENT in order to remove the tranform animations from it till we return back the block to its pivot parent.
	public bool reverseInitAction = false;
	public bool rotateBy180 = false;

	float rotationTime = 0.5f;

	Vector3 originPosition = Vector3.zero;
	Vector3 targetPosition = Vector3.zero;

	private Transform originalParentGroup;

	public EButtonActionType actionType;

	public EBlockSides planeOfRotation;
	public EBlockSides planeOfMovement;
	public float moveByUnits = 1;

	public List<Transform> blockToTakeAction;

	private bool isReverseAction = false;

	// Use this for initialization
	void Awake () {
		if(rotateBy180){
			rotateByAngle = 180f;
		}
		originalParentGroup = this.transform.parent;
		CalculateTargetsAndStoreOrigins();
	}

	private void CalculateTargetsAndStoreOrigins(){
		CalculateRotations();
		CalculateMovements();
	}

	private void CalculateMovements(){
		originPosition = this.transform.position;

		float directionSign = 1f;

		if(reverseInitAction == false){

		}else{
			directionSign *= -1f;
		}

		targetPosition = this.transform.position;
		switch(planeOfMovement){
		case EBlockSides.PLANE_X:
			targetPosition.x += moveByUnits * directionSign;
			break;
		case EBlockSides.PLANE_Y:
			targetPosition.y += moveByUnits * directionSign;
			break;
		case EBlockSides.PLANE_Z:
			targetPosition.z += moveByUnits * directionSign;
			break;
		}
	}

	private void CalculateRotations(EBlockSides newPlaneOfRotation){
		switch(newPlaneOfRotation){
		case EBlockSides.X_BACKWARD:
			planeOfRotation = EBlockSides.PLANE_Z;
			break;
		case EBlockSides.X_FORWARD:
			planeOfRotation = EBlockSides.PLANE_Z;
			break;
		case EBlockSides.Y_BACKWARD:
			planeOfRotation = EBlockSides.PLANE_Y;
			break;
		case EBlockSides.Y_FORWARD:
			planeOfRotation = EBlockSides.PLANE_Y;
			break;
		case EBlockSides.Z_BACKWARD:
			planeOfRotation = EBlockSides.PLANE_X;
			break;
		case EBlockSides.Z_FORWARD:
			planeOfRotation = EBlockSides.PLANE_X;
			break;
		}

		CalculateRotations();

	}

	private void CalculateRotations(){
		originRotation = transform.rotation;
		
		Quaternion rotationStep = Quaternion.identity;

		float directionSign = 1f;

		if(reverseInitAction == false){

		}else{
			directionSign *= -1f;
		}

		switch(planeOfRotation){
		case EBlockSides.PLANE_X:
			rotationStep = Quaternion.Euler(rotateByAngle * directionSign,0f,0f);
			break;
		case EBlockSides.PLANE_Y:
			rotationStep = Quaternion.Euler(0f,-rotateByAngle * directionSign,0f);
			break;
		case EBlockSides.PLANE_Z:
			rotationStep = Quaternion.Euler(0f,0f,rotateByAngle * directionSign);
			break;
		}

				this.targetRotation = this.transform.rotation * rotationStep ;
	}

	public void RotateByButton(ButtonAction buttonAction){
		if(buttonAction.isPressed == true){
					Rotate (targetRotation);
		}else{
			Rotate (originRotation);
		}
	}


	public void MoveByButton(ButtonAction buttonAction){
		if(buttonAction.isPressed == true){
					Move (targetPosition);
		}else{
			Move(originPosition);
		}
	}

	private void Rotate(Quaternion targetRotationIn){
		DOTween.Kill (this.transform,false);
		
		this.transform.parent = originalParentGroup.parent;

		if(this.blockToTakeAction != null && this.blockToTakeAction.Count > 0){
			for(int i = 0; i< this.blockToTakeAction.Count; i++){
					this.blockToTakeAction[i].transform.parent = this.transform;
			}
		}else{
			originalParentGroup.parent = this.transform;
		}
		

		this.transform.DORotateQuaternion(targetRotationIn,rotationTime).OnComplete(OnRotationByButtonComplete);
	}

	public void Move(Vector3 targetPositionIn){
		DOTween.Kill (this.transform,false);

		//here we can have three types of movements:
		// Block -> along a certain axis PLANE_X, PALNE_Y, PLANE_Z
		// Mover Side  -> along a certain axis PLANE_X, PALNE_Y, PLANE_Z
		// 	Mover Forward -> compliant with his constant forward direction relative to the camera view

		//in the case of a block ( T1 -> has no need for a group taking hold of it, because we are moving only a single cube ...don't we? hahahaha
		if(isBlockActionReceiver == false){
			this.transform.parent = originalParentGroup.parent;
			if(this.blockToTakeAction != null && this.blockToTakeAction.Count > 0){
				for(int i = 0; i< this.blockToTakeAction.Count; i++){
					this.blockToTakeAction[i].transform.parent = this.transform;
				}
			}else{
				originalParentGroup.parent = this.transform;
			}

		}

		this.transform.DOMove (targetPositionIn, rotationTime).OnComplete (OnRotationByButtonComplete);
	}

	public void OnButtonPressed(ButtonAction buttonAction){
		Debug.Log("ButtonActionReceiver: " + this.transform.name + " OnButtonPressed: action: " + actionType + " activePressedState: " + activePressedState + " isPressed: " + buttonAction.isPressed);

		//when the receiver got a message from its parent setter that its entity was pressed or not pressed, basically only to confirm that the same command will not be passed and executed again
		if(buttonAction.isPressed != activePressedState){
			//if it is perssed we 
			switch(actionType){
				case EButtonActionType.ROTATE:
					RotateByButton(buttonAction);
				break;
				case EButtonActionType.MOVE:
					MoveByButton(buttonAction);
				break;
				case EButtonActionType.EXPAND_FIGURE:
					//now we need to SEND THE SAME SIGNAL
					ExpandFigure(buttonAction);
					break;
				case EButtonActionType.COLLAPSE_FIGURE:

					break;
			}

			activePressedState = buttonAction.isPressed; //this method passes the button action into the block receiver so it could act accordingly, and update the following state so it would not re-execute unless we pass an update on the button pressed state
		}
	}

	public void ExpandFigure(ButtonAction buttonAction){
		if(blockToTakeAction != null && blockToTakeAction.Count > 0){
			for(int i = 0; i < blockToTakeAction.Count; i ++){
				blockToTakeAction[i].GetComponent<ButtonActionReceiver>().OnButtonPressed(buttonAction);
			}
		}
	}

	//debug action
	public void AddBlocks(List<RubikSideManager> cubes, EBlockSides newPlaneOfRotation){//adding this from config in case we want to be more efficient for this time around
		blockToTakeAction = new List<Transform>();
		for(int i = 0; i< cubes.Count; i ++){
			blockToTakeAction.Add(cubes[i].transform);
		}

		CalculateRotations(newPlaneOfRotation);

		Rotate(targetRotation);
	}

	void OnRotationByButtonComplete(){
		isActionInProgress = false;
		isReverseAction = false;
		//this is all about parenting the pivot parent so that we could use the transforms in the hierarchy sequence given by the editor.. so in the hierarchy - any anaimation that is made on a block will be parented by the parent so the local transforms will stay the same in the parent versus in the parent of the parent as well..so we have to revert to that call at the end of the animation - as big as mother trucker would say - like we did not anticipate that
		if(isBlockActionReceiver == false){
			originalParentGroup.parent = this.transform.parent;
			if(this.blockToTakeAction != null && this.blockToTakeAction.Count > 0){
				for(int i = 0; i< this.blockToTakeAction.Count; i++){
					this.blockToTakeAction[i].transform.parent = originalParentGroup;
				}
			}else{
				this.transform.parent = originalParentGroup;
			}

			this.transform.parent = originalParentGroup;
		}
	}

	public bool GetActivePressedState(){
		return activePressedState;
	}
}
