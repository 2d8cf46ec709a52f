// Stand-in for UnityEngine's AnimationCurve and Keyframe (Hermite curve through keys, clamped outside them).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
	}

	[Serializable]
	public class AnimationCurve
	{
		// keys added by AddKey(time, value) get smooth tangents, recomputed as neighbours arrive
		readonly List<Keyframe> keyList = new List<Keyframe>();

		public AnimationCurve() { }

		public int length { get { return keyList.Count; } }

		// Returns the new key's index, or -1 when a key already sits at that time.
		public int AddKey(float time, float value)
		{
			int index = Insert(new Keyframe(time, value));
			if (index >= 0) SmoothAutoTangents();
			return index;
		}

		int Insert(Keyframe key)
		{
			int i = 0;
			while (i < keyList.Count && keyList[i].time < key.time) i++;
			if (i < keyList.Count && keyList[i].time == key.time) return -1;
			keyList.Insert(i, key);
			return i;
		}

		// Auto keys: the slope between the neighbours inside, flat at the ends.
		void SmoothAutoTangents()
		{
			for (int i = 0; i < keyList.Count; i++)
			{
				Keyframe k = keyList[i];
				float slope = 0f;
				if (i > 0 && i < keyList.Count - 1)
				{
					Keyframe prev = keyList[i - 1], next = keyList[i + 1];
					slope = (next.value - prev.value) / (next.time - prev.time);
				}
				k.inTangent = slope;
				k.outTangent = slope;
				keyList[i] = k;
			}
		}

		public float Evaluate(float time)
		{
			int n = keyList.Count;
			if (n == 0) return 0f;
			if (time <= keyList[0].time) return keyList[0].value;
			if (time >= keyList[n - 1].time) return keyList[n - 1].value;
			int i = 1;
			while (keyList[i].time < time) i++;
			Keyframe k0 = keyList[i - 1], k1 = keyList[i];
			float dt = k1.time - k0.time;
			float m0 = k0.outTangent, m1 = k1.inTangent;
			// an infinite tangent makes a step: hold the first key's value
			if (float.IsInfinity(m0) || float.IsInfinity(m1)) return k0.value;
			float s = (time - k0.time) / dt;
			float s2 = s * s, s3 = s2 * s;
			float h00 = 2f * s3 - 3f * s2 + 1f;
			float h10 = s3 - 2f * s2 + s;
			float h01 = -2f * s3 + 3f * s2;
			float h11 = s3 - s2;
			return h00 * k0.value + h10 * dt * m0 + h01 * k1.value + h11 * dt * m1;
		}
	}
}
