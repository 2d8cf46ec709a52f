// Stand-in for Dark Tonic's MasterAudio (DarkTonic.MasterAudio): playing a sound prints `sound: NAME`.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public class MasterAudio : MonoBehaviour
	{
		private static MasterAudio instance;
		private readonly List<Pending> pending = new List<Pending>();

		private class Pending
		{
			public string name;
			public Coroutine routine;
		}

		void Awake()
		{
			if (instance != null && instance != this)
			{
				// A second audio object (e.g. in a later scene) gives way to the persisting one.
				Destroy(gameObject);
				return;
			}
			instance = this;
			// The audio object of the start scene carries on into the levels, as the game's prefab does.
			DontDestroyOnLoad(gameObject);
		}

		void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}

		/// <summary>
		/// Plays the sound group `sType`. A delay holds the sound back for that many seconds of
		/// real time (audio time does not follow Time.timeScale) when an audio object is present.
		/// </summary>
		public static void PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f)
		{
			if (delaySoundTime > 0f && instance != null && instance.gameObject.activeInHierarchy)
			{
				Pending p = new Pending { name = sType };
				instance.pending.Add(p);
				p.routine = instance.StartCoroutine(instance.PlayLater(p, delaySoundTime));
				return;
			}
			Announce(sType);
		}

		/// <summary>
		/// Stops every playing instance of the sound group, delayed ones not yet heard included.
		/// </summary>
		public static void StopAllOfSound(string sType)
		{
			if (instance == null)
			{
				return;
			}
			for (int i = instance.pending.Count - 1; i >= 0; i--)
			{
				Pending p = instance.pending[i];
				if (p.name == sType)
				{
					if (p.routine != null)
					{
						instance.StopCoroutine(p.routine);
					}
					instance.pending.RemoveAt(i);
				}
			}
		}

		private IEnumerator PlayLater(Pending p, float delay)
		{
			yield return new WaitForSecondsRealtime(delay);
			pending.Remove(p);
			Announce(p.name);
		}

		private static void Announce(string sType)
		{
			Console.WriteLine("sound: " + sType);
		}
	}
}
