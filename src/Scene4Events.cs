/*
 * Drives a Winch from the keyboard and shows its state. Held keys step brake force and heave
 * torque by 50 per frame, with both kept at zero or above and heave capped at 10000. Each frame
 * the status text is rewritten and the winch object is spun about -z at its current rpm, while the
 * Winch reads these values in its own physics step.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scene4Events : MonoBehaviour {
	public PhysicsTools.Winch winch;
	public Text txtStatus;
	public Text txtHelp;
	
	// Use this for initialization
	void Start () {
		txtHelp.text = "Camera Control" +
			"\r\n" + "Drag Mouse To Rotate" + "\r\n" + "Arrow Keys and Page Up/Down to move" +
			"\r\n" + "\r\n'Space': Throw a ball in direction of camera" +
			"\r\n" + "'r': Reset the scene" +
				"\r\n" + "'e': Increase brake torque" +
				"\r\n" + "'d': Decrease brake torque" +
				"\r\n" + "'q': Increase heave torque" +
				"\r\n" + "'a': Decrease heave torque";
	}
	
	void changeBrakeForce(float delta) {
		winch.brakeForce += delta;
		if (winch.brakeForce < 0f) {
			winch.brakeForce = 0;
		}
	}
	
	void changeHeaveTorque(float delta) {
		winch.heaveTorque += delta;
		if (winch.heaveTorque < 0) {
			winch.heaveTorque = 0;
		} else if (winch.heaveTorque>10000) {
			winch.heaveTorque = 10000;
		}
	}
	
	string format(float num) {
		// means a 0-9 decimal digit, which is always printed (even if it
		// is a zero)
		return num.ToString ("0.00");
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKey (KeyCode.E)) {
			changeBrakeForce (50f);
		} else if (Input.GetKey (KeyCode.D)) {
			changeBrakeForce (-50f);
		}
		if (Input.GetKey(KeyCode.Q)) {
			changeHeaveTorque(50f);
		} else if (Input.GetKey (KeyCode.A)) {
			changeHeaveTorque(-50f);
		}
		// Brake torque is shown as brakeForce times radius. tensionTorque is the value the Winch
		// computed in its last physics step.
		txtStatus.text = "Brake Torque: " + format (winch.brakeForce * winch.radius) +
			"\r\n" + "Heave Torque: " + format (winch.heaveTorque) +
				"\r\n" + "Tension Torque: " + format (winch.tensionTorque) +
					"\r\n" + "RPM: " + format (winch.rpm);
		Quaternion rotation = winch.gameObject.transform.localRotation;
		// rpm / 60 * 360 converts revolutions per minute into degrees per second. For example, 30
		// rpm over a 0.02 s frame turns the winch 30/60*360*0.02 = 3.6 degrees.
		Quaternion spinStep = Quaternion.AngleAxis(winch.rpm / 60f * 360f * Time.deltaTime, new Vector3 (0f, 0f, -1f));
		rotation = spinStep * rotation;
		winch.gameObject.transform.rotation = rotation;
	}
	
}
