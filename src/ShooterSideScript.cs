/*
 * Controls one ball sitting on a shooter block: ShootingBlockScript fires it through Shoot and
 * resets it through RevertSnapshot. A plain shot gets a velocity of 70 along its forward axis. A
 * force-field shot becomes a heavy trigger that looks ahead for the nearest intact ForceFieldWall
 * and tweens to just short of it. Collisions and triggers try to spawn a meteor through
 * Meteor.TryToSpawnByStrongVoxelBlockFromShooter. The ball is added to the CameraTopDownRotator
 * flying-ball count when fired, and ballRemoved records whether it has already been taken off, so
 * RevertSnapshot does not remove it a second time.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class ShooterSideScript : MonoBehaviour {

	private Rigidbody rigidbody;
	private SphereCollider collider;

	/// <summary>
	/// Set in Awake and taken again at each Shoot. RevertSnapshot puts the ball back here, and it
	/// is the origin used both for the wall-target pull-back and for meteor spawning.
	/// </summary>
	private Vector3 originalPosition;
	private Vector3 initVelocity;
	private Vector3 originalScale;
	private Transform originalParent;
	private Quaternion originalRotation;
	private float originalMass;

	/// <summary>
	/// Set once a meteor spawn attempt succeeds. It stops further attempts, and OnArriveToForceWall
	/// resumes velocity only when it is true.
	/// </summary>
	private bool isSpawnedNewMeteor;

	private MeshRendererColorScript meshColorScript;

	/// <summary>
	/// Instantiated in Shoot as a child of this ball.
	/// </summary>
	private Transform forceField; // if noy shooter ball destroy it on restore snapshot
	public bool isForceFieldBall; // should the ball hide player ball if he is inside?

	/// <summary>
	/// Set by DestroyAfterForceFieldUse and cleared by RevertSnapshot. ShootingBlockScript reads it
	/// to ignore a spent ball.
	/// </summary>
	private bool wasDestroyedByForceField;

	// HACK: ball sometimes destroy ForceWallScript before it's able to collide with him 
	// because of collider size / may be reason was something else. bo this hack seems to be working
	private bool isGoingToHitForceFieldWall;
	/// <summary>
	/// Hit point of the nearest wall from the sweep in Shoot, later pulled 1.3 units back toward
	/// originalPosition.
	/// </summary>
	private Vector3 forceFieldWallCollisionTarget;

	/// <summary>
	/// Makes sure the 1.3-unit pull-back is applied only once between reverts.
	/// </summary>
	private bool forceFieldCollisionTargetRecalculated;

	private Vector3 calculatedVelocity;

	/// <summary>
	/// While true, OnTriggerEnter ignores everything. It is cleared 0.8 real seconds after the
	/// cooldown starts.
	/// </summary>
	public bool isRevertingSnapshot;

	/// <summary>
	/// Defers starting the cooldown coroutine from RevertSnapshot to the next Update.
	/// </summary>
	private bool pendingRevertCooldown;

	public bool isFired;

	private LightLayerSwitch lightLayerSwitch;

	/// <summary>
	/// ForceWallScript on the parent, if there is one. It fades out on Shoot and fades back in on
	/// revert.
	/// </summary>
	private ForceWallScript parentForceWall;

	// remove the ball eariler if it's heading on black hole to make better winning effect
	private bool ballRemoved;

	void Awake () {
		meshColorScript = GetComponent<MeshRendererColorScript>();
		originalParent = transform.parent;
		originalPosition = transform.position;
		originalRotation = transform.rotation;
		originalScale = transform.localScale;
		rigidbody = GetComponent<Rigidbody>();
		originalMass = rigidbody.mass;
		collider = GetComponent<SphereCollider>();
	
		// Requires the ball to have a parent at Awake.
		parentForceWall = transform.parent.GetComponent<ForceWallScript>();
	}


	// Use this for initialization
	void Start () {
		lightLayerSwitch = GetComponent<LightLayerSwitch>();
		meshColorScript.SetColor(ColorHelper.hexToColor(ColorConfig.Weapon.SUPERBALL));
	}


	/// <summary>
	/// Undoes a shot: it removes the force-field extras, stops tweens and motion, and puts the ball
	/// back as a gravity-free trigger at its recorded pose and parent.
	/// </summary>
	public void RevertSnapshot() {
		if (isForceFieldBall) {
			meshColorScript.SetColor(ColorHelper.hexToColor(ColorConfig.Weapon.SUPERBALL));

			// Removes the field and the ExploderOption added in Shoot, and replaces the 99999 mass
			// with the original mass.
			Destroy (forceField.gameObject);
			Destroy (GetComponent<Exploder.ExploderOption>());
			rigidbody.mass = originalMass;
		}

		isRevertingSnapshot = true;

		if (!ballRemoved) {
			CameraTopDownRotator.Get().RemoveFlyingBall();
		}
		ballRemoved = false;

		// Kills without completing, so a pending OnArriveToForceWall callback does not run after
		// the reset.
		rigidbody.DOKill(false);
		transform.DOKill(false);

		isForceFieldBall = false;

		rigidbody.angularVelocity = Vector3.zero;
		rigidbody.velocity = Vector3.zero;
		collider.isTrigger = true;
		rigidbody.useGravity = false;
		transform.parent = originalParent;

		isSpawnedNewMeteor = false;

		// Restores scale, because DestroyAfterForceFieldUse shrinks the ball to zero.
		transform.DOScale( originalScale, 0.1f );
		isFired = false;

		wasDestroyedByForceField = false;
		isGoingToHitForceFieldWall = false;
		forceFieldCollisionTargetRecalculated = false;

		transform.position = originalPosition;
		transform.rotation = originalRotation;
		pendingRevertCooldown = true;

		if (parentForceWall != null) {
			parentForceWall.FadeInWithButton();
		}
	}

	/// <summary>
	/// Uses real time, so it is not stretched by TimeKeeper's slowed time scale.
	/// </summary>
	IEnumerator RevertSnapshotCooldown () {
		yield return new WaitForSecondsRealtime(0.8f);
		isRevertingSnapshot = false;
	}

	// Update is called once per frame
	void Update () {
		if (pendingRevertCooldown) {
			pendingRevertCooldown = false;
			StartCoroutine(RevertSnapshotCooldown());
		}
	}

	void FixedUpdate () {
	}

	/// <summary>
	/// Detaches the ball and launches it. The caller chooses whether it is a force-field ball.
	/// </summary>
	public void Shoot(bool isForceFieldBallIn) {
		isForceFieldBall = isForceFieldBallIn;

		isFired = true;

		if (lightLayerSwitch == null) {
			lightLayerSwitch = GetComponent<LightLayerSwitch>();
		}

		if (lightLayerSwitch != null) {
			lightLayerSwitch.OnUnDim();
		}

		// Re-bases the snapshot pose on where the ball is now.
		originalPosition = transform.position;
		originalRotation = transform.rotation;

		collider.isTrigger = false;

		calculatedVelocity = transform.forward * 70f;

		initVelocity = transform.forward * 70f;
		transform.parent = null;

		CameraTopDownRotator.Get().AddFlyingBall();

		// A force-field ball stays a trigger so it passes through voxels, and its huge mass keeps
		// it from being pushed aside.
		if (isForceFieldBall) {
			collider.isTrigger = true;
			forceField = Instantiate(WeaponsManager.Get().meteorForceFieldPrefab);
			forceField.position = transform.position;
			forceField.SetParent(transform);
			forceField.localPosition = Vector3.zero;

			Color newColor = ColorHelper.hexToColor(ColorConfig.Voxel.BLINK_BY_FORCE_FIELD);

			// HACK: making Exploder on prefab give unclear error on prefab on scene open.
			gameObject.AddComponent<Exploder.ExploderOption>();

			rigidbody.mass = 99999f;

			meshColorScript.SetColor(newColor);

			// Sweeps 100 units ahead, ignoring triggers. The starting distance of 1000 exceeds any
			// sweep hit, so the first intact wall qualifies and nearer ones replace it.
			RaycastHit[] raycastHits = rigidbody.SweepTestAll(calculatedVelocity.normalized, 100f, QueryTriggerInteraction.Ignore);
			float nearestWallDistance = 1000f;

			for (int i = 0; i < raycastHits.Length; i++) {
				if (raycastHits[i].transform.CompareTag("ForceFieldWall") && raycastHits[i].distance <= nearestWallDistance) {
					if (!raycastHits[i].transform.GetComponent<ForceWallScript>().IsDestroyed()) {
						nearestWallDistance = raycastHits[i].distance;
						isGoingToHitForceFieldWall = true;
						forceFieldWallCollisionTarget = raycastHits[i].point;
					}
				}
			}
		}

		// This flag is only cleared in RevertSnapshot.
		if (isGoingToHitForceFieldWall) {
			if (!forceFieldCollisionTargetRecalculated) {
				// Example: a hit 20 units from the origin becomes a target 18.7 units away along
				// the same line.
				forceFieldWallCollisionTarget -= (forceFieldWallCollisionTarget - originalPosition).normalized * (1.3f);
				forceFieldCollisionTargetRecalculated = true;
			}

			rigidbody.DOKill(false);

			float flyTime = 0.4f;

			// Example: 18.7 units flies in 0.4 s and 30 units in 1 s. The tween ignores time
			// scale.
			if (Vector3.Distance(forceFieldWallCollisionTarget, originalPosition) > 25f) {
				flyTime = 1f;
			}

			rigidbody.DOMove(forceFieldWallCollisionTarget, flyTime).SetEase(Ease.Linear).SetUpdate(UpdateType.Normal, true).OnComplete(OnArriveToForceWall);

			}
		else {
			rigidbody.velocity = calculatedVelocity;
		}

		if (parentForceWall != null) {
			parentForceWall.FadeOutWithButton();
		}
	}

	/// <summary>
	/// Tween callback: the ball keeps flying after reaching the wall only if it spawned a meteor
	/// and was not consumed.
	/// </summary>
	void OnArriveToForceWall() {
		if (!wasDestroyedByForceField) {
			if (isSpawnedNewMeteor) {
				rigidbody.velocity = calculatedVelocity;
			}
		}
	}

	private void OnTriggerEnter(Collider colliderIn) {

		if (isRevertingSnapshot) {
			return;
		}

		if (!isSpawnedNewMeteor) {
			// The trigger path passes the force-field flag through to meteor spawning.
			isSpawnedNewMeteor = Meteor.TryToSpawnByStrongVoxelBlockFromShooter(colliderIn.transform, transform.position, originalPosition, initVelocity, isForceFieldBall);
		}

		if (isForceFieldBall) {
			// A force-field ball annihilates each voxel block it touches. Only the first one takes
			// the ball off the camera count.
			if (colliderIn.transform.CompareTag(VoxelBlock.TAG)) {
				colliderIn.transform.GetComponent<VoxelBlock>().DestroyByForceField(false);

				if (!ballRemoved) {
					ballRemoved = true;
					CameraTopDownRotator.Get().RemoveFlyingBall();
				}
			}

			// Explodes the wall, then shrinks the ball away.
			if (colliderIn.transform.CompareTag("ForceFieldWall")) {
					colliderIn.transform.GetComponent<ForceWallScript>().Explode();
					DestroyAfterForceFieldUse();

					if (!ballRemoved) {
						ballRemoved = true;
						CameraTopDownRotator.Get().RemoveFlyingBall();
					}
			}
		}
	}

	public bool WasDestroyedByForceField() {
		return wasDestroyedByForceField;
	}

	/// <summary>
	/// Stops the ball, then punches and shrinks it to zero in about 0.15 s. The GameObject is kept
	/// so RevertSnapshot can restore it.
	/// </summary>
	public void DestroyAfterForceFieldUse() {
		wasDestroyedByForceField = true;

		rigidbody.velocity = Vector3.zero;

		Sequence s = DOTween.Sequence();
		s.Append(transform.DOPunchScale(Vector3.one * 1.1f, 0.05f, 0, 0f));
		s.Append(transform.DOScale(Vector3.zero, 0.1f));
		s.Play();
	}

	void OnCollisionEnter(Collision collision) {
		// Shakes the camera only on an impact while gravity is still off and touch is not locked.
		if (!TouchAimScript.Get().touchLock) {
			if (!rigidbody.useGravity) {
				Camera.main.transform.DOKill(true);
				
				Camera.main.transform.DOShakePosition(0.15f, 0.1f, 5, 1, false, false);
			}
		}


		if (collision.transform.CompareTag("ForceFieldWall")) {
			// Squared speed above 200, which is a speed of about 14.1.
			if (collision.relativeVelocity.sqrMagnitude > (200f * 1f)) {
				MasterAudio.PlaySound("node_aimed", 0.25f, 0.7f);
				MasterAudio.PlaySound("impact_fail", 0.2f, 0.7f);
				MasterAudio.PlaySound("ff_anihilate_voxels", 0.4f, 0.5f);
			}
		}

		if (!isSpawnedNewMeteor) {
			isSpawnedNewMeteor = Meteor.TryToSpawnByStrongVoxelBlockFromShooter(collision.transform, transform.position, originalPosition, initVelocity, false);

			// After a spawn, the ball drops with a 15-unit downward kick and leaves the camera
			// count.
			if (isSpawnedNewMeteor) {
				if (!rigidbody.useGravity) {
					rigidbody.useGravity = true;

						ballRemoved = true;
						CameraTopDownRotator.Get().RemoveFlyingBall();

					// to fix chains when meteor stuck forever in chain and ball flying normally (while other ball had hit and started explosion)
					rigidbody.velocity = rigidbody.velocity + Vector3.up * -1 * 15f;
				}
			}
		}

		// With no spawn, the first impact turns gravity on with a smaller 5-unit downward push.
		if (!isSpawnedNewMeteor) {
			if (!rigidbody.useGravity) {
				rigidbody.useGravity = true;

					ballRemoved = true;
					CameraTopDownRotator.Get().RemoveFlyingBall();

				rigidbody.velocity = rigidbody.velocity + Vector3.up * -1 * 5f;
			}
		}
	}
}
