using UnityEngine;
using DG.Tweening;

/// <summary>
/// The lights under this object: off at start, dimmed on after the intro turn, full when the level
/// is finished and off again when leaving for the next level.
/// </summary>
public class LevelFinishLightsScript : MonoBehaviour {

	private static LevelFinishLightsScript instance;

	// Share of the full intensity the lights have after the intro.
	public float dimmedShare = 0.2f;
	public float turnOnTime = 0.5f;

	private Light[] lights;
	private float[] fullIntensities;

	public static LevelFinishLightsScript Get() {
		if (instance == null) {
			instance = FindObjectOfType<LevelFinishLightsScript>();
		}
		return instance;
	}

	void Awake() {
		lights = GetComponentsInChildren<Light>();
		fullIntensities = new float[lights.Length];
		for (int i = 0; i < lights.Length; i++) {
			fullIntensities[i] = lights[i].intensity;
			lights[i].intensity = 0f;
		}
	}

	public void TurnOnDimmed(float time) {
		DimLightsTo(dimmedShare, time);
	}

	public void TurnOnLights() {
		DimLightsTo(1f, turnOnTime);
	}

	public void TurnOffLights(float time) {
		DimLightsTo(0f, time);
	}

	/// <summary>
	/// Tweens every light to the given share of its full intensity, e.g. 0.2 is a fifth.
	/// </summary>
	public void DimLightsTo(float share, float time) {
		for (int i = 0; i < lights.Length; i++) {
			lights[i].DOKill();
			lights[i].DOIntensity(fullIntensities[i] * share, time);
		}
	}
}
