using UnityEngine;

public class CubeImageBGScript : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        // Moves this object up to its grandparent, so it needs one when Awake runs.
        this.transform.SetParent(transform.parent.parent);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
