using UnityEngine;

public class MovableBlockCollider : MonoBehaviour
{
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Trigger contacts arrive here but have no effect.
    /// </summary>
    void OnTriggerEnter(Collider collider)
    {
    }
}
