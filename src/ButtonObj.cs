using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class ButtonObj : MonoBehaviour {
	public List<GameObject> connectedGameObjects;
	private MovableObject movableObjectOnButton;
	private bool isPressed = false;
	public int orderInSequence = -1;//optional
	bool isStay = false;
	bool isColliding = false;
	private bool isButtonLocked = false;
	private ButtonCylinder cylinder;

	void Awake() {
		cylinder = GetComponentInChildren<ButtonCylinder>();

		foreach (GameObject connectedObject in connectedGameObjects) {
			ButtonsActionSequencer actionSequencer = connectedObject.GetComponent<ButtonsActionSequencer> ();
			if (actionSequencer != null) {
				actionSequencer.AddEntangledButton (this);
			}
		}
	}

	public void SetIsPressed(bool state){
		isPressed = state;
	}

	public bool IsPressed(){
		return isPressed;
	}

//	public inherited function called on entering the region/ zone /trigger
	void OnTriggerEnter(Collider collider){
		//if blockstep returns 0 it can be pressed again!!
		//so to correct that we update the ISSTAY interesection of the button with the block.. so that we could wait till the block moves- then we look for the next step entering - we are stepping on either block or block mover..
		if(isStay == false && isButtonLocked == false){
			//first we check which object we' walking over
			MovableObject movableObject = collider.transform.GetComponentInParent<MovableObject>();
			if(movableObject != null && movableObject.IsMoving() == false){
				if(IsPressed() == false){
					SetMovableObjectOnButton(movableObject);
					
					TurnButtonOn();
					
					isStay = true;
				}
			}
		}

		if (isButtonLocked == true) {//while connected entities are locked when any button stay on them
			MovableObject movableObject = collider.transform.GetComponentInParent<MovableObject> ();
			if (movableObject != null && movableObject.IsMoving () == false) {
				if (IsPressed () == true) {
					SetMovableObjectOnButton (movableObject);
				} else {
					SetMovableObjectOnButton (movableObject);
					
					TurnButtonOn ();
					
					isStay = true;
				}
			}
		}
	}




	private void AnimatePressed(bool isPressed){
		float offsetY = -0.4f;

		if(isPressed == false){
			offsetY = 0.4f;
		}
		cylinder.transform.DOLocalMoveY(cylinder.transform.localPosition.y+offsetY, 0.2f);
	}

//	public inherited function called on staying in the region/ zone /scene
	void OnTriggerStay(Collider collider){
		//I guess we want here to make sure the block has been touching the button rather than just been near the button as would have been dealt with in the onenter region function.
		//as we wrote in the onenter region function we want to make sure that the block turned its lights off then on again, so we had to make sure to distinguish between the two ...
		if(IsPressed() == true){
			isStay = true;
		}
	}

	//public inherited function called on leaving the region/ zone /scene
	void OnTriggerExit(Collider collider){
		if(IsPressed() == true && isButtonLocked == false){//prevent changing the state of the button if transistions are locked, the entitties will get updated only on loading of the level
			MovableObject movableObject = collider.transform.GetComponentInParent<MovableObject>();
			if(movableObject != null && movableObject.IsMoving() == false){
				SetMovableObjectOnButton(null);
				TurnButtonOff();
			}
		}
	}

	private void TurnButtonOn(){	
		SetIsPressed(true);
		
		AnimatePressed(IsPressed());
		
		Action(IsPressed());
	}

	private void TurnButtonOff() {	
		SetIsPressed(false);
		
		AnimatePressed(IsPressed());
		
		Action(IsPressed());
	}

	void Action(bool activateConnectedItem){
		for(int i = 0; i< connectedGameObjects.Count; i ++){
			if(connectedGameObjects[i] != null){
				ButtonAction buttonAction;
				buttonAction.isPressed = activateConnectedItem;
				buttonAction.orderInSequence = orderInSequence;
				connectedGameObjects[i].GetComponent<IButtonActionReceiver>().OnButtonPressed(buttonAction);
			}
		}
	}

	// Use this for initialization
	void Start () {

	}

	// called 60 times a second
	//if is pressed check for nothing in thhe following 60 frames then turn the button off 
	
	void FixedUpdate () { 
		//check update colliders
		if (isButtonLocked == false) {//only change once the state has been checked while not being locked
			if (isStay == true) {
				isColliding = true;
				isStay = false; //or this could also be taken care of when the exit is triggered and the button is pressed.
			} else {
				isColliding = false;
			}

			if (isColliding == false && IsPressed() == true) {
				TurnButtonOff();
				SetMovableObjectOnButton (null);
			}
		} 



	}

	public MovableObject GetMovableObjectOnButton(){
		return movableObjectOnButton;
	}

	public void SetMovableObjectOnButton(MovableObject movableObjectOnButtonIn){
		if (movableObjectOnButtonIn == null) {
			if (movableObjectOnButton != null) {
				GetMovableObjectOnButton ().SetButtonUnderObject (null);
				movableObjectOnButton = null;
			}
		} else {
			movableObjectOnButton = movableObjectOnButtonIn;
			GetMovableObjectOnButton ().SetButtonUnderObject (this);
		}
	}

	public void ToggleButtonLock(bool lockState){
		isButtonLocked = lockState;
	}
}
