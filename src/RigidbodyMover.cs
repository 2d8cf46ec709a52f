using UnityEngine;

public class RigidbodyMover : MonoBehaviour {

    private Rigidbody rigidbody;

    // Use this for initialization
    void Start () {
        // Stays null if this object has no Rigidbody.
        rigidbody = GetComponent<Rigidbody>();
	}
	
	// Update is called once per frame
	void FixedUpdate () {
    }
}
