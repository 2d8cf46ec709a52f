/*
 * Shows the controls and, on key presses, sets the rate of the scene object named Rope. The rope
 * applies that rate as a length change on every physics step until it is set back to zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scene2Events : MonoBehaviour {
	PhysicsTools.Rope rope;
	public Text txtHelp;
	
	// Use this for initialization
	void Start () {
		txtHelp.text = "Camera Control" +
			"\r\n" + "Drag Mouse To Rotate" + "\r\n" + "Arrow Keys and Page Up/Down to move" +
			"\r\n" + "\r\n'Space': Throw a ball in direction of camera" +
			"\r\n" + "'r': Reset the scene" +
			"\r\n" + "'i': Increase length" +
			"\r\n" + "'d': Decrease length" +
			"\r\n" + "'s': Stop changing length";
		rope = GameObject.Find ("Rope").GetComponent<PhysicsTools.Rope> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.I)) {
			// Increase length
			rope.rate = 0.01f;
		} else if (Input.GetKeyDown (KeyCode.D)) {
			// Decrease length
			if (rope.getSegments ().Count > 2) {
				// Hauling in starts only with more than two segments. Once started it keeps going,
				// and Rope itself stops removing segments at its last one.
				rope.rate = -0.01f;
			}
		} else if (Input.GetKeyDown (KeyCode.S)) {
			// Stop
			rope.rate = 0f;
		}
	}
}
