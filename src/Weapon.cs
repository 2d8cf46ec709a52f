/*
 * Abstract weapon contract: fire, take and revert snapshots, return to last position, fade its
 * light.
 */
using UnityEngine;

public abstract class Weapon : MonoBehaviour {
	public abstract void Fire();
	public abstract void RevertSnapshot();
	public abstract void TakeSnapshot();
	public abstract void MoveToLastPosition();
	public abstract void FadeLightOut(float time);

	void Start () {}

	void Update () {}
}
