/*
 * An aim target that forwards selection and wake-up to every AimNode under its parent. It reports
 * itself as its own super node and is never annihilated.
 */
using UnityEngine;
using DG.Tweening;

public class SuperAimNode : MonoBehaviour, IAimable {

	private AimNode[] aimNodes;

	void Awake () {
		aimNodes = transform.parent.GetComponentsInChildren<AimNode>();
	}

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
	}

	public SuperAimNode GetSuperAimNode () {
		return this;
	}

	public bool HasSuperAimNode () {
		return (this != null);
	}

	public void MarkSelected(bool state) {
		if (aimNodes != null) {
			for (int i = 0; i < aimNodes.Length; i++) {
				aimNodes[i].MarkSelected(state);
			}
		}
	}

	public Transform GetTransform() {
		if (transform != null) {
			return transform;
		} else {
			return null;
		}
	}

	public bool IsAnnihilated() {
		return false;
	}

	public void WakeUp() {
		if (aimNodes != null) {
			for (int i = 0; i < aimNodes.Length; i++) {
				aimNodes[i].WakeUp();
			}
		}
	}
}
