// Stand-in for DOTween's ShortcutExtensions (DG.Tweening): DOMove, DOScale, DORotate, DOFade, DOColor... on Unity components.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	/// <summary>
	/// Each shortcut wraps a component property in getter and setter lambdas, builds a tweener
	/// through DOTween.To or ValueTweener, and records the component as its target through Make so
	/// that DOKill can find it; punch and shake build a list of offsets that Offsets plays on top
	/// of the start value.
	/// </summary>
	public static class ShortcutExtensions
	{
		// ---- Transform: position ----

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Vector(target, () => target.position, x => target.position = x, endValue, duration, snapping);
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Axis(target, () => target.position, x => target.position = x, 0, endValue, duration, snapping);
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Axis(target, () => target.position, x => target.position = x, 1, endValue, duration, snapping);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Vector(target, () => target.localPosition, x => target.localPosition = x, endValue, duration, snapping);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Axis(target, () => target.localPosition, x => target.localPosition = x, 0, endValue, duration, snapping);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Axis(target, () => target.localPosition, x => target.localPosition = x, 1, endValue, duration, snapping);
		}

		// ---- Transform: rotation ----

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Rotate(target, () => target.rotation, x => target.rotation = x, endValue, duration, mode);
		}

		public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
		{
			return Make(target, new ValueTweener<Quaternion>(() => target.rotation, x => target.rotation = x, endValue, duration,
				Interp.Quaternion, (a, b) => a * b));
		}

		public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
		{
			return Make(target, new ValueTweener<Quaternion>(() => target.localRotation, x => target.localRotation = x, endValue, duration,
				Interp.Quaternion, (a, b) => a * b));
		}

		// ---- Transform: scale ----

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return Vector(target, () => target.localScale, x => target.localScale = x, endValue, duration, false);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			return Axis(target, () => target.localScale, x => target.localScale = x, 1, endValue, duration, false);
		}

		// The scale swings to start + punch and back (vibrato swings per second, each elasticity-weaker
		// and opposite), ending at the start scale.
		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			int n = Math.Max(2, (int)(vibrato * duration));
			elasticity = Mathf.Clamp01(elasticity);
			Vector3[] points = new Vector3[n + 1];
			for (int i = 0; i < n; i++)
			{
				float decay = (n - i) / (float)n;
				if (i == n - 1) points[i + 1] = Vector3.zero;
				else if (i % 2 == 0) points[i + 1] = punch * decay;
				else points[i + 1] = punch * (-elasticity * decay);
			}
			return Offsets(target, () => target.localScale, x => target.localScale = x, points, duration);
		}

		// The local position jumps between random offsets of up to `strength` (shrinking if fadeOut),
		// ending at the start position.
		public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10,
			float randomness = 90f, bool snapping = false, bool fadeOut = true)
		{
			int n = Math.Max(2, (int)(vibrato * duration));
			Vector3[] points = new Vector3[n + 1];
			for (int i = 0; i < n - 1; i++)
			{
				// The randomness argument is ignored in this stub: each offset points in a new
				// uniformly random direction, unlike DOTween, which uses randomness to limit how
				// far each shake direction may turn from the previous one.
				Vector3 dir = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
				if (dir.sqrMagnitude < 0.0001f) dir = Vector3.up;
				float size = fadeOut ? strength * (n - i) / n : strength;
				points[i + 1] = dir.normalized * size;
			}
			DOSetter<Vector3> setter = x => target.localPosition = snapping ? Snap(x) : x;
			return Offsets(target, () => target.localPosition, setter, points, duration);
		}

		// ---- Rigidbody, RectTransform, Camera, Light ----

		public static Tweener DOMove(this Rigidbody target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Vector(target, () => target.position, target.MovePosition, endValue, duration, snapping);
		}

		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return Make(target, new ValueTweener<Vector2>(() => target.sizeDelta,
				x => target.sizeDelta = snapping ? new Vector2(Mathf.Round(x.x), Mathf.Round(x.y)) : x,
				endValue, duration, Interp.Vector2, (a, b) => a + b));
		}

		public static Tweener DOFieldOfView(this Camera target, float endValue, float duration)
		{
			return Make(target, DOTween.To(() => target.fieldOfView, x => target.fieldOfView = x, endValue, duration));
		}

		public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
		{
			return Make(target, DOTween.To(() => target.orthographicSize, x => target.orthographicSize = x, endValue, duration));
		}

		public static Tweener DOIntensity(this Light target, float endValue, float duration)
		{
			return Make(target, DOTween.To(() => target.intensity, x => target.intensity = x, endValue, duration));
		}

		// ---- Colours and fades ----

		public static Tweener DOColor(this Material target, Color endValue, float duration)
		{
			return Make(target, DOTween.To(() => target.color, x => target.color = x, endValue, duration));
		}

		public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
		{
			return Make(target, DOTween.To(() => target.GetColor(property), x => target.SetColor(property, x), endValue, duration));
		}

		public static Tweener DOFade(this Material target, float endValue, float duration)
		{
			return Make(target, DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration));
		}

		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			return Make(target, DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration));
		}

		// Image, Text and the other UI graphics.
		public static Tweener DOColor(this Graphic target, Color endValue, float duration)
		{
			return Make(target, DOTween.To(() => target.color, x => target.color = x, endValue, duration));
		}

		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return Make(target, DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration));
		}

		// ---- Control by target ----

		// Kills the tweens whose target (or id) is this component; complete: they jump to their end first.
		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}

		// ---- helpers ----

		static Tweener Make(object target, Tweener t)
		{
			t.target = target;
			return t;
		}

		static Vector3 Snap(Vector3 v)
		{
			return new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
		}

		static Tweener Vector(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, bool snapping)
		{
			DOSetter<Vector3> set = snapping ? (x => setter(Snap(x))) : setter;
			return Make(target, DOTween.To(getter, set, endValue, duration));
		}

		// Tweens one axis (0 x, 1 y, 2 z) of a vector, leaving the others as they are.
		static Tweener Axis(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, int axis, float endValue, float duration, bool snapping)
		{
			return Make(target, DOTween.To(() => getter()[axis], x =>
			{
				Vector3 v = getter();
				v[axis] = snapping ? Mathf.Round(x) : x;
				setter(v);
			}, endValue, duration));
		}

		// Fast: euler angles along the shortest way; FastBeyond360: euler angles as given;
		// WorldAxisAdd / LocalAxisAdd: endValue is an added rotation about the world / local axes.
		static Tweener Rotate(Transform target, DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration, RotateMode mode)
		{
			if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd)
			{
				bool local = mode == RotateMode.LocalAxisAdd;
				return Make(target, new ValueTweener<Quaternion>(getter, setter, Quaternion.identity, duration,
					(start, end, p) => local ? start * Quaternion.Euler(endValue * p) : Quaternion.Euler(endValue * p) * start, null));
			}
			ValueTweener<Vector3> t = new ValueTweener<Vector3>(() => getter().eulerAngles, x => setter(Quaternion.Euler(x)), endValue, duration,
				Interp.Vector3, (a, b) => a + b);
			if (mode == RotateMode.Fast)
			{
				t.adjustEnd = (start, end) =>
				{
					if (t.isRelative) return end;
					Vector3 e = end;
					for (int i = 0; i < 3; i++)
					{
						float d = (end[i] - start[i]) % 360f;
						if (d > 180f) d -= 360f;
						if (d < -180f) d += 360f;
						e[i] = start[i] + d;
					}
					return e;
				};
			}
			return Make(target, t);
		}

		// Tweens start + the offsets of a path through `points` (the first is zero), one equal share of time
		// per leg, each leg eased OutQuad (the tween's own ease, Linear, maps the time over the whole path).
		static Tweener Offsets(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3[] points, float duration)
		{
			Tweener t = new ValueTweener<Vector3>(getter, setter, Vector3.zero, duration, (start, end, p) =>
			{
				int legs = points.Length - 1;
				float f = Mathf.Clamp01(p) * legs;
				int k = Math.Min((int)f, legs - 1);
				return start + Interp.Vector3(points[k], points[k + 1], EaseCurves.Evaluate(Ease.OutQuad, f - k));
			}, null);
			t.ease = Ease.Linear;
			return Make(target, t);
		}
	}
}
