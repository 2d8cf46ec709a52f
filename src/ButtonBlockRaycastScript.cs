using UnityEngine;

/// <summary>
/// Holds no fields and handles no Unity events beyond empty Start and Update.
/// </summary>
public class ButtonBlockRaycastScript : MonoBehaviour 
{

    // Use this for initialization
    void Start()
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
