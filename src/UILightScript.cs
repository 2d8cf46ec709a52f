using UnityEngine;

public class UILightScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		transform.parent = Camera.main.transform;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
