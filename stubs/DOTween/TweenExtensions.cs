// Stand-in for DOTween's TweenSettingsExtensions and TweenExtensions (settings, callbacks, sequences, control).
using System;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			if (t.active) t.ease = ease;
			return t;
		}

		// loops -1 repeats forever.
		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			if (t.active && t.parent == null && !t.started) t.loops = loops < 0 ? -1 : Math.Max(1, loops);
			return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			if (t.active && t.parent == null && !t.started) t.loopType = loopType;
			return t.SetLoops(loops);
		}

		// DOTween.Kill(target) then finds the tween by this target.
		public static T SetTarget<T>(this T t, object target) where T : Tween
		{
			if (t.active) t.target = target;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			if (t.active && t.parent == null && !t.started) t.delay = Math.Max(0f, delay);
			return t;
		}

		// The end value becomes start + end, taken when the tween starts.
		public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
		{
			if (t.active && !t.started) t.isRelative = isRelative;
			return t;
		}

		// isIndependentUpdate true: the tween ignores Time.timeScale.
		public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
		{
			if (t.active)
			{
				t.updateType = updateType;
				t.isIndependentUpdate = isIndependentUpdate;
			}
			return t;
		}

		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t.active) t.onUpdate = action;
			return t;
		}

		// Called once, when the whole tween (all loops) completes.
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t.active) t.onComplete = action;
			return t;
		}

		// Puts t at the end of the sequence.
		public static Sequence Append(this Sequence s, Tween t)
		{
			if (s.active && !s.started) s.Add(s.duration, t, null);
			return s;
		}

		// Puts t at the same time as the last tween appended or inserted.
		public static Sequence Join(this Sequence s, Tween t)
		{
			if (s.active && !s.started) s.Add(s.lastInsertTime, t, null);
			return s;
		}

		public static Sequence Insert(this Sequence s, float atPosition, Tween t)
		{
			if (s.active && !s.started) s.Add(Math.Max(0f, atPosition), t, null);
			return s;
		}
	}

	public static class TweenExtensions
	{
		// complete: first jump to the end (OnComplete fires), then kill.
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t != null) t.KillTween(complete);
		}

		public static T Play<T>(this T t) where T : Tween
		{
			if (t != null && t.active) t.playing = true;
			return t;
		}

		// Duration without the delay; includeLoops: all loops (infinite loops give Infinity).
		public static float Duration(this Tween t, bool includeLoops = true)
		{
			return includeLoops ? t.FullDuration : t.duration;
		}
	}
}
