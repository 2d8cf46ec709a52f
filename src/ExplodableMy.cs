using UnityEngine;

/// <summary>
/// Attaching this has no effect; Start and Update are empty.
/// </summary>
public class ExplodableMy : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
