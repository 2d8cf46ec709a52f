// The example host: builds the scenes in code, runs frames and reads typed commands (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// The handler is subscribed before the first load, so scene 0 is reported like every later
	/// scene.
	/// </summary>
	public static void Main (string[] args)
	{
		EngineHost.SceneLoaded += index => Console.WriteLine ("scene: " + index);
		Scenes.RegisterAll ();
		SceneManager.LoadScene (0);
		// One frame runs before any command is read, so scene 0 has started when the first line
		// arrives.
		EngineHost.Step ();
		string line;
		// The loop ends at the end of input, on "quit", or when the game itself asks to quit.
		while (!EngineHost.QuitRequested && (line = Console.ReadLine ()) != null) {
			if (!Run (line.Trim ()))
				break;
		}
	}

	static float F (string s)
	{
		// InvariantCulture reads "0.5" with a dot as the decimal separator, whatever the machine's
		// locale.
		return float.Parse (s, CultureInfo.InvariantCulture);
	}

	/// <summary>Runs one typed command; false ends the loop.</summary>
	public static bool Run (string line)
	{
		// Runs of spaces count as one separator, and a blank line does nothing.
		string[] a = line.Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0)
			return true;
		switch (a [0]) {
		case "quit":
			return false;
		case "wait":
			EngineHost.Run (F (a [1]));
			break;
		case "mouse":
			Input.SetMousePosition (new Vector3 (F (a [1]), F (a [2]), 0));
			EngineHost.Step ();
			break;
		case "down":
		case "up":
			Input.SetMouseButton (0, a [0] == "down");
			EngineHost.Step ();
			break;
		case "drag":
			Drag (new Vector3 (F (a [1]), F (a [2]), 0), new Vector3 (F (a [3]), F (a [4]), 0));
			break;
		case "key":
			// The key is held for exactly one frame and released on the next.
			KeyCode key = (KeyCode)Enum.Parse (typeof(KeyCode), a [1]);
			Input.SetKey (key, true);
			EngineHost.Step ();
			Input.SetKey (key, false);
			EngineHost.Step ();
			break;
		case "hold":
			KeyCode held = (KeyCode)Enum.Parse (typeof(KeyCode), a [1]);
			Input.SetKey (held, true);
			EngineHost.Run (F (a [2]));
			Input.SetKey (held, false);
			EngineHost.Step ();
			break;
		case "wheel":
			Input.SetScrollDelta (new Vector2 (0, F (a [1])));
			EngineHost.Step ();
			break;
		case "press":
			Press (a [1]);
			break;
		case "call":
			Call (a [1], a [2]);
			break;
		case "state":
			// Words after "state" are joined back with single spaces, so object names that contain
			// spaces can be asked for.
			Console.WriteLine (State (string.Join (" ", a.Skip (1))));
			break;
		case "prefs":
			PrintPrefs ();
			break;
		default:
			Console.WriteLine ("unknown command: " + line);
			break;
		}
		// A command can make the game ask to quit, which also ends the loop.
		return !EngineHost.QuitRequested;
	}

	/// <summary>Prints the saved PlayerPrefs file, a KEY = VALUE line each.</summary>
	static void PrintPrefs ()
	{
		// The file's path comes from UNITY_PREFS_FILE if set, else "playerprefs.txt"; lines split
		// on tabs are printed only when they have exactly three fields, and the first field is not
		// shown.
		string path = Environment.GetEnvironmentVariable ("UNITY_PREFS_FILE");
		path = string.IsNullOrEmpty (path) ? "playerprefs.txt" : path;
		if (!System.IO.File.Exists (path))
			return;
		foreach (string entry in System.IO.File.ReadAllLines (path)) {
			string[] parts = entry.Split ('\t');
			if (parts.Length == 3)
				Console.WriteLine (parts [1] + " = " + parts [2]);
		}
	}

	public static void Drag (Vector3 from, Vector3 to)
	{
		Input.SetMousePosition (from);
		Input.SetMouseButton (0, true);
		EngineHost.Step ();
		// The drag lasts 0.2 seconds of frames: with a frame time of 1/60 that is 12 steps, the
		// last one landing exactly on `to`.
		int frames = Mathf.RoundToInt (0.2f / EngineHost.FrameTime);
		for (int i = 1; i <= frames; i++) {
			Input.SetMousePosition (Vector3.Lerp (from, to, (float)i / frames));
			EngineHost.Step ();
		}
		Input.SetMouseButton (0, false);
		EngineHost.Step ();
	}

	/// <summary>
	/// The GameObject named so: an active one first, else any. "NAME#N" is the N-th active one of
	/// that name in creation order (e.g. the second weapon button, "WeaponButton(Clone)#2").
	/// </summary>
	public static GameObject Find (string name)
	{
		// A '#' at position 0 is not treated as a suffix, so a name beginning with '#' is looked
		// up whole.
		int hash = name.LastIndexOf ('#');
		int nth;
		if (hash > 0 && int.TryParse (name.Substring (hash + 1), out nth))
			return EngineHost.AllObjects.OfType<GameObject> ().Where (g => g.name == name.Substring (0, hash) && g.activeInHierarchy).Skip (nth - 1).FirstOrDefault ();
		List<GameObject> all = EngineHost.AllObjects.OfType<GameObject> ().Where (g => g.name == name).ToList ();
		// An active match comes first, then an inactive one, else null.
		return all.FirstOrDefault (g => g.activeInHierarchy) ?? all.FirstOrDefault ();
	}

	public static void Press (string name)
	{
		GameObject go = Find (name);
		// Only an active object's Button counts; an inactive one is reported as missing.
		Button button = go != null && go.activeInHierarchy ? go.GetComponent<Button> () : null;
		if (button == null) {
			Console.WriteLine ("no active button: " + name);
			return;
		}
		if (!button.IsInteractable ()) {
			Console.WriteLine ("button not interactable: " + name);
			return;
		}
		// onClick is invoked directly, without going through pointer events, and one frame then
		// runs.
		button.onClick.Invoke ();
		EngineHost.Step ();
	}

	public static void Call (string name, string method)
	{
		GameObject go = Find (name);
		if (go == null) {
			Console.WriteLine ("no object: " + name);
			return;
		}
		foreach (Component c in go.GetComponents<Component> ()) {
			// Only public parameterless instance methods match, and every component on the object
			// that has one is called, in GetComponents order.
			MethodInfo m = c.GetType ().GetMethod (method, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
			if (m != null)
				m.Invoke (c, null);
		}
		EngineHost.Step ();
	}

	public static string State (string name)
	{
		GameObject go = Find (name);
		if (go == null)
			return name + ": missing";
		// Text and image details are added only when the object has those components; a missing
		// sprite shows as an empty name.
		Text text = go.GetComponent<Text> ();
		Image image = go.GetComponent<Image> ();
		return string.Format (CultureInfo.InvariantCulture, "{0}: active={1} position={2} euler={3}{4}{5}", name, go.activeInHierarchy,
			go.transform.position.ToString ("F2"), go.transform.eulerAngles.ToString ("F1"), text != null ? " text=\"" + text.text + "\"" : "",
			image != null ? string.Format (CultureInfo.InvariantCulture, " image=\"{0}\" alpha={1:F2}", image.sprite != null ? image.sprite.name : "", image.color.a) : "");
	}
}
