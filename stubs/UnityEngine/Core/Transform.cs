// Stand-in for UnityEngine.Transform (parent/child tree with local pose; world pose, directions and matrices derived from it).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 localPositionValue = Vector3.zero;
		internal Quaternion localRotationValue = Quaternion.identity;
		internal Vector3 localScaleValue = Vector3.one;
		internal Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();

		// ---- local pose ----

		public Vector3 localPosition
		{
			get { return localPositionValue; }
			set { localPositionValue = value; }
		}

		public Quaternion localRotation
		{
			get { return localRotationValue; }
			set { localRotationValue = value; }
		}

		public Vector3 localScale
		{
			get { return localScaleValue; }
			set { localScaleValue = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotationValue.eulerAngles; }
			set { localRotationValue = Quaternion.Euler(value); }
		}

		// ---- world pose ----

		public Vector3 position
		{
			get { return parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
			set { localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get
			{
				Quaternion q = localRotationValue;
				for (Transform t = parentValue; t != null; t = t.parentValue)
					q = t.localRotationValue * q;
				return q;
			}
			set { localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		// The product of the scales up the tree (exact without rotated non-uniform scales, as in Unity).
		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = localScaleValue;
				for (Transform t = parentValue; t != null; t = t.parentValue)
					s = Vector3.Scale(s, t.localScaleValue);
				return s;
			}
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
			set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(localPositionValue, localRotationValue, localScaleValue);
				return parentValue == null ? m : parentValue.localToWorldMatrix * m;
			}
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get { return localToWorldMatrix.inverse; }
		}

		// ---- conversions ----

		public Vector3 TransformPoint(Vector3 position)
		{
			for (Transform t = this; t != null; t = t.parentValue)
				position = t.localPositionValue + t.localRotationValue * Vector3.Scale(t.localScaleValue, position);
			return position;
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			if (parentValue != null) position = parentValue.InverseTransformPoint(position);
			return Unscale(Quaternion.Inverse(localRotationValue) * (position - localPositionValue), localScaleValue);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public Vector3 InverseTransformDirection(Vector3 direction)
		{
			return Quaternion.Inverse(rotation) * direction;
		}

		private static Vector3 Unscale(Vector3 v, Vector3 s)
		{
			return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
		}

		// ---- movement ----

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		// ---- hierarchy ----

		public Transform parent
		{
			get { return parentValue; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, parentValue)) return;
			if (p != null && p.IsChildOf(this))
			{
				Debug.LogError("Can't set the parent of " + name + " to itself or one of its children.");
				return;
			}
			bool wasActive = owner.activeInHierarchy;
			Vector3 wp = position;
			Quaternion wr = rotation;
			Vector3 ws = lossyScale;
			if (parentValue != null) parentValue.children.Remove(this);
			parentValue = ReferenceEquals(p, null) ? null : p;
			if (parentValue != null) parentValue.children.Add(this);
			if (worldPositionStays)
			{
				rotation = wr;
				localScaleValue = parentValue == null ? ws : Unscale(ws, parentValue.lossyScale);
				position = wp;
			}
			bool nowActive = owner.activeInHierarchy;
			if (wasActive != nowActive) EngineHost.HierarchyActiveChanged(owner, nowActive);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentValue != null) t = t.parentValue;
				return t;
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
			return children[index];
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.parentValue)
				if (ReferenceEquals(t, parent)) return true;
			return false;
		}

		// A direct child by name, or a path "a/b" down the tree; inactive children too.
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.children)
				{
					if (c.name == part)
					{
						found = c;
						break;
					}
				}
				if (found == null) return null;
				t = found;
			}
			return t;
		}

		public void SetSiblingIndex(int index)
		{
			// With no parent, this stub returns without doing anything, while Unity also reorders
			// root objects within their scene.
			if (parentValue == null) return;
			List<Transform> list = parentValue.children;
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public IEnumerator GetEnumerator()
		{
			// This stub enumerates a copy of the child list, so reparenting or destroying children
			// inside a foreach still visits every child present at the start; Unity's enumerator
			// reads each child by index from the live list.
			return children.ToArray().GetEnumerator();
		}

		// This Transform replaces another on the same GameObject (AddComponent<RectTransform>).
		internal void TakePlaceOf(Transform old)
		{
			localPositionValue = old.localPositionValue;
			localRotationValue = old.localRotationValue;
			localScaleValue = old.localScaleValue;
			parentValue = old.parentValue;
			if (parentValue != null) parentValue.children[parentValue.children.IndexOf(old)] = this;
			foreach (Transform c in old.children)
			{
				c.parentValue = this;
				children.Add(c);
			}
			old.children.Clear();
			old.parentValue = null;
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message)
		{
		}
	}
}
