using UnityEngine;

public class ButtonActiveIndex : MonoBehaviour 
{
    /// <summary>
    /// Set in the Inspector; nothing in this class reads or changes it.
    /// </summary>
    public int index;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
