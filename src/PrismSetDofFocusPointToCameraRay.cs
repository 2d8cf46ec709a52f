/*
 * Each frame, in edit mode too, casts a ray along the object's forward axis and, on a hit, moves
 * the PrismEffects focus distance toward the hit distance by at most lerpSpeed units per second,
 * recording the object hit.
 */
using UnityEngine;

[RequireComponent (typeof(PrismEffects))]
[ExecuteInEditMode]
public class PrismSetDofFocusPointToCameraRay : MonoBehaviour {

	public float lerpSpeed = 2.0f;
	public GameObject currentHitObject;
	public float sphereRadius = 0.2f;
	
	// Update is called once per frame
	void Update () {
		RaycastHit hit;
		
		if(Physics.Raycast(transform.position,transform.forward,out hit))
		{
			PrismEffects prismEffects = GetComponent<PrismEffects>();
			prismEffects.dofFocusPoint = Mathf.MoveTowards(prismEffects.dofFocusPoint, Vector3.Distance(transform.position, hit.point),Time.deltaTime * lerpSpeed);
			currentHitObject = hit.collider.gameObject;
			
			Debug.DrawRay(transform.position,  transform.forward * hit.distance);
		}
	}
}
