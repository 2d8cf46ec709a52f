/*
 * Rotates the top-down camera while the button is held: pressing turns it the normal way in 0.2 s,
 * and releasing turns it back in 0.3 s.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class TopDownButtonScript : MonoBehaviour {

	private static TopDownButtonScript instance;

	public static TopDownButtonScript Get(){
		if (instance == null) {
			instance = FindObjectOfType<TopDownButtonScript> ();
		}
		return instance;
	}

	bool topViewOn;

	void Update(){
	}

	public void PointerUp(){
		CameraTopDownRotator.Get ().Rotate (CameraTopDownRotator.ROTATE_REVERSE, 0.3f);
	}

	public void PointerDown(){
		CameraTopDownRotator.Get ().Rotate (CameraTopDownRotator.ROTATE_NORMAL, 0.2f);
	}

}
