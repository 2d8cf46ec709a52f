// Stand-in for UnityEngine.Input (state set by the host; Down/Up flags last one frame).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> downs = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> ups = new HashSet<KeyCode>();
		private static Vector3 pointer;
		private static Vector3 lastFramePointer;
		private static Vector2 scroll;

		// ---- host side ----

		public static void SetMousePosition(Vector3 p)
		{
			pointer = p;
		}

		public static void SetMouseButton(int button, bool down)
		{
			SetKey(KeyCode.Mouse0 + button, down);
		}

		public static void SetKey(KeyCode key, bool down)
		{
			if (down && held.Add(key)) downs.Add(key);
			else if (!down && held.Remove(key)) ups.Add(key);
		}

		public static void SetScrollDelta(Vector2 d)
		{
			scroll = d;
		}

		// End of frame: one-frame flags go.
		internal static void EndFrame()
		{
			downs.Clear();
			ups.Clear();
			scroll = Vector2.zero;
			lastFramePointer = pointer;
		}

		internal static void Clear()
		{
			held.Clear();
			EndFrame();
			pointer = Vector3.zero;
			lastFramePointer = Vector3.zero;
		}

		// ---- game side ----

		public static Vector3 mousePosition
		{
			get { return pointer; }
		}

		public static int touchCount
		{
			// Always 0 in this stub, unlike Unity, which counts the touches on the screen.
			get { return 0; }
		}

		public static bool GetMouseButtonDown(int button) { return downs.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return ups.Contains(KeyCode.Mouse0 + button); }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return downs.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return ups.Contains(key); }

		// Mouse axes move 0.1 per pixel and the wheel 0.1 per notch, Unity's default sensitivities.
		public static float GetAxis(string axisName)
		{
			switch (axisName)
			{
				case "Mouse ScrollWheel": return scroll.y * 0.1f;
				case "Mouse X": return (pointer.x - lastFramePointer.x) * 0.1f;
				case "Mouse Y": return (pointer.y - lastFramePointer.y) * 0.1f;
			}
			// Horizontal, Vertical and the other default axes throw here, whereas Unity's default
			// input settings define them.
			throw new ArgumentException("Input Axis " + axisName + " is not setup.");
		}
	}
}
