// Stand-in for Particle Playground's PlaygroundParticlesC component and its event types (namespace ParticlePlayground): holds the emission switch.
using UnityEngine;

namespace ParticlePlayground
{
	public class PlaygroundParticlesC : MonoBehaviour
	{
		public bool emit = true;

		/// <summary>
		/// Turns emission of new particles on or off.
		/// </summary>
		public void Emit(bool setEmission)
		{
			emit = setEmission;
		}
	}

	/// <summary>
	/// A particle passed to OnPlaygroundParticle event listeners.
	/// </summary>
	public class PlaygroundEventParticle
	{
	}

	/// <summary>
	/// A follower passed to OnPlaygroundFollower listeners.
	/// </summary>
	public class PlaygroundFollower
	{
	}

	/// <summary>
	/// A trail point passed to OnPlaygroundTrailPoint listeners.
	/// </summary>
	public class PlaygroundEventTrailPoint
	{
	}
}
