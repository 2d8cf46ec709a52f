// The example's scenes, built in code as the engine's scene files would hold them.
// Tests reuse these builders, so the game is put together in one place.
using System;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public static partial class Scenes
{
	/// <summary>Registers the layer names, scene 0 and the levels by build index.</summary>
	public static void RegisterAll ()
	{
		RegisterLayers ();
		EngineHost.RegisterScene (0, "Start", BuildStart);
		// Every level to the game's last (its finish unlocks the achievement); past 2 they are level 3.
		for (int i = 1; i <= GameManagaer.LAST_LEVEL; i++) {
			int level = i;
			EngineHost.RegisterScene (level, "Level" + level, () => BuildLevel (level));
		}
	}

	public static GameObject Obj (string name, Transform parent = null, params Type[] components)
	{
		GameObject go = new GameObject (name);
		if (parent != null)
			go.transform.SetParent (parent, false);
		foreach (Type t in components)
			go.AddComponent (t);
		return go;
	}

	/// <summary>A UI element: RectTransform, anchored at its parent's centre.</summary>
	public static GameObject UI (string name, Transform parent, Vector2 position, Vector2 size, params Type[] components)
	{
		GameObject go = new GameObject (name, typeof(RectTransform));
		if (parent != null)
			go.transform.SetParent (parent, false);
		RectTransform rect = (RectTransform)go.transform;
		rect.anchoredPosition = position;
		rect.sizeDelta = size;
		foreach (Type t in components)
			go.AddComponent (t);
		return go;
	}

	public static GameObject Canvas (string name, params Type[] components)
	{
		GameObject go = UI (name, null, Vector2.zero, new Vector2 (Screen.width, Screen.height), typeof(Canvas));
		foreach (Type t in components)
			go.AddComponent (t);
		return go;
	}

	/// <summary>A blank placeholder sprite: the art is not part of the code.</summary>
	public static Sprite Sprite (string name)
	{
		Sprite sprite = UnityEngine.Sprite.Create (new Texture2D (1, 1), new Rect (0, 0, 1, 1), new Vector2 (0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}

	public static Camera Cameras ()
	{
		GameObject ui = Obj ("UI Camera", null, typeof(Camera));
		ui.GetComponent<Camera> ().orthographic = true;
		GameObject main = Obj ("Main Camera", null, typeof(Camera));
		main.tag = "MainCamera";
		main.transform.position = new Vector3 (0, 1, -10);
		return main.GetComponent<Camera> ();
	}

	/// <summary>The audio object lives on from the start scene, as its prefab persists.</summary>
	public static void Audio ()
	{
		GameObject audio = Obj ("MasterAudio", null, typeof(MasterAudio));
		UnityEngine.Object.DontDestroyOnLoad (audio);
	}

	/// <summary>Scene 0: logo, start screen and the bootstrap.</summary>
	public static void BuildStart ()
	{
		Cameras ();
		Audio ();
		GameObject logo = Obj ("HamsterLogo", null, typeof(SpriteRenderer));
		logo.GetComponent<SpriteRenderer> ().sprite = Sprite ("logo");
		logo.AddComponent<HamsterLogoScript> ();
		GameObject screen = Canvas ("LevelStartScreen", typeof(CanvasGroup), typeof(CanvasGroupFader));
		UI ("Background", screen.transform, Vector2.zero, new Vector2 (Screen.width, Screen.height), typeof(Image));
		UI ("WeaponsInCubes", screen.transform, Vector2.zero, new Vector2 (400, 100), typeof(WeaponsInCubesGenerator));
		screen.AddComponent<UILevelStartScreen> ();
		Obj ("Bootstrap", null, typeof(BootstrapScript));
	}
}
