/*
 * On each left mouse press, casts a ray from the main camera through the cursor and logs the name
 * of every collider it crosses.
 */
using UnityEngine;

public class RaycastTester : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Only logged; the cast follows the ray's own direction.
            Vector3 direction = Vector3.forward;

            Debug.Log("START RAYCAST ray: " + ray + " direction: " + direction);

            RaycastHit[] hits;
            hits = Physics.RaycastAll(ray);
            
            for(int i = 0; i < hits.Length; i++)
            {
                Debug.Log("Raycaster: " + hits[i].collider.transform.name);
            }
        }
    }
}
