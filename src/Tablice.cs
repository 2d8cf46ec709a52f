using UnityEngine;

public class Tablice : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
}
