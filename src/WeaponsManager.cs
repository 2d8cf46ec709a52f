/*
 * Keeps each level's weapon stock, which weapon is selected, and the points that destroyed voxels
 * earn toward new weapons, and spawns the selected weapon when a voxel is clicked. Awake builds
 * stock and selection from weaponsOnLevel, turns each weaponsInVoxelsSetup entry into per-cube
 * point values plus zeroed progress counters, then records a first snapshot. HandleVoxelClick
 * fires through SpawnWeapon and DecrementWeaponOfType, HandleVoxelAnnihilated adds points and
 * grants a weapon whenever a progress counter reaches the cost, and HandleVoxelDeAnnihilated takes
 * points back. TakeSnapshot and RevertSnapshot save and restore stock, selection and points in a
 * bounded stack. In sequence mode spawned weapons are queued and fired together by Detonate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WeaponsManager : MonoBehaviour {
	/// <summary>
	/// Cached by Get, which looks the scene up once and then reuses the result; Get returns null
	/// while no WeaponsManager exists.
	/// </summary>
	static WeaponsManager instance;

	public Transform meteorPrefab;
	public Transform meteorForceFieldPrefab;
	public Transform blockMoverPrefab;
	public Transform explosionBombPrefab;
	public Transform explosionBombSuperballPrefab;
	public Transform explosionBombForceFieldBallPrefab;
	public Transform explosionMeteorBombSpherePrefab;
	public Transform explosionSuperballBombSpherePrefab;
	public Transform explosionForceFieldBallBombSpherePrefab;
	public Transform voxelAnnihilationAnimationPrefab;
	public Transform weaponAddedButtonAnimationPrefab;

	[Serializable]
	public struct AvailableWeapon {
		public EWeaponType weaponType;
		public int count;
	}

	[Serializable]
	public struct WeaponPointsCost {
		public EWeaponType weaponType;
		public float points;
	}

	[Serializable]
	public struct WeaponPointsInVoxels {
		public EVoxelBlockType voxelType;
		public AvailableWeapon[] availableWeapons;
	}

	[Serializable]
	public struct WeaponsInVoxels {
		public EVoxelBlockType voxelType;
		public int cubesCount;
		public WeaponPointsCost[] availableWeapons;
	}

	/// <summary>
	/// Last clicked target; it is deselected after a direct shot, after a block move and at the end
	/// of DetonateCO.
	/// </summary>
	IAimable touchedVoxelRef;
	bool isMeteor = false;
	bool isSuperBall = false;
	bool isDoubleBall = false;
	bool isBomb = false;
	bool isSequence = false;
	bool isMeteorOnLevel = false;
	bool isBlockMoverOnLevel = false;
	bool isSuperBallOnLevel = false;
	bool isMeteorForceFieldOnLevel = false;
	bool isBombOnLevel = false;
	bool isDoubleBallOnLevel = false;
	bool isUltraLightVoxelBlockOnLevel = false;
	bool isLightVoxelBlockOnLevel = false;
	bool isMediumVoxelBlockOnLevel = false;
	bool isStrongVoxelBlockOnLevel = false;
	bool isUltraStrongVoxelBlockOnLevel = false;
	bool isOutOfWeapons = false;

	/// <summary>
	/// Raised when a meteor-type weapon is spawned; lowered only through
	/// DecrementWeaponsOnScreenCounter.
	/// </summary>
	public int weaponsOnScreenCounter = 0;
	/// <summary>
	/// Weapons that receive TakeSnapshot, FadeLightOut and MoveToLastPosition calls; created in the
	/// first TakeSnapshot, which Awake makes, so it exists before any other method uses it.
	/// </summary>
	List<Weapon> initWeaponSpawned; 

	public AvailableWeapon[] weaponsOnLevel;
	public WeaponsInVoxels[] weaponsInVoxelsSetup;
	/// <summary>
	/// Voxel type to per-cube points for each weapon; fixed after Awake.
	/// </summary>
	Dictionary<EVoxelBlockType, WeaponPointsCost[]> weaponPointsInVoxels;
	/// <summary>
	/// Points gathered per weapon over the level; feeds GetWeaponPointsPercent and is clamped at
	/// zero when points are taken back.
	/// </summary>
	Dictionary<EWeaponType, float> weaponPointsHolder;
	/// <summary>
	/// Voxel type to progress per weapon; on each award the cost is subtracted and the remainder
	/// carries over.
	/// </summary>
	Dictionary<EVoxelBlockType, WeaponPointsCost[]> weaponVoxelsCounterHolder;
	/// <summary>
	/// Weapons queued in sequence mode, waiting for DetonateCO to fire them.
	/// </summary>
	List<Weapon> spawnedWeapons;
	Dictionary<EWeaponType, bool> selectedWeapon;
	/// <summary>
	/// Remaining stock per weapon type; its keys are the level's weapon types.
	/// </summary>
	Dictionary<EWeaponType, int> availableWeapons;
	/// <summary>
	/// Snapshot stacks sized TimeKeeper.MAX_SNAPSHOTS; slots below snapshotCounter hold saved
	/// states, oldest first.
	/// </summary>
	Dictionary<EWeaponType, bool>[] initSelectedWeapon;
	Dictionary<EWeaponType, int>[] initAvailableWeapons;
	Dictionary<EWeaponType, float>[] initWeaponPointsHolder;
	Dictionary<EVoxelBlockType, WeaponPointsCost[]>[] initWeaponVoxelsCounterHolder;
	/// <summary>
	/// Number of stored snapshots, which is also the slot the next TakeSnapshot writes.
	/// </summary>
	int snapshotCounter = 0;
	int annihilatedCounter = 0;
	int deAnnihilatedCounter = 0;

	//points needed to get each weapon
	float weaponPointsCost = 27;

	public static WeaponsManager Get() {
		if (instance == null) {
			instance = (WeaponsManager)FindObjectOfType(typeof(WeaponsManager));
		}
		return instance;
	}

	void Awake() {
		spawnedWeapons = new List<Weapon>();
		selectedWeapon = new Dictionary<EWeaponType, bool>();
		availableWeapons = new Dictionary<EWeaponType, int>();
		// Dictionary.Add throws on a repeated key, so each weapon type may appear only once in
		// weaponsOnLevel; the same holds for voxel types in weaponsInVoxelsSetup.
		for (int i = 0; i < weaponsOnLevel.Length; i++) {
			availableWeapons.Add(weaponsOnLevel[i].weaponType, weaponsOnLevel[i].count);
			UnlockIsWeaponOnLevel(weaponsOnLevel[i].weaponType);
			selectedWeapon.Add(weaponsOnLevel[i].weaponType,false);
		}
		weaponVoxelsCounterHolder = new Dictionary<EVoxelBlockType, WeaponPointsCost[]>();
		weaponPointsInVoxels = new Dictionary<EVoxelBlockType, WeaponPointsCost[]>();
		for (int i = 0; i < weaponsInVoxelsSetup.Length; i++) {
			// Cloning an array of structs copies each element, so dividing here leaves
			// weaponsInVoxelsSetup unchanged for the second clone below.
			WeaponPointsCost[] pointsPerCube = (WeaponPointsCost[])weaponsInVoxelsSetup[i].availableWeapons.Clone();
			for (int j = 0; j < pointsPerCube.Length; j++) {
				// Float division spreads the total over the cubes: 27 points over 9 cubes gives 3
				// points per cube; a cubesCount of zero gives infinity.
				pointsPerCube[j].points = pointsPerCube[j].points / weaponsInVoxelsSetup[i].cubesCount;
			}

			UnlockIsVoxelTypeOnLevel(weaponsInVoxelsSetup[i].voxelType);

			weaponPointsInVoxels.Add(weaponsInVoxelsSetup[i].voxelType, pointsPerCube);
			// A second, separate copy becomes the progress counters, all starting at zero.
			WeaponPointsCost[] weaponsInVoxelsCounter = (WeaponPointsCost[])weaponsInVoxelsSetup[i].availableWeapons.Clone();
			for (int j = 0; j < weaponsInVoxelsCounter.Length; j++) {
				weaponsInVoxelsCounter[j].points = 0;
			}
			weaponVoxelsCounterHolder.Add(weaponsInVoxelsSetup[i].voxelType, weaponsInVoxelsCounter);
		}

		weaponPointsHolder = new Dictionary<EWeaponType, float>();
		for (int i = 0; i < weaponsOnLevel.Length; i++) {
			weaponPointsHolder.Add(weaponsOnLevel[i].weaponType, 0);
		}

		// Records the starting state as the first slot, so RevertSnapshot can always return to the
		// level start.
		TakeSnapshot();
	}

	void DebugWeaponVoxelsCounterHolder(Dictionary<EVoxelBlockType, WeaponPointsCost[]> dictionaryIn) {
		for (int i = 0; i < weaponsInVoxelsSetup.Length; i++) {
			for (int j = 0; j < dictionaryIn[weaponsInVoxelsSetup[i].voxelType].Length; j++) {
			}
		}
	}

	/// <summary>
	/// Arrays are created lazily on the first call, which Awake makes.
	/// </summary>
	public void TakeSnapshot() {
		if (initAvailableWeapons == null) {
			initAvailableWeapons = new Dictionary<EWeaponType, int>[TimeKeeper.MAX_SNAPSHOTS];
			initSelectedWeapon = new Dictionary<EWeaponType, bool>[TimeKeeper.MAX_SNAPSHOTS];
			initWeaponPointsHolder = new Dictionary<EWeaponType, float>[TimeKeeper.MAX_SNAPSHOTS];
			initWeaponVoxelsCounterHolder = new Dictionary<EVoxelBlockType, WeaponPointsCost[]>[TimeKeeper.MAX_SNAPSHOTS];

			initWeaponSpawned = new List<Weapon>();
		}

		// When all slots are full, the oldest saved state is dropped by shifting every slot down
		// one and the write goes to the last slot: with MAX_SNAPSHOTS 3 and counter 3, slots 1 and
		// 2 move to 0 and 1, the new state lands in slot 2 and the counter ends at 3 again.
		if (snapshotCounter >= initAvailableWeapons.Length) {
			Array.Copy(initAvailableWeapons, 1, initAvailableWeapons, 0, initAvailableWeapons.Length - 1);
			Array.Copy(initSelectedWeapon, 1, initSelectedWeapon, 0, initSelectedWeapon.Length - 1);
			Array.Copy(initWeaponPointsHolder, 1, initWeaponPointsHolder, 0, initWeaponPointsHolder.Length - 1);
			snapshotCounter = initAvailableWeapons.Length - 1;
		}

		// The live dictionaries are copied so later stock, selection or point changes do not alter
		// the saved state.
		initAvailableWeapons[snapshotCounter] = new Dictionary<EWeaponType, int>(availableWeapons);
		initSelectedWeapon[snapshotCounter] = new Dictionary<EWeaponType, bool>(selectedWeapon);
		initWeaponPointsHolder[snapshotCounter] = new Dictionary<EWeaponType, float>(weaponPointsHolder);
		snapshotCounter++;
		if (snapshotCounter > TimeKeeper.MAX_SNAPSHOTS) {
			snapshotCounter = TimeKeeper.MAX_SNAPSHOTS;
		}

		// Each tracked weapon then records its own state alongside this one.
		for (int i = 0; i < initWeaponSpawned.Count; i++) {
			initWeaponSpawned[i].TakeSnapshot ();
		}

		DebugDictionary(availableWeapons);
	}

	public void FadeWeaponLightsOut(float time) {
		for (int i = 0; i < initWeaponSpawned.Count; i++) {
			initWeaponSpawned[i].FadeLightOut(time);
		}
	}

	/// <summary>
	/// Sends every tracked weapon back to its last recorded position.
	/// </summary>
	public void RevertSnapshotWeaponFired() {
		if (initWeaponSpawned.Count > 0) {
			for (int i = 0; i < initWeaponSpawned.Count; i++) {
				initWeaponSpawned[i].MoveToLastPosition();
			}
		}
	}

	/// <summary>
	/// A weapon removed here no longer gets snapshot, fade or move calls.
	/// </summary>
	public void RemoveInitWeaponsSpawnedWeapon(Weapon weapon) {
		initWeaponSpawned.Remove(weapon);
	}

	public void RevertSnapshot() {
		// With no saved state there is nothing to restore, and the index below would be negative.
		if (snapshotCounter == 0) {
			return;
		}
		// Restores the most recent saved state and pops it, so repeated calls walk back one
		// snapshot at a time.
		availableWeapons = initAvailableWeapons[snapshotCounter - 1];
		selectedWeapon = initSelectedWeapon[snapshotCounter - 1];
		weaponPointsHolder = new Dictionary<EWeaponType, float>(initWeaponPointsHolder[snapshotCounter -1]);

		snapshotCounter--;
		if (snapshotCounter < 0) {
			snapshotCounter = 0;
		}
		// The UI and the out-of-weapons flag are refreshed from the restored stock.
		UIScript.Get().RefreshAvailableWeapons(availableWeapons);
		CheckIsOutOfWeapons();
	}


	void DebugDictionary(Dictionary<EWeaponType, int> dictionary) {
	}

	public void CreateWeaponButtons() {
		WeaponButtonsManager.Get().CreateWeaponButtons(availableWeapons);
	}

	/// <summary>
	/// Only these five weapon types get a flag; any other type stays off the level as far as
	/// IsWeaponOnLevel is concerned, so it never gains points.
	/// </summary>
	void UnlockIsWeaponOnLevel(EWeaponType weaponType) {
		switch (weaponType) {
			case EWeaponType.BLOCK_MOVER:
				isBlockMoverOnLevel = true;
				break;
			case EWeaponType.METEOR:
				isMeteorOnLevel = true;
				break;
			case EWeaponType.SUPERBALL:
				isSuperBallOnLevel = true;
				break;
			case EWeaponType.BOMB:
				isBombOnLevel = true;
				break;
			case EWeaponType.METEOR_FORCE_FIELD:
				isMeteorForceFieldOnLevel = true;
				break;
		}
	}

	bool IsWeaponOnLevel(EWeaponType weaponType) {
		switch (weaponType) {
			case EWeaponType.BLOCK_MOVER:
				return isBlockMoverOnLevel;
			case EWeaponType.METEOR:
				return isMeteorOnLevel;
			case EWeaponType.SUPERBALL:
				return isSuperBallOnLevel;
			case EWeaponType.BOMB:
				return isBombOnLevel;
			case EWeaponType.METEOR_FORCE_FIELD:
				return isMeteorForceFieldOnLevel;
		}
		return false;
	}

	/// <summary>
	/// Only these five voxel types get a flag; other types earn no points in the annihilation
	/// handlers.
	/// </summary>
	void UnlockIsVoxelTypeOnLevel(EVoxelBlockType voxelType) {
		switch (voxelType) {
			case EVoxelBlockType.ULTRA_LIGHT:
				isUltraLightVoxelBlockOnLevel = true;
				break;
			case EVoxelBlockType.LIGHT:
				isLightVoxelBlockOnLevel = true;
				break;
			case EVoxelBlockType.MEDIUM:
				isMediumVoxelBlockOnLevel = true;
				break;
			case EVoxelBlockType.STRONG:
				isStrongVoxelBlockOnLevel = true;
				break;
			case EVoxelBlockType.ULTRA_STRONG:
				isUltraStrongVoxelBlockOnLevel = true;
				break;
		}
	}

	bool IsVoxelTypeOnLevel(EVoxelBlockType voxelType) {
		switch (voxelType) {
			case EVoxelBlockType.ULTRA_LIGHT:
				return isUltraLightVoxelBlockOnLevel;
			case EVoxelBlockType.LIGHT:
				return isLightVoxelBlockOnLevel;
			case EVoxelBlockType.MEDIUM:
				return isMediumVoxelBlockOnLevel;
			case EVoxelBlockType.STRONG:
				return isStrongVoxelBlockOnLevel;
			case EVoxelBlockType.ULTRA_STRONG:
				return isUltraStrongVoxelBlockOnLevel;
		}
		return false;
	}

	/********* SELECT/UNSELECT WEAPONS ********/

	/// <summary>
	/// Determines whether weapon is selected
	/// </summary>
	/// <returns><c>true</c> if this instance is selected weapon the specified weaponType; otherwise, <c>false</c>.</returns>
	/// <param name="weaponType">Weapon type.</param>
	public bool IsSelectedWeapon(EWeaponType weaponType) {
		// The on-level flag is set only for types in weaponsOnLevel, so the lookup below only runs
		// for keys Awake added.
		if (IsWeaponOnLevel(weaponType)) {
			return selectedWeapon[weaponType];
		}
		return false;
	}

	/// <summary>
	/// Returns the selected weapon or the default one if none is selected
	/// </summary>
	/// <returns>The selected weapon.</returns>
	public EWeaponType GetSelectedWeapon() {
		// SetSelectedWeapon clears every key before setting one, so at most one entry is true and
		// the first found is the selection; METEOR is returned when nothing is selected.
		foreach (KeyValuePair<EWeaponType, int> kvp in availableWeapons) {
			if (selectedWeapon[kvp.Key]) {
				return kvp.Key;
			}
		}
		return EWeaponType.METEOR;
	}

	public void SetSelectedWeapon(EWeaponType weaponType, bool isSelected) {
		foreach (KeyValuePair<EWeaponType, int> kvp in availableWeapons) {
			selectedWeapon[kvp.Key] = false;
		}
		selectedWeapon[weaponType] = isSelected;
	}


	/********* SELECT/UNSELECT WEAPONS ********/

	public float GetWeaponPointsPercent(EWeaponType weaponType) {
		// Converts gathered points to a percentage of one weapon's cost, rounded up: 13.5 points
		// gives 50 and 1 point gives ceil(3.7) = 4.
		if (weaponPointsHolder[weaponType] > 0) {
			return Mathf.Ceil(100 * weaponPointsHolder[weaponType] / weaponPointsCost);
		}
		return 0;
	}

	//Fake needed for Weapon button needed to be like when weapon awarded in annihilation
	public float GetAimNodesPercentText(EWeaponType weaponType) {
		return 0;
	}

	public Dictionary<EWeaponType, int> GetAvailableWeapons() {
		return availableWeapons;
	}

	void Update () {}

	public bool IsMeteor() {
		return isMeteor;
	}

	public bool IsWeaponAvailableOnLevel(EWeaponType type) {
		// True for any type listed for the level, even when its stock is zero.
		return availableWeapons.ContainsKey(type);
	}

	public int GetAvailableWeaponOfType(EWeaponType weaponType) {
		// Throws KeyNotFoundException for a type not listed for the level.
		return availableWeapons[weaponType];
	}


	/********* WEAPONS  ********/

	public void HandleVoxelClick(IAimable touchedVoxel, EBlockSides detectedDirection, float touchDistance) {
		touchedVoxelRef = touchedVoxel;

		// Iterating a copy of the keys keeps the loop valid even if a call made inside it changes
		// selectedWeapon.
		List<EWeaponType> keys = new List<EWeaponType>(selectedWeapon.Keys);
		foreach (EWeaponType key in keys) {
			if (selectedWeapon[key]) {
				// Only the first selected weapon with stock left is fired, then the loop stops; a
				// selected weapon with no stock only deselects the target.
				if (availableWeapons[key] > 0) {
					//fire
					SpawnWeapon(key, touchedVoxel.GetTransform(), detectedDirection, touchDistance);
					UIScript.Get().PlayWeaponButtonFireAnimation(key);
					//check out of weapons
					DecrementWeaponOfType(key);
					// When the shot used up the last unit, the UI toggles that weapon.
					if (availableWeapons[key] <= 0) {
						UIScript.Get().ToggleWeapon(key);
					}
					break;
				} else {
					//untouch
					TouchAimScript.Get().DeselectTouchedVoxel();
				}
			}
		}

		// The UI stock display is refreshed whether or not anything fired.
		UIScript.Get().RefreshAvailableWeapons(availableWeapons);
	}

	/// <summary>
	/// Undoes what HandleVoxelAnnihilated added for one cube: points drop by the per-cube share,
	/// clamped at zero.
	/// </summary>
	public void HandleVoxelDeAnnihilated(VoxelBlock voxel, float percent) {
		if (IsVoxelTypeOnLevel(voxel.GetVoxelBlockConfig().type)) {
			for (int j = 0; j < weaponPointsInVoxels[voxel.GetVoxelBlockConfig().type].Length; j++) {
				if (IsWeaponOnLevel(weaponPointsInVoxels[voxel.GetVoxelBlockConfig().type][j].weaponType)) {
					weaponPointsHolder[weaponPointsInVoxels[voxel.GetVoxelBlockConfig().type][j].weaponType] -= weaponPointsInVoxels[voxel.GetVoxelBlockConfig().type][j].points;
					if (weaponPointsHolder[weaponPointsInVoxels[voxel.GetVoxelBlockConfig().type][j].weaponType] < 0) {
						weaponPointsHolder[weaponPointsInVoxels[voxel.GetVoxelBlockConfig().type][j].weaponType] = 0;
					}

					for(int k = 0; k < weaponVoxelsCounterHolder[voxel.GetVoxelBlockConfig().type].Length; k++) {
						if (weaponVoxelsCounterHolder[voxel.GetVoxelBlockConfig().type][k].weaponType.Equals(weaponPointsInVoxels[voxel.GetVoxelBlockConfig().type][j].weaponType)) {
							deAnnihilatedCounter += 1;

							// With percent above zero, an empty counter means a weapon was just
							// granted from it, so it is set to the cost minus one share: with cost
							// 27 and 3 per cube it becomes 24; otherwise one share is subtracted.
							// With percent at or below zero the counter resets to zero.
							if (percent > 0) {
								if (weaponVoxelsCounterHolder[voxel.GetVoxelBlockConfig().type][k].points <= 0) {
									weaponVoxelsCounterHolder[voxel.GetVoxelBlockConfig().type][k].points = weaponPointsCost - weaponPointsInVoxels[voxel.GetVoxelBlockConfig().type][j].points;
								} else {
									weaponVoxelsCounterHolder[voxel.GetVoxelBlockConfig().type][k].points -= weaponPointsInVoxels[voxel.GetVoxelBlockConfig().type][j].points;
								}
							} else {
								weaponVoxelsCounterHolder[voxel.GetVoxelBlockConfig().type][k].points = 0;
							}
						}
					}
				}
			}
		}
	}

	public void HandleVoxelAnnihilated(VoxelBlock voxel, float delay, float voxelPercentDestroyed) {
		// Points are not earned while time is being rewound.
		if (TimeKeeper.Get().isRewinding) {
			return;
		}

		bool modifiedAvailables = false;
		bool togglesCurrentWeapon = true;

		if (IsVoxelTypeOnLevel(voxel.GetVoxelBlockConfig().type)) {
			for (int j = 0; j < weaponPointsInVoxels[voxel.GetVoxelBlockConfig().type].Length; j++) {
				if (IsWeaponOnLevel(weaponPointsInVoxels[voxel.GetVoxelBlockConfig().type][j].weaponType)) {
					// Each weapon tied to this voxel type gains the per-cube share in both its
					// level total and this voxel type's progress counter.
					weaponPointsHolder[weaponPointsInVoxels[voxel.GetVoxelBlockConfig().type][j].weaponType] += weaponPointsInVoxels[voxel.GetVoxelBlockConfig().type][j].points;

					for(int k = 0; k < weaponVoxelsCounterHolder[voxel.GetVoxelBlockConfig().type].Length; k++) {
						if (weaponVoxelsCounterHolder[voxel.GetVoxelBlockConfig().type][k].weaponType.Equals(weaponPointsInVoxels[voxel.GetVoxelBlockConfig().type][j].weaponType)) {
							weaponVoxelsCounterHolder[voxel.GetVoxelBlockConfig().type][k].points += weaponPointsInVoxels[voxel.GetVoxelBlockConfig().type][j].points;
							annihilatedCounter++;
						}
					}

					UIScript.Get().UpdatePercentText(voxelPercentDestroyed, weaponPointsInVoxels[voxel.GetVoxelBlockConfig().type][j].weaponType, voxel.GetVoxelBlockConfig().type, voxel, delay);
				}
			}
		}

		for (int i = 0; i < weaponsOnLevel.Length; i++) {
			if (IsVoxelTypeOnLevel(voxel.GetVoxelBlockConfig().type)) {
				for (int j = 0; j < weaponVoxelsCounterHolder[voxel.GetVoxelBlockConfig().type].Length; j++) {
					if (weaponVoxelsCounterHolder[voxel.GetVoxelBlockConfig().type][j].weaponType.Equals(weaponsOnLevel[i].weaponType)) {
						// The 0.05 tolerance lets summed fractional shares count as a full cost
						// even when float rounding leaves the sum just under 27.
						if (weaponVoxelsCounterHolder[voxel.GetVoxelBlockConfig().type][j].points >= weaponPointsCost - 0.05f) {
							// The cost is subtracted instead of zeroing, so overflow carries: 25.5
							// plus 3 reaches 28.5, grants one weapon and leaves 1.5.
							weaponVoxelsCounterHolder[voxel.GetVoxelBlockConfig().type][j].points = weaponVoxelsCounterHolder[voxel.GetVoxelBlockConfig().type][j].points - weaponPointsCost;
							IncrementWeaponOfType(weaponsOnLevel[i].weaponType);

							if (togglesCurrentWeapon) {
								// If the user last picked a different weapon that still has stock,
								// that weapon stays selected; otherwise the newly granted weapon
								// is selected.
								if (!weaponsOnLevel[i].weaponType.Equals(UIScript.Get().lastWeaponSelectedByUser) && GetAvailableWeaponOfType(UIScript.Get().lastWeaponSelectedByUser) > 0) {
										ToggleWeapon(UIScript.Get().lastWeaponSelectedByUser);
								} else {
									ToggleWeapon(weaponsOnLevel[i].weaponType);
								}
							}
							

							modifiedAvailables = true;

							UIScript.Get().PlayNewWeaponAnimation(weaponsOnLevel[i].weaponType, voxel.GetVoxelBlockConfig().type);
							CameraTopDownRotator.Get().FadeIn();
						}
					}
				}
			}
		}
		
		// The UI stock display is refreshed only when a weapon was granted.
		if (modifiedAvailables) {
			UIScript.Get().RefreshAvailableWeapons(availableWeapons);
		}
	}

	public bool IsOutOfWeapons() {
		return isOutOfWeapons;
	}

	public void CheckIsOutOfWeapons() {
		// True only when every stock is zero or less; an empty stock list also counts as out of
		// weapons.
		isOutOfWeapons = true;
		foreach (KeyValuePair<EWeaponType, int> kvp in availableWeapons) {
			if (kvp.Value > 0) {
				isOutOfWeapons = false;
			}
		}
	}

	public void IncrementWeaponOfType(EWeaponType weaponType) {
		availableWeapons[weaponType]++;
		CheckIsOutOfWeapons();
	}

	public void DecrementWeaponOfType(EWeaponType weaponType) {
		// BLOCK_MOVER stock is never reduced, so once above zero it can be used without limit.
		if (!weaponType.Equals(EWeaponType.BLOCK_MOVER)) {
			availableWeapons[weaponType]--;
		}
		CheckIsOutOfWeapons();
	}

	public void ResetWeaponsBeforeToggle() {
		isMeteor = false;
		isSuperBall = false;
		isDoubleBall = false;
		isBomb = false;
	}


	
	/// <summary>
	/// Selects the type when it has stock; with no stock, SetSelectedWeapon clears every selection.
	/// Returns whether it ended up selected.
	/// </summary>
	public bool ToggleWeapon(EWeaponType weaponType) {
		int available = GetAvailableWeaponOfType(weaponType);
		bool isSelected = false;
		if (available > 0) {
			isSelected = true;
		} else {
			isSelected = false;
		}
		SetSelectedWeapon(weaponType, isSelected);

		return isSelected;
	}

	public bool ToggleSequence() {
		// Flips sequence mode and clears the meteor, superball, double-ball and bomb flags.
		bool holder = !isSequence;
		ResetWeaponsBeforeToggle();
		isSequence = holder;
		return isSequence;
	}

	/// <summary>
	/// Walks the hierarchy to find a MovableBlockSideContainer: a VoxelBlock searches its
	/// grandparent's subtree; an AimNode searches its parent's subtree when a sibling VoxelBlock
	/// exists there, else its grandparent's subtree when there is one, else its parent's. Any other
	/// transform is not movable.
	/// </summary>
	public static bool IsMovableBlock(Transform touchedVoxel) {
		if (touchedVoxel.GetComponent<VoxelBlock>() != null) {
			return (touchedVoxel.parent.parent.GetComponentInChildren<MovableBlockSideContainer>() != null);
		} else if (touchedVoxel.GetComponent<AimNode>() != null) {
			if (touchedVoxel.parent.GetComponentInChildren<VoxelBlock>() != null) {
				return (touchedVoxel.parent.GetComponentInChildren<MovableBlockSideContainer>() != null);
			} else if (touchedVoxel.parent.parent != null) {
				return (touchedVoxel.parent.parent.GetComponentInChildren<MovableBlockSideContainer>() != null);
			}
			return (touchedVoxel.parent.GetComponentInChildren<MovableBlockSideContainer>() != null);
		}
		return false;
	}

	/// <summary>
	/// A container on the transform itself wins; otherwise an AimNode that reports itself part of a
	/// movable searches its grandparent's subtree when it has a grandparent and its parent's
	/// subtree when it does not; anything else yields null.
	/// </summary>
	public static MovableBlockSideContainer GetMovableBlock(Transform touchedVoxel) {
		if (touchedVoxel.GetComponent<MovableBlockSideContainer>() != null) {
			return touchedVoxel.GetComponent<MovableBlockSideContainer>();
		} else if (touchedVoxel.GetComponent<AimNode>() != null && touchedVoxel.GetComponent<AimNode>().IsPartOfMovable() && touchedVoxel.GetComponent<MovableBlockSideContainer>() == null && touchedVoxel.parent.parent != null) {
			return touchedVoxel.parent.parent.GetComponentInChildren<MovableBlockSideContainer>();
		} else if (touchedVoxel.GetComponent<AimNode>() != null && touchedVoxel.GetComponent<AimNode>().IsPartOfMovable() && touchedVoxel.parent.GetComponentInChildren<VoxelBlock>() != null) {
			return touchedVoxel.parent.GetComponentInChildren<MovableBlockSideContainer>();
		} else if (touchedVoxel.GetComponent<AimNode>() != null && touchedVoxel.GetComponent<AimNode>().IsPartOfMovable() && touchedVoxel.parent.parent != null) {
			return touchedVoxel.parent.parent.GetComponentInChildren<MovableBlockSideContainer>();
		} else if (touchedVoxel.GetComponent<AimNode>() != null && touchedVoxel.GetComponent<AimNode>().IsPartOfMovable()) {
			return touchedVoxel.parent.GetComponentInChildren<MovableBlockSideContainer>();
		}
		return null;
	}

	/// <summary>
	/// Searches the transform, then its parent's subtree, then its grandparent's subtree, stopping
	/// at the first container found; may return null.
	/// </summary>
	public static MovableBlockSideContainer GetMovableBlockSideContainerFrom(Transform touchedVoxel) {
		MovableBlockSideContainer containerRef = null;
		containerRef = touchedVoxel.GetComponent<MovableBlockSideContainer>();
		if (containerRef == null) {
			containerRef = touchedVoxel.parent.GetComponentInChildren<MovableBlockSideContainer>();

			if (containerRef == null) {
				containerRef = touchedVoxel.parent.parent.GetComponentInChildren<MovableBlockSideContainer>();
			}

		}
		return containerRef;
	}

	public void AddNewSpawnedWeapon(Weapon weapon) {
		initWeaponSpawned.Add(weapon);
	}

	public void SpawnWeapon(EWeaponType weaponToSpawn, Transform touchedVoxel, EBlockSides detectedDirection, float touchDistance) {

		//if first level is loaded, action for tutorial
		if (SceneManager.GetActiveScene().buildIndex == 1) {
			TutorialScript.Get().StopAndHide();
		}

		//take snapshot on every weapon spawn
		if (!weaponToSpawn.Equals(EWeaponType.BLOCK_MOVER)) {
			TimeKeeper.Get().TakeSnapshot();
		}

		switch (weaponToSpawn) {
			case EWeaponType.BLOCK_MOVER:
				MovableBlockSideContainer containerRef = GetMovableBlockSideContainerFrom(touchedVoxel);
				if (containerRef != null) {
					// The move is attempted only when a container is found; the target is
					// deselected either way.
					containerRef.TryToMoveTowardsDirection(detectedDirection);
				}
				//force deselect
				touchedVoxelRef.MarkSelected(false);
				break;
			case EWeaponType.METEOR:
				Meteor meteor = Meteor.CreateInstance(meteorPrefab);
				meteor.Init(touchedVoxel, detectedDirection);
				// Meteors take the superball flag from the current mode, while the SUPERBALL case
				// always forces it on.
				meteor.SetSuperBall(isSuperBall);
				AddNewSpawnedWeapon(meteor);

				IncrementWeaponsOnScreenCounter();

				// In sequence mode the weapon is queued for Detonate instead of firing now;
				// double-ball mode adds a second ball aimed from the opposite side.
				if (isSequence) {
					spawnedWeapons.Add(meteor);

					if (isDoubleBall) {
						Meteor meteorBall = Meteor.CreateInstance(meteorPrefab);
						meteorBall.SetSuperBall(isSuperBall);
						meteorBall.Init(touchedVoxel, SideHelper.GetOppositeSide(detectedDirection));
						spawnedWeapons.Add(meteorBall);
					}
				} else {
					meteor.Fire();

					//force deselect
					touchedVoxelRef.MarkSelected(false);

					if (isDoubleBall) {
						Meteor meteorBall = Meteor.CreateInstance(meteorPrefab);
						meteorBall.SetSuperBall(isSuperBall);
						meteorBall.Init(touchedVoxel, SideHelper.GetOppositeSide(detectedDirection));
						meteorBall.Fire();
					}
				}
				break;
			case EWeaponType.BOMB:
				// Bombs are built on a new empty GameObject rather than from a prefab.
				Bomb bomb = new GameObject().AddComponent<Bomb>();
				bomb.Init(touchDistance, touchedVoxel, false);
				AddNewSpawnedWeapon(bomb);

				if (isSequence) {
					spawnedWeapons.Add(bomb);
				} else {
					bomb.Fire();

					//force deselect
					touchedVoxelRef.MarkSelected(false);
				}
				break;
			case EWeaponType.SUPERBALL:
				Meteor superBall = Meteor.CreateInstance(meteorPrefab);
				superBall.Init(touchedVoxel, detectedDirection);
				superBall.SetSuperBall(true);
				IncrementWeaponsOnScreenCounter();
				AddNewSpawnedWeapon(superBall);

				if (isSequence) {
					spawnedWeapons.Add(superBall);

					if (isDoubleBall) {
						Meteor meteorBall = Meteor.CreateInstance(meteorPrefab);
						meteorBall.SetSuperBall(true);
						meteorBall.Init(touchedVoxel, SideHelper.GetOppositeSide(detectedDirection));
						spawnedWeapons.Add(meteorBall);
					}
				} else {
					superBall.Fire();

					//force deselect
					touchedVoxelRef.MarkSelected(false);

					if (isDoubleBall) {
						Meteor meteorBall = Meteor.CreateInstance(meteorPrefab);
						meteorBall.SetSuperBall(true);
						meteorBall.Init(touchedVoxel, SideHelper.GetOppositeSide(detectedDirection));
						meteorBall.Fire();
					}
				}
				break;
			case EWeaponType.METEOR_FORCE_FIELD:
				Meteor forceFieldBall = Meteor.CreateInstance(meteorPrefab);
				forceFieldBall.Init(touchedVoxel, detectedDirection);
				// The force-field ball is a meteor with its force-field mode switched on.
				forceFieldBall.SetForceFieldBall(true);
				IncrementWeaponsOnScreenCounter();
				AddNewSpawnedWeapon(forceFieldBall);

				if (isSequence) {
					spawnedWeapons.Add(forceFieldBall);
				} else {
					forceFieldBall.Fire();

					//force deselect
					touchedVoxelRef.MarkSelected(false);
				}
				break;
		}
	}

	public void IncrementWeaponsOnScreenCounter() {
		weaponsOnScreenCounter++;
	}

	public void DecrementWeaponsOnScreenCounter() {
		weaponsOnScreenCounter--;
	}

	public void Detonate() {
		StartCoroutine(DetonateCO());
	}

	IEnumerator WaitAndDetonate() {
		// Waits two seconds before firing the queue.
		yield return new WaitForSeconds(2f);
		Detonate();
	}


	IEnumerator DetonateCO() {
		if (spawnedWeapons != null) {
			// Queued weapons fire 0.05 seconds apart, so ten queued weapons take about half a
			// second in all.
			for (int i = 0; i < spawnedWeapons.Count; i++) {
				spawnedWeapons[i].Fire();
				yield return new WaitForSeconds(0.05f);
			}
		}

		//force deselect
		touchedVoxelRef.MarkSelected(false);
		// Emptying the queue lets the next sequence start fresh.
		spawnedWeapons.Clear();
	}

	public bool IsBomb() {
		return isBomb;
	}
}
