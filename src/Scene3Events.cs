using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Scene3Events : MonoBehaviour {
	PhysicsTools.Rope mainRope;
	public GameObject prefab;
	List<GameObject> lstPrefab;
	List<int> freeSegments;
	public Text txtHelp;
	
	// Use this for initialization
	void Start () {
		string text = "Camera Control" +
			"\r\n" + "Drag Mouse To Rotate" + "\r\n" + "Arrow Keys and Page Up/Down to move" +
			"\r\n" + "\r\n'Space': Throw a ball in direction of camera" +
			"\r\n" + "'r': Reset the scene" +
			"\r\n" + "'i': Insert prefab randomly" +
			"\r\n" + "'d': Delete prefab randomly";
		txtHelp.text = text;
		lstPrefab = new List<GameObject> ();
		freeSegments = new List<int> ();
	}
	
	/// <summary>
	/// On the first call this finds "MainRope" and fills freeSegments with every segment index.
	/// Each index is removed once used, so a segment holds at most one prefab.
	/// </summary>
	void attachNewPrefabToMainRope() {
		if (mainRope == null) {
			GameObject mainRopeG = GameObject.Find ("MainRope");
			mainRope = mainRopeG.GetComponent<PhysicsTools.Rope> ();
			int count = mainRope.getSegments ().Count;
			for (int i=0; i<count; i++) {
				freeSegments.Add (i);
			}
		}
		// Ceil(value * count) - 1 falls in 0..count-1, e.g. count 4, value 0.6 gives ceil(2.4) - 1
		// = 2. A value of 0 or an empty list gives -1, which the range check rejects.
		int n = (int)(Mathf.Ceil(Random.value * freeSegments.Count) - 1);
		if (n >= 0 && n < freeSegments.Count) {
			int segIndex = freeSegments [n];
			freeSegments.RemoveAt (n);
			
			GameObject segment = mainRope.getSegments () [segIndex].seg;
			// Instantiate prefab with initial position
			Vector3 pos = segment.transform.position;
			GameObject newPrefab = (GameObject)Instantiate (prefab, pos, Quaternion.identity);
			// Find child with Rope
			GameObject ropeG = newPrefab.transform.GetChild (0).gameObject;
			PhysicsTools.Rope rope = ropeG.GetComponent<PhysicsTools.Rope> ();
			GameObject first = rope.getSegments () [0].seg;
			Joint[] existing = first.GetComponents<Joint> ();
			// Add Fixed joint between main rope segment and first segment of child rope
			FixedJoint fj = first.AddComponent<FixedJoint> ();
			fj.connectedBody = segment.GetComponent<Rigidbody> ();
			
			lstPrefab.Add (newPrefab);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.I)) {
			attachNewPrefabToMainRope();
		}
		if (Input.GetKeyDown(KeyCode.D)) {
			// Delete a random added prefab
			int n = (int)(Mathf.Ceil(Random.value * lstPrefab.Count) - 1);
			if (n >= 0 && n < lstPrefab.Count) {
				GameObject p = lstPrefab[n];
				lstPrefab.RemoveAt(n);
				Destroy(p);
			}
		}
	}
}
