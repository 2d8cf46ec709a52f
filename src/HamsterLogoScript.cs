/*
 * Fades the object's sprite in from fully transparent over half a second when it starts.
 */
using UnityEngine;
using DG.Tweening;
using Vectrosity;

using Tacticsoft;

public class HamsterLogoScript : MonoBehaviour 
{
	void Start () 
	{
		transform.GetComponent<SpriteRenderer>().DOFade(0f,0f);
		transform.GetComponent<SpriteRenderer>().DOFade(1f,0.5f);
	}
	
	void Update () 
	{
	
	}
}
