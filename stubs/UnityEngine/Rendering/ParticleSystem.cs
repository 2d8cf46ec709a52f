// Stand-in for UnityEngine's ParticleSystem (play state only; nothing is simulated or drawn).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private bool playing;

		public bool isPlaying
		{
			get { return playing; }
		}

		// withChildren also plays the particle systems below, as in Unity.
		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Targets(withChildren))
				ps.playing = true;
		}

		private ParticleSystem[] Targets(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
		}
	}
}
