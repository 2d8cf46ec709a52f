using UnityEngine;

public class BlockCollisionDetector : MonoBehaviour
{

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Unity calls this only when a trigger collider and a Rigidbody take part in the contact.
    /// </summary>
    void OnTriggerEnter(Collider trigger)
    {
    }
}
