/*
 * Records and restores level state for a rewind feature, and drives slow-motion time scaling.
 * TakeSnapshot pushes one entry by calling TakeSnapshot on every registered wall, block, voxel,
 * node, button and manager. RevertVoxelsToInitPositions only sets a flag; the next FixedUpdate
 * pops the entry by calling their revert methods, then a coroutine finishes the weapon and UI
 * restore and clears isRewinding. SlowdownTimeScale tweens Time.timeScale down from the 0.4
 * baseline and, unless forever, schedules its return.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class TimeKeeper : MonoBehaviour {

	/// <summary>
	/// Cached on the first Get by a scene search, and null if no TimeKeeper exists.
	/// </summary>
	private static TimeKeeper instance;
	public static TimeKeeper Get(){
		if (instance == null) {
			instance = FindObjectOfType (typeof(TimeKeeper)) as TimeKeeper;
		}
		return instance;
	}

	/// <summary>
	/// Capacity of initIsSlowMotion and upper bound of snapshotsCounter.
	/// </summary>
	public const int MAX_SNAPSHOTS = 50;
	VoxelBlock[] voxels;
	AimNode[] aimNodes;
	ForceWallScript[] forceWalls;

	public bool isRewinding = false;

	private Tween timeScaleTween;
	private Tween fixedDeltaTimeTween;

	private Tween revertTimeScaleTween;
	private Tween revertFixedDeltaTimeTween;

	private bool isSlowingDown = false;

	/// <summary>
	/// Number of snapshots that can still be reverted; the rewind button is shown while it is at
	/// least 1.
	/// </summary>
	int snapshotsCounter = 0;

	RewindButtonScript rewindButton;

	void Start(){
	}

	void Awake () {
		rewindButton = FindObjectOfType<RewindButtonScript> ();
		// Baseline time scale that RevertTimeScale returns to.
		Time.timeScale = 0.4f;
		// These four arrays are found in the scene here, while voxels, aim nodes and force walls
		// come through the setters; voxels and aimNodes are used without null checks, so SetVoxels
		// and SetAimNodes must run before the first snapshot or revert.
		forceFieldButtons = FindObjectsOfType<ForceFieldActionButtonScript> ();
		bombs = FindObjectsOfType<BombBlockScript> ();
		shooters = FindObjectsOfType<ShootingBlockScript> ();
		movers = FindObjectsOfType<MovableBlockSideContainer> ();
	}

	public void HideRewindButtonOnMenuOpen(){
		rewindButton.DeActivateButton (0.2f);
	}

	public void ShowRewindButtonOnMenuClosed(){
		if (snapshotsCounter >= 1) {
			rewindButton.ActivateButton (0.2f);
		}
	}

	/// <summary>
	/// Held for 0.79 real seconds after each slowdown; while held, OnRevertTimeComplete leaves
	/// fixedDeltaTime and isSlowMotion unchanged.
	/// </summary>
	bool isRevertDelayLock = false;
	Coroutine revertDelayLockCoroutine;

	bool isSlowMotion = false;
	/// <summary>
	/// Slow-motion flag saved per snapshot slot, so a rewind can restore whether that moment was
	/// slowed.
	/// </summary>
	bool[] initIsSlowMotion;

	public void TakeSnapshot(){
		
		if (initIsSlowMotion == null) {
			initIsSlowMotion = new bool[TimeKeeper.MAX_SNAPSHOTS];
		}
		
		// When full, the newest snapshot overwrites the last slot: a counter of 50 becomes 49,
		// slot 49 is written, and the counter returns to 50.
		if (snapshotsCounter >= MAX_SNAPSHOTS) {
			snapshotsCounter = MAX_SNAPSHOTS - 1;
		}
		initIsSlowMotion [snapshotsCounter] = isSlowMotion;
		snapshotsCounter++;

		if (snapshotsCounter == 1) {
			rewindButton.ActivateButton (0.2f);
		} 

		if (forceWalls != null) {
			for (int i = 0; i < forceWalls.Length; i++) {
				forceWalls [i].TakeSnapshot ();
			}
		}

		if (bombs != null) {
			for (int i = 0; i < bombs.Length; i++) {
				bombs [i].TakeSnapshot ();
			}
		}

		if (shooters != null) {
			for (int i = 0; i < shooters.Length; i++) {
				shooters [i].TakeSnapshot ();
			}
		}

		if (movers != null) {
			for (int i = 0; i < movers.Length; i++) {
				movers [i].TakeSnapshot ();
			}
		}

		for (int i = 0; i < voxels.Length; i++) {
			voxels [i].TakeSnapshot ();
		}
		for (int i = 0; i < aimNodes.Length; i++) {
			aimNodes [i].TakeSnapshot ();
		}

		for (int i = 0; i < forceFieldButtons.Length; i++) {
			forceFieldButtons [i].TakeSnapshot ();
		}
		WeaponsManager.Get ().TakeSnapshot ();
		WeaponButtonsManager.Get ().TakeSnapshot ();
		Annihilator.Get ().OnSnapshot ();
	}

	ForceFieldActionButtonScript[] forceFieldButtons;
	BombBlockScript[] bombs;
	ShootingBlockScript[] shooters;
	MovableBlockSideContainer[] movers;

	bool revertInFixedUpdate = false;

	void FixedUpdate(){
		// Revert requests wait for this physics step; the flag is cleared first so one request
		// yields at most one rewind.
		if (revertInFixedUpdate) {
			revertInFixedUpdate = false;
			if (isRewinding) {
				return;
			}

			DarkTonic.MasterAudio.MasterAudio.PlaySound ("ff_anihilate_voxels", 1f, 0.7f);
			DarkTonic.MasterAudio.MasterAudio.PlaySound ("click", 0.4f, 1f);
			DarkTonic.MasterAudio.MasterAudio.PlaySound ("node_aimed", 0.3f, 0.4f);

			// Read before decrementing: with a counter of 3 this restores slot 2, the latest
			// snapshot's flag, and leaves 2.
			isSlowMotion = initIsSlowMotion [snapshotsCounter - 1];

			snapshotsCounter--;
			isRewinding = true;

			WeaponsManager.Get ().RevertSnapshotWeaponFired ();
			Annihilator.Get ().RevertSnapshot ();
			// Voxels move back over this time; the coroutine waits it plus 0.05 s before the
			// remaining restore.
			float revertTime = 0.05f;
			StartCoroutine (RevertAnnihilator (revertTime));

			for (int i = 0; i < forceFieldButtons.Length; i++) {
				forceFieldButtons [i].RevertSnapshot ();
			}

			if (shooters != null) {
				for (int i = 0; i < shooters.Length; i++) {
					shooters [i].RevertSnapshot ();
				} 
			}

			if (bombs != null) {
				for (int i = 0; i < bombs.Length; i++) {
					bombs [i].RevertSnapshot ();
				} 
			}

			if (movers != null) {
				for (int i = 0; i < movers.Length; i++) {
					movers [i].RevertSnapshot ();
				} 
			}

			for (int i = 0; i < voxels.Length; i++) {
				voxels [i].MoveToLastSnapshot (revertTime);
			}

			if (forceWalls != null) {
				for (int i = 0; i < forceWalls.Length; i++) {
					forceWalls [i].RevertSnapshot ();
				}
			}

			for (int i = 0; i < aimNodes.Length; i++) {
				aimNodes [i].RevertSnapshot ();
			}

			if (snapshotsCounter == 0) {
				rewindButton.DeActivateButton (0.2f);
			}

			rewindButton.StopBlinkAnimation ();
		}
	}

	public void RevertVoxelsToInitPositions(){
		if (isRewinding) {
			return;
		}
		this.revertInFixedUpdate = true;
	}

	/// <summary>
	/// Reapplies an instant slowdown when the snapshot just restored was taken in slow motion.
	/// </summary>
	public void SlowDownTimeScaleOnRevert(){
		if (isSlowMotion) {
			SlowdownTimeScale (false, true);
		}
	}

	private IEnumerator RevertAnnihilator(float time){
		yield return new WaitForSeconds (time + 0.05f);
		
		WeaponsManager.Get ().RevertSnapshot ();

		WeaponButtonsManager.Get ().RevertSnapshot ();

		Annihilator.Get ().RefreshUI ();

		// Only after this can another rewind start.
		isRewinding = false;
		CameraTopDownRotator.Get ().FadeIn ();

	}

	public void SetForceWalls(ForceWallScript[] forceWallsIn){
		this.forceWalls = forceWallsIn;
	}

	public void SetVoxels(VoxelBlock[] voxelsIn){
		this.voxels = voxelsIn;
	}

	public void SetAimNodes(AimNode[] aimNodesIn){
		this.aimNodes = aimNodesIn;
	}

	public void RevertTimeScale(){
		// A zero-length tween back to 0.4 after a 0.8 s delay; the independent-update flag runs
		// the delay in unscaled time, so the slowed time scale does not stretch it.
		revertTimeScaleTween = DOTween.To (()=> Time.timeScale, x=> Time.timeScale = x, 0.4f, 0)
			.SetDelay(0.8f)
			.OnComplete(new TweenCallback(OnRevertTimeComplete))
			.SetUpdate(UpdateType.Fixed, true);
	}

	private IEnumerator UnlockRevertDelayLock () {
		yield return new WaitForSecondsRealtime (0.79f);
		this.isRevertDelayLock = false;
		revertDelayLockCoroutine = null;
	}

	public void SlowdownTimeScale(bool forever, bool instantSlowdown = false){
		isSlowMotion = true;
		// A forever slowdown never registers OnSlowTimeScaleComplete, so isSlowingDown stays true;
		// later non-forever calls are then ignored, while a forever call still restarts the
		// tweens.
		if (!isSlowingDown || forever) {

			if (revertTimeScaleTween != null) {
				revertTimeScaleTween.Kill ();
				revertFixedDeltaTimeTween.Kill ();
			}
			if (timeScaleTween != null) {
				timeScaleTween.Kill ();
				fixedDeltaTimeTween.Kill ();
			}

			// Default drops to 0.2 in 0.05 s; forever drops to 0.3 in 0.5 s and never reverts.
			float targetTimeScale = 0.2f;
			float tweenDuration = 0.05f;

			if (forever) {
				targetTimeScale = 0.3f;
				tweenDuration = 0.5f;
			}

			if (instantSlowdown) {
				tweenDuration = 0;
			}

			timeScaleTween = DOTween.To (()=> Time.timeScale, x=> Time.timeScale = x, targetTimeScale, tweenDuration);

			if (!forever) {
				timeScaleTween.OnComplete(new TweenCallback(OnSlowTimeScaleComplete));
				Time.fixedDeltaTime = 0.02f;
			}

			// Each slowdown restarts the 0.79 s lock from zero.
			if (revertDelayLockCoroutine != null) {
				StopCoroutine (revertDelayLockCoroutine);
			}
			this.isRevertDelayLock = true;
			revertDelayLockCoroutine = StartCoroutine (UnlockRevertDelayLock());

			isSlowingDown = true;
		}
	}

	private void OnRevertTimeComplete(){
		this.revertTimeScaleTween = null;
		// The 0.79 s lock normally expires just before the 0.8 s revert delay ends.
		if (!isRevertDelayLock) {
			Time.fixedDeltaTime = 0.04f;
			isSlowMotion = false;
		}
	}

	private void OnRevertFixedDeltaTimeComplete(){
		this.revertFixedDeltaTimeTween = null;
	}

	private void OnSlowTimeScaleComplete(){
		isSlowingDown = false;
		RevertTimeScale ();
	}

}
