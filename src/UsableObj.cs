/*
 * Reparents this object to the parent of the first DestinationSideScript collider it enters, so it
 * follows that object afterwards. When isNested is set, its own parent is moved instead. Later
 * triggers are ignored.
 */
using UnityEngine;

public class UsableObj : MonoBehaviour 
{
    public bool isNested = false;

	private bool isInit = true;

	void Start ()
	{
	}

	void Update ()
	{
	}

	private void OnTriggerEnter(Collider collider)
	{
        if (isInit)
        {
            // The script must be on the collider's own object, because parents are not searched.
            DestinationSideScript destinationSideScript = collider.transform.GetComponent<DestinationSideScript>();
            if (destinationSideScript != null)
            {
                // Cleared first so that any later trigger entry does nothing.
                isInit = false;
                if (isNested)
                {
                    transform.parent.parent = destinationSideScript.transform.parent;
                }
                else
                {
                    transform.parent = destinationSideScript.transform.parent;
                }
            }
        }
	}
}
