// Stand-in for DOTween's static DOTween class and its tween manager, advanced by the stand-in engine's frame loop.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		public static Ease defaultEaseType = Ease.OutQuad;

		// The stand-in sets itself up when the library loads (see TweenManager), so there is nothing
		// left to initialise; the arguments (recycling, safe mode, logging) do not change behaviour here.
		public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
		{
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return new ValueTweener<float>(getter, setter, endValue, duration, Interp.Float, (a, b) => a + b);
		}

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return new ValueTweener<Vector3>(getter, setter, endValue, duration, Interp.Vector3, (a, b) => a + b);
		}

		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return new ValueTweener<Color>(getter, setter, endValue, duration, Interp.Color, (a, b) => a + b);
		}

		// Tweens only the alpha of a colour; the other channels keep whatever value they have.
		public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
		{
			return To(() => getter().a, a =>
			{
				Color c = getter();
				c.a = a;
				setter(c);
			}, endValue, duration);
		}

		public static Sequence Sequence()
		{
			return new Sequence();
		}

		// Kills the playing tweens whose target is targetOrId (the same object) or whose id equals it.
		public static int Kill(object targetOrId, bool complete = false)
		{
			if (targetOrId == null) return 0;
			int killed = 0;
			foreach (Tween t in TweenManager.Roots())
			{
				if (!ReferenceEquals(t.target, targetOrId) && (t.id == null || !t.id.Equals(targetOrId))) continue;
				t.KillTween(complete);
				killed++;
			}
			return killed;
		}

		public static int KillAll(bool complete = false)
		{
			int killed = 0;
			foreach (Tween t in TweenManager.Roots())
			{
				t.KillTween(complete);
				killed++;
			}
			return killed;
		}
	}

	// Interpolations on an eased progress p (unclamped, so Incremental loops work).
	internal static class Interp
	{
		internal static float Float(float a, float b, float p)
		{
			return a + (b - a) * p;
		}

		internal static Vector2 Vector2(Vector2 a, Vector2 b, float p)
		{
			return new Vector2(a.x + (b.x - a.x) * p, a.y + (b.y - a.y) * p);
		}

		internal static Vector3 Vector3(Vector3 a, Vector3 b, float p)
		{
			return new Vector3(a.x + (b.x - a.x) * p, a.y + (b.y - a.y) * p, a.z + (b.z - a.z) * p);
		}

		internal static Color Color(Color a, Color b, float p)
		{
			return new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p);
		}

		internal static Quaternion Quaternion(Quaternion a, Quaternion b, float p)
		{
			return UnityEngine.Quaternion.SlerpUnclamped(a, b, p);
		}
	}

	// Keeps the tweens in creation order and advances them from the engine's frame hooks.
	internal static class TweenManager
	{
		static readonly List<Tween> tweens = new List<Tween>();

		[ModuleInitializer]
		internal static void Hook()
		{
			EngineHost.AfterUpdate += () => Update(UpdateType.Normal);
			EngineHost.AfterLateUpdate += () => Update(UpdateType.Late);
			EngineHost.AfterFixedUpdate += () => Update(UpdateType.Fixed);
			EngineHost.OnReset += Clear;
		}

		internal static void Add(Tween t)
		{
			tweens.Add(t);
		}

		// The live tweens not owned by a sequence, in creation order (a copy: killing while iterating is safe).
		internal static List<Tween> Roots()
		{
			List<Tween> roots = new List<Tween>();
			foreach (Tween t in tweens)
			{
				if (t.active && t.parent == null) roots.Add(t);
			}
			return roots;
		}

		static void Update(UpdateType type)
		{
			float scaled, unscaled;
			if (type == UpdateType.Fixed)
			{
				// As in a FixedUpdate: scaled time is one fixed step, real time that step undone by the time scale.
				if (Time.timeScale <= 0f) return;
				scaled = Time.fixedDeltaTime;
				unscaled = Time.fixedDeltaTime / Time.timeScale;
			}
			else
			{
				scaled = Time.deltaTime;
				unscaled = Time.unscaledDeltaTime;
			}
			// Tweens made during this pass wait for the next one.
			int count = tweens.Count;
			for (int i = 0; i < count && i < tweens.Count; i++)
			{
				Tween t = tweens[i];
				if (!t.active || t.parent != null || t.updateType != type) continue;
				if (t.TargetDestroyed())
				{
					t.KillSilently();
					continue;
				}
				t.Tick(t.isIndependentUpdate ? unscaled : scaled);
			}
			tweens.RemoveAll(t => !t.active || t.parent != null);
		}

		static void Clear()
		{
			foreach (Tween t in tweens) t.active = false;
			tweens.Clear();
		}
	}
}
