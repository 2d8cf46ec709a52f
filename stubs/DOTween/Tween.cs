// Stand-in for DOTween's Tween, Tweener and Sequence (DG.Tweening): timing, delay, loops, eases and callbacks.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
	public abstract class Tween
	{
		public object id;
		public object target;

		internal float duration;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal Ease ease;
		internal bool isRelative;
		internal UpdateType updateType = UpdateType.Normal;
		internal bool isIndependentUpdate;
		internal bool autoKill = true;
		internal TweenCallback onStart, onUpdate, onComplete, onKill;

		internal bool active = true;
		internal bool playing = true;
		internal bool started;
		internal bool complete;
		internal Sequence parent;
		internal float delayElapsed;
		internal float elapsed;   // time played, all loops, delay excluded
		internal int loopIndex;
		internal float position;  // time within the current loop

		internal Tween()
		{
			TweenManager.Add(this);
		}

		// Captures the start values (when the tween starts, after its delay).
		internal abstract void Startup();

		// Shows the state of loop `loop` going from time `from` to time `to` within that loop.
		internal abstract void RenderPhase(int loop, float from, float to);

		// True if the tween works on a Unity object that has been destroyed.
		internal abstract bool TargetDestroyed();

		internal float FullDuration
		{
			get { return loops < 0 ? float.PositiveInfinity : duration * Math.Max(1, loops); }
		}

		// Length on a sequence's timeline: delay plus all loops (an infinite loop counts once).
		internal float TimelineLength
		{
			get { return delay + duration * Math.Max(1, loops); }
		}

		// One frame of a root tween.
		internal void Tick(float dt)
		{
			if (!playing || !active) return;
			if (delayElapsed < delay)
			{
				delayElapsed += dt;
				if (delayElapsed < delay) return;
				dt = delayElapsed - delay;
				delayElapsed = delay;
			}
			GotoFull(elapsed + dt);
		}

		// Moves a nested tween to `local`, its time on its own window of the sequence (delay included).
		internal void GotoNested(float local)
		{
			float t = local - delay;
			if (t < 0f)
			{
				if (!started) return;
				t = 0f;
			}
			if (started && t == elapsed) return;
			GotoFull(t);
		}

		// Moves the tween to `full` seconds of play (all loops), running callbacks on the way.
		internal void GotoFull(float full)
		{
			if (!active) return;
			if (!started)
			{
				started = true;
				Startup();
				if (!active) return;
				Fire(onStart);
				if (!active) return;
			}
			// (a small tolerance: frame times summed in floats may fall a hair short of the duration)
			bool ends = loops >= 0 && full >= FullDuration - 0.0001f;
			int newLoop;
			float newPos;
			if (ends)
			{
				full = FullDuration;
				newLoop = Math.Max(1, loops) - 1;
				newPos = duration;
			}
			else if (duration <= 0f)
			{
				newLoop = loopIndex;
				newPos = 0f;
			}
			else
			{
				newLoop = (int)Math.Floor(full / duration);
				newPos = full - newLoop * duration;
			}

			if (newLoop < loopIndex)
			{
				RenderPhase(loopIndex, position, 0f);
				loopIndex = newLoop;
				position = duration;
			}
			while (loopIndex < newLoop)
			{
				RenderPhase(loopIndex, position, duration);
				if (!active) return;
				loopIndex++;
				position = 0f;
				if (loopType == LoopType.Restart && this is Sequence) RenderPhase(loopIndex, duration, 0f);
			}
			RenderPhase(loopIndex, position, newPos);
			position = newPos;
			elapsed = full;
			if (!active) return;
			Fire(onUpdate);
			if (!active) return;
			if (!ends)
			{
				complete = false;
				return;
			}
			if (complete) return;
			complete = true;
			Fire(onComplete);
			if (parent == null && autoKill && active) KillTween(false);
		}

		// Eased progress of a tweener for time `pos` of loop `loop` (Yoyo runs odd loops backwards,
		// Incremental adds one whole change per loop).
		internal float Progress(int loop, float pos)
		{
			float t = duration > 0f ? pos / duration : 1f;
			if (t > 1f) t = 1f;
			if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
			float e = EaseCurves.Evaluate(ease, t);
			if (loopType == LoopType.Incremental) e += loop;
			return e;
		}

		internal void CompleteTween()
		{
			if (!active || complete || loops < 0 || parent != null) return;
			delayElapsed = delay;
			GotoFull(FullDuration);
		}

		internal void KillTween(bool completeFirst)
		{
			if (!active || parent != null) return;
			if (completeFirst)
			{
				CompleteTween();
				if (!active) return;
			}
			active = false;
			KillNested();
			Fire(onKill);
		}

		// Kills without any callback (the target was destroyed, or a reset).
		internal void KillSilently()
		{
			active = false;
			KillNested();
		}

		internal virtual void KillNested()
		{
		}

		internal void Fire(TweenCallback callback)
		{
			if (callback == null) return;
			try
			{
				callback();
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogError("DOTween: a tween callback threw " + e);
			}
		}
	}

	public abstract class Tweener : Tween
	{
		internal Tweener()
		{
			ease = DOTween.defaultEaseType;
		}

		internal override bool TargetDestroyed()
		{
			UnityEngine.Object o = target as UnityEngine.Object;
			return !ReferenceEquals(o, null) && o == null;
		}

		internal override void RenderPhase(int loop, float from, float to)
		{
			try
			{
				Apply(Progress(loop, to));
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogWarning("DOTween: a tween's target failed and the tween was killed: " + e.Message);
				KillSilently();
			}
		}

		// Sets the value for an eased progress p (0 = start, 1 = end; may overshoot).
		internal abstract void Apply(float p);
	}

	// A tweener of one value: start read by the getter when it starts, value set by the setter.
	internal sealed class ValueTweener<T> : Tweener
	{
		readonly DOGetter<T> getter;
		readonly DOSetter<T> setter;
		readonly T endValue;
		readonly Func<T, T, float, T> interpolate;
		readonly Func<T, T, T> add;
		internal Func<T, T, T> adjustEnd; // (start, end) -> end, e.g. the shortest rotation path
		T start;
		T end;

		internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
			Func<T, T, float, T> interpolate, Func<T, T, T> add)
		{
			this.getter = getter;
			this.setter = setter;
			this.endValue = endValue;
			this.duration = Math.Max(0f, duration);
			this.interpolate = interpolate;
			this.add = add;
		}

		internal override void Startup()
		{
			try
			{
				start = getter();
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogWarning("DOTween: a tween's target failed and the tween was killed: " + e.Message);
				KillSilently();
				return;
			}
			end = isRelative && add != null ? add(start, endValue) : endValue;
			if (adjustEnd != null) end = adjustEnd(start, end);
		}

		internal override void Apply(float p)
		{
			setter(interpolate(start, end, p));
		}
	}

	public sealed class Sequence : Tween
	{
		internal sealed class Item
		{
			internal float start;
			internal Tween tween;
			internal TweenCallback callback;
		}

		internal readonly List<Item> items = new List<Item>();
		internal float lastInsertTime;
		bool rendered;

		internal Sequence()
		{
			ease = Ease.Linear;
		}

		internal void Add(float at, Tween t, TweenCallback callback)
		{
			if (t != null)
			{
				if (!t.active || t.parent != null || t.started) return;
				t.parent = this;
				duration = Math.Max(duration, at + t.TimelineLength);
			}
			else
			{
				duration = Math.Max(duration, at);
			}
			items.Add(new Item { start = at, tween = t, callback = callback });
			lastInsertTime = at;
		}

		internal override void Startup()
		{
		}

		internal override bool TargetDestroyed()
		{
			foreach (Item item in items)
			{
				if (item.tween != null && item.tween.TargetDestroyed()) return true;
			}
			return false;
		}

		internal override void RenderPhase(int loop, float from, float to)
		{
			if (loopType == LoopType.Yoyo && loop % 2 == 1)
			{
				from = duration - from;
				to = duration - to;
			}
			if (ease != Ease.Linear && duration > 0f)
			{
				from = EaseCurves.Evaluate(ease, from / duration) * duration;
				to = EaseCurves.Evaluate(ease, to / duration) * duration;
			}
			if (!rendered)
			{
				rendered = true;
				from = -1f;
			}
			bool forward = to >= from;
			int n = items.Count;
			for (int k = 0; k < n; k++)
			{
				Item item = items[forward ? k : n - 1 - k];
				if (item.tween == null)
				{
					if (forward && item.start > from && item.start <= to) Fire(item.callback);
				}
				else
				{
					float local = to - item.start;
					if (local < 0f && !item.tween.started) continue;
					if (local < 0f) local = 0f;
					if (local > item.tween.TimelineLength) local = item.tween.TimelineLength;
					item.tween.GotoNested(local);
				}
				if (!active) return;
			}
		}

		internal override void KillNested()
		{
			foreach (Item item in items)
			{
				if (item.tween != null) item.tween.KillSilently();
			}
		}
	}
}
