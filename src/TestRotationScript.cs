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
			transform.DORotate(new Vector3(0, 90, 0), 1f, RotateMode.WorldAxisAdd);
		}
	}
}
