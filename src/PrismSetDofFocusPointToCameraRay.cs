using UnityEngine;

[RequireComponent (typeof(PrismEffects))]
[ExecuteInEditMode]
public class PrismSetDofFocusPointToCameraRay : MonoBehaviour {

	public float lerpSpeed = 2.0f;
	public GameObject currentHitObject;
	public float sphereRadius = 0.2f;
	
	// Update is called once per frame
	void Update () {
		RaycastHit Hit;
		
		// On a miss the focus distance and currentHitObject keep their last values.
		if(Physics.Raycast(transform.position,transform.forward,out Hit))
		{
			PrismEffects prismEffects = GetComponent<PrismEffects>();
			// Focus moves at most deltaTime * lerpSpeed per frame, e.g. about 0.033 units at 60
			// fps.
			prismEffects.dofFocusPoint = Mathf.MoveTowards(prismEffects.dofFocusPoint, Vector3.Distance(transform.position, Hit.point),Time.deltaTime * lerpSpeed);
			currentHitObject = Hit.collider.gameObject;
			
			Debug.DrawRay(transform.position,  transform.forward * Hit.distance);
		}
	}
}
