/*
 * Sets the velocity of the MoveCube on the assigned cube from key presses: f points it along -x, b
 * along +x and s zeroes it. Each new velocity holds until another key is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scene5Events : MonoBehaviour {
	public GameObject cube;
	public Text txtHelp;
	
	// Use this for initialization
	void Start () {
		txtHelp.text = "Camera Control" +
			"\r\n" + "Drag Mouse To Rotate" + "\r\n" + "Arrow Keys and Page Up/Down to move" +
			"\r\n" + "\r\n'Space': Throw a ball in direction of camera" +
			"\r\n" + "'r': Reset the scene" +
			"\r\n" + "'f': Move cube forward" +
			"\r\n" + "'b': Move cube backward" +
			"\r\n" + "'s': Stop moving cube";
	}

	// Update is called once per frame
	void Update () {
		// The keys are checked independently, so if several go down in one frame, the last match
		// in the order f, b, s wins.
		if (Input.GetKeyDown (KeyCode.F)) {
			cube.GetComponent<MoveCube>().velocity = new Vector3(-1, 0, 0);
		}
		if (Input.GetKeyDown (KeyCode.B)) {
			cube.GetComponent<MoveCube>().velocity = new Vector3(1, 0, 0);
		}
		if (Input.GetKeyDown (KeyCode.S)) {
			cube.GetComponent<MoveCube>().velocity = new Vector3(0, 0, 0);
		}
	}
}
