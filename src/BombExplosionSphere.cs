using UnityEngine;

/// <summary>
/// Holds no state and reacts to no events.
/// </summary>
public class BombExplosionSphere : MonoBehaviour
{
    

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    
}
