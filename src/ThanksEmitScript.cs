/*
 * A lazily found scene singleton wrapping a particle emitter. It is switched off at Start and
 * toggled through Emit.
 */
using UnityEngine;
using DG.Tweening;
using ParticlePlayground;

public class ThanksEmitScript : MonoBehaviour {

	private static ThanksEmitScript instance;

	private PlaygroundParticlesC particles;

	public static ThanksEmitScript Get()
	{
		if (instance == null)
		{
			instance = FindObjectOfType<ThanksEmitScript>();
		}
		return instance;
	}

	// Use this for initialization
	void Start () {
		particles = GetComponent<PlaygroundParticlesC>();
		particles.Emit(false);
	}

	public void Emit(bool state) {
		particles.Emit(state);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
