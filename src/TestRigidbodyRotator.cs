using UnityEngine;

public class TestRigidbodyRotator : MonoBehaviour {

	private Rigidbody rigidbody;

	// Use this for initialization
	void Start () {
		rigidbody = GetComponent<Rigidbody>();
		rigidbody.AddTorque(new Vector3(100, 100, 100));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
