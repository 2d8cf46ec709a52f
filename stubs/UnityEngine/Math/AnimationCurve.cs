// Stand-in for UnityEngine's AnimationCurve and Keyframe (keys held in time order; nothing evaluates them).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	[Serializable]
	public class AnimationCurve
	{
		readonly List<Keyframe> keyList = new List<Keyframe>();

		public AnimationCurve() { }

		public Keyframe[] keys { get { return keyList.ToArray(); } }

		// Returns the new key's index, or -1 when a key already sits at that time.
		public int AddKey(float time, float value)
		{
			int i = 0;
			while (i < keyList.Count && keyList[i].time < time) i++;
			if (i < keyList.Count && keyList[i].time == time) return -1;
			keyList.Insert(i, new Keyframe(time, value));
			return i;
		}
	}
}
