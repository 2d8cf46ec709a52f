using UnityEngine;
using DG.Tweening;

public class SphereRingRotator : MonoBehaviour {

	// Use this for initialization
	void Start () {
		transform.DORotate(new Vector3(0f, 0f, 360f), 5f, RotateMode.LocalAxisAdd)
			.SetEase(Ease.Linear).SetLoops(-1);

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
