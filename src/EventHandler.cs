/*
 * Logs to the console when the Rope on this object is created, broken or deleted.
 */
using UnityEngine;
using PhysicsTools;

public class EventHandler : MonoBehaviour {
	// Use this for initialization
	void Start () {
		PhysicsTools.Rope rope = gameObject.GetComponent<PhysicsTools.Rope> ();
		// A broken-off part gets copies of these handlers, so its creation and later events also
		// log here.
		rope.Broken += HandleBroken;
		rope.Deleted += HandleDeleted;
		rope.Created += HandleCreated;
	}

	void HandleCreated (object sender) {
		Debug.Log ("Rope Created", this);
	}

	void HandleDeleted (object sender) {
		Debug.Log ("Rope Deleted", this);
	}

	void HandleBroken (object sender) {
		Debug.Log ("Rope Broken", this);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
