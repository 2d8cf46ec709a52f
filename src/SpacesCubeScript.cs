/*
 * A cube body that can be lifted by 1 local unit and lowered again by tween, and frozen or
 * unfrozen with its velocities kept across the freeze. When not gravitable, FixedUpdate zeroes
 * small drifts and turns gravity on once the cube moves fast enough.
 */
using UnityEngine;
using DG.Tweening;

public class SpacesCubeScript : MonoBehaviour {

	private float liftDelta = 1f;

	private bool isUp;

	private Vector3 originPosition;
	private Vector3 liftedPosition;

	private Rigidbody rigidbody;

	public bool isGravitable;

	private bool isFreeze;

	private Vector3 beforeFreezeVelocity;
	private Vector3 beforeFreezeAngularVelocity;
	private bool beforeFreezeGravity;

	// Use this for initialization
	void Start () {
		rigidbody = GetComponent<Rigidbody>();
		rigidbody.useGravity = isGravitable;
		rigidbody.interpolation = RigidbodyInterpolation.Interpolate;

		originPosition = transform.localPosition;
		liftedPosition = originPosition;
		liftedPosition.y += liftDelta;
	}

	void OnMouseUp() {
		FallSphere();
	}

	/// <summary>
	/// Freezing makes the body kinematic and stores its velocities. The next call restores them.
	/// </summary>
	public void ToggleFreeze() {
		if (!isFreeze) {
			rigidbody.isKinematic = true;

			beforeFreezeVelocity = rigidbody.velocity;
			beforeFreezeAngularVelocity = rigidbody.angularVelocity;
			beforeFreezeGravity = rigidbody.useGravity;

			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
		} else {
			rigidbody.isKinematic = false;

			rigidbody.velocity = beforeFreezeVelocity;
			rigidbody.angularVelocity = beforeFreezeAngularVelocity;
		}

		isFreeze = !isFreeze;
	}

	private void FallSphere() {
		GameObject[] meteors = GameObject.FindGameObjectsWithTag("Meteor");
		for (int i = 0; i < meteors.Length; i++) {
		}
	}

	/// <summary>
	/// Kills any running lift first, so reversing midway starts from the current height.
	/// </summary>
	public void Lift() {
		DOTween.Kill(transform, false);
		Vector3 destination = liftedPosition;

		if (isUp) {
			destination = originPosition;
		}

		transform.DOLocalMoveY(destination.y, 0.5f);
		isUp = !isUp;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		// Squared speed below 1.8 (about 1.34) is zeroed. Above 2.8 (about 1.67), gravity switches
		// on and nothing here turns it off again.
		if (!rigidbody.IsSleeping() && !isGravitable) {
			if (rigidbody != null) {
				if (rigidbody.velocity.sqrMagnitude < 1.8f) {
					rigidbody.velocity = Vector3.zero;
				}
			}

			if (rigidbody != null) {
				if (rigidbody.velocity.sqrMagnitude > 2.8f) {
					rigidbody.useGravity = true;
				}
			}
		}
	}

	public bool IsUp() {
		return isUp;
	}
}
