// Stand-in for UnityEngine's immediate-mode GUI (GUI.Label, GUIStyle, TextAnchor): nothing is drawn; the labels of the last OnGUI pass are kept for the host.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		private static readonly List<string> labels = new List<string>();

		[ModuleInitializer]
		internal static void Init()
		{
			// OnGUI runs right after AfterLateUpdate, so the list then holds this frame's labels.
			EngineHost.AfterLateUpdate += () => labels.Clear();
			EngineHost.OnReset += () => labels.Clear();
		}

		// Host-side helper (not Unity API): the texts GUI.Label was given in the latest frame's OnGUI.
		public static IReadOnlyList<string> DrawnLabels
		{
			get { return labels; }
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			labels.Add(text);
		}
	}
}
