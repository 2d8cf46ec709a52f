using UnityEngine;

public class UpperNumberScript : MonoBehaviour {

	public NumberScript numberScript;

	void Awake()
	{
		numberScript = GetComponent<NumberScript>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
