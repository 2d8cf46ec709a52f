/*
 * Hangs copies of a prefab from random segments of the scene object named MainRope, and deletes
 * them at random. Each copy's first child must carry a Rope, whose first segment is welded to the
 * chosen main segment with a FixedJoint. freeSegments holds the segment indices not yet used and
 * is filled on the first insert, so each segment takes at most one copy.
 */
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
		txtHelp.text = "Camera Control" +
			"\r\n" + "Drag Mouse To Rotate" + "\r\n" + "Arrow Keys and Page Up/Down to move" +
			"\r\n" + "\r\n'Space': Throw a ball in direction of camera" +
			"\r\n" + "'r': Reset the scene" +
			"\r\n" + "'i': Insert prefab randomly" +
			"\r\n" + "'d': Delete prefab randomly";
		lstPrefab = new List<GameObject> ();
		freeSegments = new List<int> ();
	}
	
	void attachNewPrefabToMainRope() {
		if (mainRope == null) {
			GameObject mainRopeObject = GameObject.Find ("MainRope");
			mainRope = mainRopeObject.GetComponent<PhysicsTools.Rope> ();
			int count = mainRope.getSegments ().Count;
			for (int i=0; i<count; i++) {
				freeSegments.Add (i);
			}
		}
		// Maps Random.value in [0,1] to 0..Count-1. For example, with 4 free entries, 0.6 gives
		// ceil(2.4)-1 = 2. A value of exactly 0 gives -1, which the range check skips.
		int index = (int)(Mathf.Ceil(Random.value * freeSegments.Count) - 1);
		if (index >= 0 && index < freeSegments.Count) {
			int segIndex = freeSegments [index];
			freeSegments.RemoveAt (index);
			
			GameObject segment = mainRope.getSegments () [segIndex].seg;
			// Instantiate prefab with initial position
			Vector3 pos = segment.transform.position;
			GameObject newPrefab = Instantiate (prefab, pos, Quaternion.identity);
			// Find child with Rope
			GameObject ropeObject = newPrefab.transform.GetChild (0).gameObject;
			PhysicsTools.Rope rope = ropeObject.GetComponent<PhysicsTools.Rope> ();
			GameObject first = rope.getSegments () [0].seg;
			// Add Fixed joint between main rope segment and first segment of child rope
			FixedJoint fixedJoint = first.AddComponent<FixedJoint> ();
			fixedJoint.connectedBody = segment.GetComponent<Rigidbody> ();
			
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
			int index = (int)(Mathf.Ceil(Random.value * lstPrefab.Count) - 1);
			if (index >= 0 && index < lstPrefab.Count) {
				GameObject removedPrefab = lstPrefab[index];
				lstPrefab.RemoveAt(index);
				// The deleted copy's segment index is not put back into freeSegments, so that
				// segment takes no new copy.
				Destroy(removedPrefab);
			}
		}
	}
}
