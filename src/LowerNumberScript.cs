using UnityEngine;

/// <summary>
/// Marks the lower digit slot of a NumbersScript; holds the slot's NumberScript.
/// </summary>
public class LowerNumberScript : MonoBehaviour {

	public NumberScript numberScript;

	void Awake()
	{
		numberScript = GetComponent<NumberScript>();
	}
}
