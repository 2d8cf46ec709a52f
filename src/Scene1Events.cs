using UnityEngine;
using UnityEngine.UI;

public class Scene1Events : MonoBehaviour {
	public Text txtHelp;
	
	// Use this for initialization
	void Start () {
		txtHelp.text = "Camera Control" +
			"\r\n" + "Drag Mouse To Rotate" + "\r\n" + "Arrow Keys and Page Up/Down to move" +
				"\r\n" + "\r\n'Space': Throw a ball in direction of camera" +
				"\r\n" + "'r': Reset the scene" +
				"\r\n" + "'b': Break randomly a random rope";
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.B)) {
			// Picka random rope/chain and then break a rope randomly in it
			float prob = Random.value;
			// Random.value lies in [0, 1], so each name is picked about half the time; the scene
			// needs both a "Rope" and a "Chain" object carrying a Rope.
			string ropeName = prob > 0.5 ? "Rope" : "Chain";
			GameObject ropeObject = GameObject.Find (ropeName);
			PhysicsTools.Rope rope = ropeObject.GetComponent<PhysicsTools.Rope> ();
			rope.breakRope (Random.value);
		}
	}
}
