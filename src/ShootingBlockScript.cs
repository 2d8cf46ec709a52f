/*
 * A block that, when struck by a detached Meteor-tagged object, fires every ShooterSideScript
 * under its parent, slows time, blinks out and asks for a level-complete check. A trigger hit
 * fires force-field balls and filters out spent or bomb objects. A solid collision fires plain
 * balls. TakeSnapshot pushes isFired and the collider trigger state onto per-snapshot arrays.
 * RevertSnapshot pops them and resets the balls if the block fired after that snapshot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class ShootingBlockScript : MonoBehaviour {

	private ShooterSideScript[] shooterSides;

	private bool isFired;

	/// <summary>
	/// Indexed by snapshotCounter and allocated on the first TakeSnapshot with
	/// TimeKeeper.MAX_SNAPSHOTS slots.
	/// </summary>
	private bool[] initIsFired; // snapshots arrays
	private bool[] initIsTrigger;

	private BlinkOutDestroyer blinkOutDestroyer;

	private Collider collider;

	private bool isRevertingSnapshot;
	public int snapshotCounter;

	private MovableBlockSideContainer mbsc;



	void Awake () {
	
		// Collects balls from the parent's whole subtree, not only this object.
		shooterSides = transform.parent.GetComponentsInChildren<ShooterSideScript>();
		blinkOutDestroyer = GetComponent<BlinkOutDestroyer>();
		collider = GetComponent<Collider>();
	}

	public void SetMovableBlockSideContainer(MovableBlockSideContainer mbscIn) {
		mbsc = mbscIn;
	}
			


	/// <summary>
	/// When full, it overwrites the last slot. With a maximum of 3 and a counter of 3, it writes
	/// index 2 and the counter returns to 3.
	/// </summary>
	public void TakeSnapshot() {
		if (initIsFired == null)
		{
			initIsFired = new bool[TimeKeeper.MAX_SNAPSHOTS];
			initIsTrigger = new bool[TimeKeeper.MAX_SNAPSHOTS];
		}
		if (snapshotCounter >= TimeKeeper.MAX_SNAPSHOTS) {
			snapshotCounter = TimeKeeper.MAX_SNAPSHOTS - 1;
		}

		initIsFired[snapshotCounter] = isFired;
		initIsTrigger[snapshotCounter] = collider.isTrigger;

		snapshotCounter ++;
		
	}

	/// <summary>
	/// Needs a prior TakeSnapshot, since it reads slot snapshotCounter - 1.
	/// </summary>
	public void RevertSnapshot() {
		// Balls are reset only if the block fired after the snapshot being restored.
		if (isFired && initIsFired[snapshotCounter - 1] == false) {
			for (int i = 0; i < shooterSides.Length; i++) {
				shooterSides[i].RevertSnapshot();
			}
			blinkOutDestroyer.BlinkBack();
		}

		isRevertingSnapshot = true;
		// Blocks trigger firing for 0.5 real seconds.
		StartCoroutine(RevertSnapshotCooldown());
		isFired = initIsFired[snapshotCounter - 1];
		collider.isTrigger = initIsTrigger[snapshotCounter - 1];

		snapshotCounter --;

		if (snapshotCounter < 0) {
			snapshotCounter = 0;
		}
	}

	IEnumerator RevertSnapshotCooldown () {
		yield return new WaitForSecondsRealtime(0.5f);
		isRevertingSnapshot = false;
	}
	
	// Use this for initialization
	void Start () {

	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other) {
		if (isRevertingSnapshot) {
			// There were cases when return was immediately triggering isFired.
			return;
		}


		if (!isFired) {
			// A null parent limits this to detached objects, such as balls that Shoot has
			// unparented.
			if (other.transform.CompareTag("Meteor") && other.transform.parent == null) {
				if (mbsc != null) {
					if (mbsc.isMoving) {
						return;
					}
				}

				if (other.transform.GetComponent<BombSideScript>() != null) {
					return;
				}

				Meteor meteor = other.transform.GetComponent<Meteor>();
				if (meteor != null) {
					if (meteor.WasDestroyedByForceField()) {
						return;
					}
				}

				ShooterSideScript shooterBall = other.transform.GetComponent<ShooterSideScript>();
				if (shooterBall != null) {
					if (shooterBall.WasDestroyedByForceField()) {
						return;
					}
				}	

				isFired = true;

				MasterAudio.PlaySound("boom_1", 0.2f, 0.7f);
			
				float soundDelay = 0f;
			
				// Charge sounds are staggered 0.1 s apart: 0, 0.1, 0.2 and so on.
				for (int i = 0; i < shooterSides.Length; i++) {
					MasterAudio.PlaySound("ball_charge", 1f, 0.7f, soundDelay);
					shooterSides[i].Shoot(true);

					soundDelay += 0.1f;
				}

				collider.isTrigger = true; // experimental | trouble moves for slow stacking

				TimeKeeper.Get().SlowdownTimeScale(false);

				blinkOutDestroyer.BlinkOut();

				// An incoming force-field projectile is used up by this hit.
				if (meteor != null && meteor.IsForceFieldBall()) {
					meteor.DestroyOnForceFieldCollision();
				}

				if (shooterBall != null && shooterBall.isForceFieldBall) {
					shooterBall.DestroyAfterForceFieldUse();
				}

				SolutionManager.Get().CheckLevelComplete();
			}
		}
	}


	/// <summary>
	/// Collision path: fewer filters, and the balls are fired without a force field.
	/// </summary>
	void OnCollisionEnter(Collision collision) {
		if (!isFired) {
			if (collision.transform.CompareTag("Meteor")) {

				if (mbsc != null) {
					if (mbsc.isMoving) {
						return;
					}
				}

				if (collision.transform.GetComponent<BombSideScript>() != null) {
					return;
				}

				isFired = true;

				MasterAudio.PlaySound("boom_1", 0.2f, 0.7f);

				float soundDelay = 0f;

				for (int i = 0; i < shooterSides.Length; i++) {
					MasterAudio.PlaySound("ball_charge", 1f, 0.7f, soundDelay);
					shooterSides[i].Shoot(false);

					soundDelay += 0.1f;
				}
					
				collider.isTrigger = true; // experimental | trouble moves for slow stacking

				TimeKeeper.Get().SlowdownTimeScale(false);

				blinkOutDestroyer.BlinkOut();

		
				SolutionManager.Get().CheckLevelComplete();
			}
		}
	}

	public bool IsFired() {
		return isFired;
	}
}
