/*
 * Explodes the child ExplodableMy object through the shared exploder the first time this object
 * hits anything not tagged Meteor; wasCollision keeps later hits from exploding it again.
 */
using UnityEngine;
using DG.Tweening;
using Vectrosity;
using Exploder.Utils;

using Tacticsoft;

public class HingeBlockScript : MonoBehaviour 
{
	private bool wasCollision;

	private Collider collider;
	private ExplodableMy explodable;

	void Start () 
	{
		collider = GetComponent<Collider>();
		explodable = GetComponentInChildren<ExplodableMy>();
	}
	void Update () 
	{
	
	}


	private void OnCollisionEnter(Collision collision)
	{
		if(!collision.transform.CompareTag("Meteor") && !wasCollision)
		{
			wasCollision = true;
			ExploderSingleton.ExploderInstance.ExplodeObject(explodable.transform.gameObject);
		}
	}
}
