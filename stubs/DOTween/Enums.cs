// Stand-in for DOTween's (DG.Tweening) enums and delegates: Ease, LoopType, UpdateType, RotateMode, LogBehaviour, TweenCallback, DOGetter/DOSetter.
using System;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	public enum Ease
	{
		Linear,
		InOutSine,
		OutQuad,
		OutCirc
	}

	public enum LoopType
	{
		Restart,
		Yoyo,
		Incremental
	}

	public enum UpdateType
	{
		Normal,
		Late,
		Fixed,
		Manual
	}

	public enum RotateMode
	{
		Fast,
		FastBeyond360,
		WorldAxisAdd,
		LocalAxisAdd
	}

	public enum LogBehaviour
	{
		Default,
		Verbose,
		ErrorsOnly
	}

	// The ease curves, on a normalized time t in 0..1.
	internal static class EaseCurves
	{
		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
				case Ease.OutCirc: { float u = t - 1f; return (float)Math.Sqrt(Math.Max(0f, 1f - u * u)); }
				default: return -t * (t - 2f); // OutQuad, DOTween's default
			}
		}
	}
}
