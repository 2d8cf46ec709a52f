/*
 * Lets a group of ButtonActionReceivers be driven as an ordered sequence by one button. A press
 * activates one inactive receiver: the first free one for orderInSequence -1, otherwise the most
 * recent undone receiver or the one at that index. A release deactivates the most recently pressed
 * active receiver and moves it to an undo stack, which the next indexed press takes from. Red
 * Vectrosity lines are also drawn between consecutive entangled buttons, but only for buttons
 * added before Start runs.
 */
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;

public class ButtonsActionSequencer : MonoBehaviour, IButtonActionReceiver {

	//1. Extends button pressed
	//2. In onButtonPressed(bool pressed, i) check action receivers list, if isActive is already true, skip, else, trigger OnButtonPressed(bool pressed, i)



	public List<ButtonActionReceiver> actionReceivers;

	/// <summary>
	/// Press history, used as a stack: the last entry is released first.
	/// </summary>
	private List<ButtonActionReceiver> pressedActionReceivers;
	/// <summary>
	/// Released receivers waiting to be re-pressed, also used as a stack from the end.
	/// </summary>
	private List<ButtonActionReceiver> undoActionReceivers;


	private List<VectorLine> vectorLines;

	/// <summary>
	/// Initialized here rather than in Start, so AddEntangledButton can run on other objects before
	/// this Start.
	/// </summary>
	private List<ButtonObj> entangledButtons = new List<ButtonObj>();
	// Use this for initialization
	void Start () {
		pressedActionReceivers = new List<ButtonActionReceiver>();
		undoActionReceivers = new List<ButtonActionReceiver>();
		vectorLines = new List<VectorLine>();
		GenerateEntangledVectorLines();
	}

	private void GenerateEntangledVectorLines() {
		// Each button after the first gets a line to its predecessor, so N buttons give N-1 lines.
		for (int i=0; i<entangledButtons.Count; i++) {
			if (i>=1) {
				vectorLines.Add(CreateVectorLine(entangledButtons[i].transform, entangledButtons[i-1].transform));
			}
		}
	}

	private VectorLine CreateVectorLine(Transform p1, Transform p2) {
		List<Vector3> linePoints = new List<Vector3>();
		linePoints.Add(p1.position);
		linePoints.Add(p2.position);
		VectorLine line = new VectorLine("line1", linePoints, 5.0f);
		line.SetColor(Color.red);
		// The positions are copied once here, so the line does not follow buttons that move later.
		line.Draw3DAuto();

		return line;
	}

	public void AddEntangledButton(ButtonObj button) {
		if (entangledButtons == null) {
			entangledButtons = new List<ButtonObj>();
		}
		entangledButtons.Add(button);
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	public void OnButtonPressed(ButtonAction buttonAction) {

		if (buttonAction.isPressed) {
			Debug.Log("IS PRESSED 0 undo.size: "+undoActionReceivers.Count);
			if (buttonAction.orderInSequence == -1) { //nu are sens pe cupa, doar in sequencer
				for (int i=0; i<actionReceivers.Count; i++) {
					if (actionReceivers[i].GetActivePressedState() == false) {
						actionReceivers[i].OnButtonPressed(buttonAction);
						pressedActionReceivers.Add(actionReceivers[i]);
						Debug.Log("IS PRESSED 1");
						break;
					}
				}
			} else {
				// A press with an index first re-presses the most recently undone receiver that is
				// still inactive, and only falls back to the indexed receiver if none is found.
				bool foundInUndoList = false;
				for (int j=undoActionReceivers.Count-1; j>=0; j--) {
					if (undoActionReceivers[j].GetActivePressedState() == false) {
						undoActionReceivers[j].OnButtonPressed(buttonAction);
						pressedActionReceivers.Add(undoActionReceivers[j]);
						undoActionReceivers.Remove(undoActionReceivers[j]);
						Debug.Log("IS PRESSED 3 B REMOVE FROM UNDO LIST size: "+undoActionReceivers.Count);
						foundInUndoList = true;
						break;
					}
				}
				// orderInSequence must be a valid index into actionReceivers here.
				if (!foundInUndoList && actionReceivers[buttonAction.orderInSequence].GetActivePressedState() == false) {
					actionReceivers[buttonAction.orderInSequence].OnButtonPressed(buttonAction);
					pressedActionReceivers.Add(actionReceivers[buttonAction.orderInSequence]);
					Debug.Log("IS PRESSED 2 ");
				}
			}
		} else {
			Debug.Log("IS NOT PRESSED 0 pressedActionReceivers.size: "+pressedActionReceivers.Count+" undoActionReceivers.Count: "+undoActionReceivers.Count);
			// Only the newest active entry is released (break), e.g. pressed [A, B] releases B.
			for (int i=pressedActionReceivers.Count-1; i>=0; i--) {
				if (pressedActionReceivers[i].GetActivePressedState() == true) {
					pressedActionReceivers[i].OnButtonPressed(buttonAction);
					// The count is checked before the removal below. With two or more pressed, the
					// released receiver goes onto the undo stack. Releasing the last one clears
					// the whole undo stack instead, e.g. pressed [A] drops A and empties undo.
					if (pressedActionReceivers.Count > 1) {
						undoActionReceivers.Add(pressedActionReceivers[i]);
					} else {
						undoActionReceivers.Clear();
					}
					pressedActionReceivers.Remove(pressedActionReceivers[i]);
					Debug.Log("IS NOT PRESSED 1 ADD TO UNDO LIST size: "+undoActionReceivers.Count);
					break;
				}
			}
		}
	}
}
