using UnityEngine;
using DG.Tweening;

public class TestRotationScript : MonoBehaviour {

	private bool isRotating;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		
		if (Input.GetKeyUp(KeyCode.RightArrow)) {
			transform.DORotate(new Vector3(transform.eulerAngles.x, transform.eulerAngles.y + 90, transform.eulerAngles.z), 1f, RotateMode.WorldAxisAdd);
		}
	}
}
