using UnityEngine;

public class TestHingeJointIgnorer : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void OnTriggerEnter(Collider collider) {
		Destroy(collider.transform.gameObject);
		GetComponent<Rigidbody>().velocity = Vector3.one * 30;
	}
}
