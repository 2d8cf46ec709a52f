// Stand-in for UnityEngine's Canvas and CanvasGroup (held state; the root canvas covers the screen).
namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
		ScreenSpaceCamera = 1,
		WorldSpace = 2
	}

	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour
	{
		public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
		public Camera worldCamera;
		public int sortingOrder;

		public bool isRootCanvas
		{
			get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; }
		}
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
		public bool ignoreParentGroups;

		// Walks up from t: true unless an enabled group on the way (up to one that ignores its
		// parents) says no.
		internal static bool Allows(Transform t, bool raycasts)
		{
			for (; t != null; t = t.parent)
			{
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
				{
					if (!g.enabled)
						continue;
					if (!(raycasts ? g.blocksRaycasts : g.interactable))
						return false;
					if (g.ignoreParentGroups)
						return true;
				}
			}
			return true;
		}
	}
}
