// Stand-in for UnityEngine's RectTransform (anchors, pivot, size and anchored position over the Transform's local position).
namespace UnityEngine
{
	// The local position stays the Transform's; anchoredPosition is read and written through it,
	// measured from the anchor reference point in the parent's rect. Setting anchors or pivot keeps
	// anchoredPosition (and sizeDelta), as in Unity.
	public class RectTransform : Transform
	{
		private Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
		private Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
		private Vector2 pivotValue = new Vector2(0.5f, 0.5f);
		private Vector2 sizeDeltaValue = new Vector2(100f, 100f);

		public Vector2 sizeDelta
		{
			get { return sizeDeltaValue; }
			set { sizeDeltaValue = value; }
		}

		public Vector2 anchoredPosition
		{
			get
			{
				Vector3 p = localPosition;
				Vector2 r = AnchorReference();
				return new Vector2(p.x - r.x, p.y - r.y);
			}
			set
			{
				Vector2 r = AnchorReference();
				localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z);
			}
		}

		public Vector3 anchoredPosition3D
		{
			get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
			set
			{
				Vector2 r = AnchorReference();
				localPosition = new Vector3(value.x + r.x, value.y + r.y, value.z);
			}
		}

		// The rectangle in local space, around the pivot. A root screen-space canvas covers the screen.
		public Rect rect
		{
			get
			{
				float w, h;
				if (IsScreenCanvas())
				{
					w = Screen.width;
					h = Screen.height;
				}
				else
				{
					Rect p = ParentRect();
					w = sizeDeltaValue.x + (anchorMaxValue.x - anchorMinValue.x) * p.width;
					h = sizeDeltaValue.y + (anchorMaxValue.y - anchorMinValue.y) * p.height;
				}
				return new Rect(-pivotValue.x * w, -pivotValue.y * h, w, h);
			}
		}

		internal bool IsScreenCanvas()
		{
			Canvas c = GetComponent<Canvas>();
			return c != null && c.renderMode != RenderMode.WorldSpace && c.isRootCanvas;
		}

		private Rect ParentRect()
		{
			RectTransform p = parent as RectTransform;
			return p != null ? p.rect : new Rect(0f, 0f, 0f, 0f);
		}

		// The point in the parent's local space that anchoredPosition is measured from.
		private Vector2 AnchorReference()
		{
			if (IsScreenCanvas())
				return new Vector2(0f, 0f);
			Rect p = ParentRect();
			float ax = anchorMinValue.x + (anchorMaxValue.x - anchorMinValue.x) * pivotValue.x;
			float ay = anchorMinValue.y + (anchorMaxValue.y - anchorMinValue.y) * pivotValue.y;
			return new Vector2(p.x + ax * p.width, p.y + ay * p.height);
		}
	}
}
