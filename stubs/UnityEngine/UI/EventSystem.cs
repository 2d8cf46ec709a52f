// Stand-in for UnityEngine.EventSystems (EventSystem with a rectangle-based UI raycast and pointer data).
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 position;

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	public class EventSystem : UIBehaviour
	{
		private static readonly List<EventSystem> systems = new List<EventSystem>();

		[ModuleInitializer]
		internal static void Init()
		{
			EngineHost.OnReset += () => systems.Clear();
		}

		// The first enabled EventSystem, or null when there is none (as in Unity).
		public static EventSystem current
		{
			get
			{
				systems.RemoveAll(s => s == null);
				return systems.Count > 0 ? systems[0] : null;
			}
		}

		private void OnEnable()
		{
			if (!systems.Contains(this))
				systems.Add(this);
		}

		private void OnDisable()
		{
			systems.Remove(this);
		}

		// Every active, enabled Graphic with raycastTarget, not cut off by a CanvasGroup, whose
		// rectangle contains the pointer; topmost first (higher canvas sortingOrder, then later in
		// hierarchy order).
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			List<Canvas> roots = new List<Canvas>();
			foreach (Object o in EngineHost.AllObjects)
			{
				Canvas c = o as Canvas;
				if (c != null && c.enabled && c.gameObject.activeInHierarchy && c.isRootCanvas)
					roots.Add(c);
			}
			// Stable: equal orders keep creation order, later ones on top.
			List<Canvas> sorted = new List<Canvas>();
			foreach (Canvas c in roots)
			{
				int i = sorted.Count;
				while (i > 0 && sorted[i - 1].sortingOrder > c.sortingOrder)
					i--;
				sorted.Insert(i, c);
			}
			List<Graphic> hits = new List<Graphic>();
			foreach (Canvas root in sorted)
				Collect(root, root.transform, eventData.position, hits);
			for (int i = hits.Count - 1; i >= 0; i--)
			{
				RaycastResult r = new RaycastResult();
				r.gameObject = hits[i].gameObject;
				raycastResults.Add(r);
			}
		}

		private static void Collect(Canvas root, Transform t, Vector2 pointer, List<Graphic> hits)
		{
			if (!t.gameObject.activeInHierarchy)
				return;
			foreach (Graphic g in t.GetComponents<Graphic>())
			{
				if (g.enabled && g.raycastTarget && g.rectTransform != null && CanvasEnabled(t)
					&& CanvasGroup.Allows(t, true) && Contains(root, g.rectTransform, pointer))
					hits.Add(g);
			}
			for (int i = 0; i < t.childCount; i++)
				Collect(root, t.GetChild(i), pointer, hits);
		}

		private static bool CanvasEnabled(Transform t)
		{
			Canvas c = t.GetComponentInParent<Canvas>();
			return c != null && c.enabled;
		}

		private static bool Contains(Canvas root, RectTransform rt, Vector2 pointer)
		{
			Vector3 local;
			if (root.renderMode == RenderMode.WorldSpace)
			{
				Camera cam = root.worldCamera != null ? root.worldCamera : Camera.main;
				if (cam == null)
					return false;
				// Where the pointer's ray meets the element's plane (local z = 0).
				Ray ray = cam.ScreenPointToRay(new Vector3(pointer.x, pointer.y, 0f));
				Vector3 o = rt.InverseTransformPoint(ray.origin);
				Vector3 e = rt.InverseTransformPoint(ray.origin + ray.direction);
				Vector3 d = e - o;
				if (Mathf.Abs(d.z) < 1e-6f)
					return false;
				float k = -o.z / d.z;
				if (k < 0f)
					return false;
				local = o + d * k;
			}
			else
			{
				// The root canvas's local space has the screen centred on its pivot.
				Transform rootT = root.transform;
				RectTransform rootRt = rootT as RectTransform;
				Rect rootRect = rootRt != null ? rootRt.rect
					: new Rect(-Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height);
				Vector3 inRoot = new Vector3(pointer.x + rootRect.x, pointer.y + rootRect.y, 0f);
				local = rt == rootT ? inRoot : rt.InverseTransformPoint(rootT.TransformPoint(inRoot));
			}
			Rect r = rt.rect;
			return local.x >= r.x && local.x <= r.x + r.width && local.y >= r.y && local.y <= r.y + r.height;
		}
	}
}
