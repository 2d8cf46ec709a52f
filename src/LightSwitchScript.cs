using UnityEngine;
using DG.Tweening;

/// <summary>
/// The level's own lights under this object: dimmed when the level is finished so the finish
/// lights stand out, and turned off when the player leaves for the next level.
/// </summary>
public class LightSwitchScript : MonoBehaviour {

	private static LightSwitchScript instance;

	// Share of the full intensity kept when the level is finished.
	public float dimmedShare = 0.3f;
	public float dimTime = 0.5f;

	private Light[] lights;
	private float[] fullIntensities;

	public static LightSwitchScript Get() {
		if (instance == null) {
			instance = FindObjectOfType<LightSwitchScript>();
		}
		return instance;
	}

	void Awake() {
		lights = GetComponentsInChildren<Light>();
		fullIntensities = new float[lights.Length];
		for (int i = 0; i < lights.Length; i++) {
			fullIntensities[i] = lights[i].intensity;
		}
	}

	public void DimOnly() {
		DimTo(dimmedShare, dimTime);
	}

	public void DimLevelFinish(float time) {
		DimTo(0f, time);
	}

	private void DimTo(float share, float time) {
		for (int i = 0; i < lights.Length; i++) {
			lights[i].DOKill();
			lights[i].DOIntensity(fullIntensities[i] * share, time);
		}
	}
}
