// Stand-in for UnityEngine.Camera (perspective and orthographic projection over the 1280x720 screen; Camera.main is the camera tagged MainCamera).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		private static readonly List<Camera> cameras = new List<Camera>();

		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		private float aspectValue = -1f;

		internal override void OnAddedInternal()
		{
			cameras.Add(this);
		}

		internal override void OnDestroyedInternal()
		{
			cameras.Remove(this);
		}

		internal static void ClearRegistry()
		{
			cameras.Clear();
		}

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in cameras)
					if (!c.IsDestroyed && c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public float fov
		{
			get { return fieldOfView; }
			set { fieldOfView = value; }
		}

		public float aspect
		{
			get { return aspectValue > 0f ? aspectValue : (float)pixelWidth / pixelHeight; }
			set { aspectValue = value; }
		}

		public int pixelWidth
		{
			get { return Screen.width; }
		}

		public int pixelHeight
		{
			get { return Screen.height; }
		}

		// Half the view's height and width at distance 1 (perspective) or in world units (orthographic).
		private void HalfExtents(out float halfW, out float halfH)
		{
			halfH = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0);
			halfW = halfH * aspect;
		}

		// x, y in 0..1 over the view; z is the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfW, halfH;
			HalfExtents(out halfW, out halfH);
			float d = orthographic ? 1f : local.z;
			if (Math.Abs(d) < 1e-7f) d = 1e-7f;
			return new Vector3(0.5f + local.x / (d * halfW) * 0.5f, 0.5f + local.y / (d * halfH) * 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfW, halfH;
			HalfExtents(out halfW, out halfH);
			float d = orthographic ? 1f : position.z;
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfW * d, (position.y - 0.5f) * 2f * halfH * d, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			return new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
		}

		// From the near plane through the point: away from the eye (perspective) or along forward (orthographic).
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 direction = orthographic ? transform.forward : (origin - transform.position).normalized;
			return new Ray(origin, direction);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}
	}
}
