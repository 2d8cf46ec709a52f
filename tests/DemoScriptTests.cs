/*
 * Builds small demo scenes in code, drives them with simulated keys, wheel, mouse and time on the
 * engine host, and asserts the resulting positions, texts and settings. The scenes are a UI with a
 * ball prefab and a scene dropdown, a glow showroom with a menu of values, tween cubes, an
 * audio-driven strobe and several developer tools. Each test calls TestHost.Begin, then a scene
 * builder, then the input helpers. Every input helper sets input state and then steps the host, so
 * the scripts' per-frame code sees it. Press and Click set their input and clear it across two
 * steps, so scripts see a press and then a release.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Prism.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 25–29: the demo and developer scripts, each in a small scene built here.</summary>
public class DemoScriptTests
{
	// ---- scene builders: what the demo scenes hold ----

	static GameObject Obj (string name, Vector3 position, params Type[] components)
	{
		GameObject go = Scenes.Obj (name, null, components);
		go.transform.position = position;
		return go;
	}

	static GameObject Cube (string name, Vector3 position, Transform parent = null)
	{
		GameObject go = GameObject.CreatePrimitive (PrimitiveType.Cube);
		go.name = name;
		// SetParent with false keeps the cube's local values, so the world position is assigned
		// afterwards. This puts the cube at the given world point whatever the parent's transform
		// is.
		go.transform.SetParent (parent, false);
		go.transform.position = position;
		return go;
	}

	static Camera MainCamera (Vector3 position)
	{
		GameObject go = Obj ("Main Camera", position, typeof(Camera));
		// Camera.main finds the camera by this tag, and Hover and the space-throw test rely on
		// Camera.main.
		go.tag = "MainCamera";
		return go.GetComponent<Camera> ();
	}

	/// <summary>Demo UI: camera, ball prefab, dropdown, FPS and help texts, FPSDisplay.</summary>
	static UIEvents DemoUi (int selection)
	{
		MainCamera (new Vector3 (0, 2, -10)).transform.rotation = Quaternion.Euler (-20, 30, 0);
		GameObject prefabs = Obj ("Prefabs", Vector3.zero);
		// The holder is inactive, so the ball sphere under it is not active in the scene and
		// serves only as the ball UIEvents is given.
		prefabs.SetActive (false);
		GameObject ball = GameObject.CreatePrimitive (PrimitiveType.Sphere);
		ball.transform.SetParent (prefabs.transform, false);
		ball.AddComponent<Rigidbody> ();
		GameObject canvas = Scenes.Canvas ("Canvas");
		UIEvents ui = Obj ("UIEvents", Vector3.zero, typeof(UIEvents), typeof(FPSDisplay)).GetComponent<UIEvents> ();
		ui.ball = ball;
		ui.cmbScene = Scenes.UI ("Scenes", canvas.transform, Vector2.zero, new Vector2 (160, 30), typeof(Dropdown)).GetComponent<Dropdown> ();
		// The option at index 2, "Chosen", matches the scene the load test registers under build
		// index 2.
		ui.cmbScene.AddOptions (new List<string> { "Demo", "Other", "Chosen" });
		ui.txtFPS = Scenes.UI ("FPS", canvas.transform, Vector2.zero, new Vector2 (160, 30), typeof(Text)).GetComponent<Text> ();
		ui.txtHelp = Scenes.UI ("Help", canvas.transform, Vector2.zero, new Vector2 (160, 90), typeof(Text)).GetComponent<Text> ();
		// The load test passes 2 here when it uses the R key and 0 when it uses the dropdown, and
		// expects "Chosen" to load either way.
		ui.cmbSelection = selection;
		return ui;
	}

	/// <summary>Glow demo: camera rig with the glow and controller, menu of values, room keys, items, lights.</summary>
	static DemoController GlowDemo ()
	{
		Camera cam = MainCamera (new Vector3 (0, 0, -10));
		DemoController c = cam.gameObject.AddComponent<DemoController> ();
		c.GlowSettings = cam.gameObject.AddComponent<SelectiveGlow> ();
		c.DemoRoomKey = Obj ("DemoRoomKey", new Vector3 (0, 0, -10)).transform;
		c.ShowRoomKey = Obj ("ShowRoomKey", new Vector3 (50, 0, -10)).transform;
		c.ShowRoomKey.rotation = Quaternion.Euler (0, 20, 0);
		Transform menu = Obj ("Menu", Vector3.zero).transform;
		c.MenuObject = menu.gameObject;
		// The menu values sit at x = -4, -2, 0, 2 and 4, so each has its own screen position for
		// Hover to aim at.
		c.SampleDivsValue = Value (menu, "SampleDivs", -4);
		c.BlurIterationsValue = Value (menu, "Iterations", -2);
		c.BlurSpeedValue = Value (menu, "Spread", 0);
		c.ScreenIntensityValue = Value (menu, "Intensity", 2);
		c.ResetText = Value (menu, "Reset", 4);
		foreach (string name in new[] { "Gold", "Glass", "Neon" }) {
			GameObject item = Cube (name, new Vector3 (50, 0, 0));
			// An emission of (1, 0.5, 0) has an HSV hue of 30 degrees. The glow test expects 32
			// after one upward wheel notch on the shown item.
			item.GetComponent<Renderer> ().sharedMaterial.SetColor ("_EmissionColor", new Color (1, 0.5f, 0));
			// Only Gold starts active, so the arrow-key checks start from index 0.
			item.SetActive (name == "Gold");
			c.ItemsToShow.Add (item);
		}
		c.MaterialLabel = Obj ("MaterialLabel", Vector3.zero, typeof(TextMesh)).GetComponent<TextMesh> ();
		c.rLight1 = Lamp ();
		c.rLight2 = Lamp ();
		c.rLight3 = Lamp ();
		return c;
	}

	static Light Lamp ()
	{
		return Obj ("Light", Vector3.zero, typeof(Light)).GetComponent<Light> ();
	}

	static TextControlHelper Value (Transform menu, string name, float x)
	{
		// Each value is a primitive cube under the menu, so it has a collider that the hover check
		// can hit. Its label and value texts are separate objects.
		TextControlHelper h = Cube (name, new Vector3 (x, 0, 0), menu).AddComponent<TextControlHelper> ();
		h.LabelText = Obj (name + "Label", Vector3.zero, typeof(TextMesh)).GetComponent<TextMesh> ();
		h.ValueText = Obj (name + "Value", Vector3.zero, typeof(TextMesh)).GetComponent<TextMesh> ();
		return h;
	}

	// ---- input through the host ----

	static void Press (KeyCode key)
	{
		// The key is held for one step and released on the next, so scripts see one key-down and
		// then one key-up.
		Input.SetKey (key, true);
		EngineHost.Step ();
		Input.SetKey (key, false);
		EngineHost.Step ();
	}

	static void Wheel (float delta, int notches = 1)
	{
		// Each notch is its own step with the same delta. For example, Wheel(1, 20) is twenty
		// steps of +1.
		for (int i = 0; i < notches; i++) {
			Input.SetScrollDelta (new Vector2 (0, delta));
			EngineHost.Step ();
		}
	}

	static void Hover (Component target)
	{
		// The target's world position is projected through Camera.main, so a main camera must
		// exist before Hover is called.
		Input.SetMousePosition (Camera.main.WorldToScreenPoint (target.transform.position));
		EngineHost.Step ();
	}

	static void Click ()
	{
		Input.SetMouseButton (0, true);
		EngineHost.Step ();
		Input.SetMouseButton (0, false);
		EngineHost.Step ();
	}

	static void Near (Vector3 expected, Vector3 actual, float tolerance = 0.01f)
	{
		// The check uses distance, not per-component differences, so the tolerance is a radius
		// around the expected point.
		Assert.True (Vector3.Distance (expected, actual) < tolerance, "expected " + expected + " got " + actual);
	}

	// ---- 25 Demo UI ----

	[Fact]
	public void DemoUi_SpaceThrowsBallFromCamera_FpsTextAndLabelShowFrameTime ()
	{
		TestHost.Begin ();
		UIEvents ui = DemoUi (0);
		EngineHost.Run (2f);
		// After two seconds the UI text pads the frame rate to four digits and the GUI label does
		// not; 1000 / 60 gives 16.7 ms.
		Assert.Equal ("16.7 ms (0060 fps)", ui.txtFPS.text);
		Assert.Contains ("16.7 ms (60 fps)", GUI.DrawnLabels);

		// Space is held rather than pressed and released. One step is enough for the ball to sit
		// at the camera with a velocity of 20 along its forward.
		Input.SetKey (KeyCode.Space, true);
		EngineHost.Step ();
		Transform cam = Camera.main.transform;
		Near (cam.position, ui.ball.transform.position);
		Near (cam.forward * 20f, ui.ball.GetComponent<Rigidbody> ().velocity);
	}

	[Theory]
	[InlineData (true)]
	[InlineData (false)]
	public void DemoUi_RAndDropdownLoadTheChosenScene (bool byKey)
	{
		TestHost.Begin ();
		// The scene is registered before the UI is built, so index 2 in the dropdown and in the
		// selection refers to it.
		EngineHost.RegisterScene (2, "Chosen", () => new GameObject ("ChosenRoot"));
		UIEvents ui = DemoUi (byKey ? 2 : 0);
		EngineHost.Step ();
		// A step with no input must not load the scene; only R or a dropdown change does.
		Assert.NotEqual ("Chosen", SceneManager.GetActiveScene ().name);
		if (byKey)
			Press (KeyCode.R);
		else {
			ui.cmbScene.value = 2;
			EngineHost.Step ();
		}
		Assert.Equal ("Chosen", SceneManager.GetActiveScene ().name);
		// Unity's overloaded == reports a destroyed component as null, so this shows the old
		// scene's UIEvents was unloaded.
		Assert.True (ui == null);
		Assert.NotNull (GameObject.Find ("ChosenRoot"));
	}

	// ---- 26 Glow demo ----

	[Fact]
	public void GlowDemo_MenuWheelResetRoomsItemsLightsAndHue ()
	{
		TestHost.Begin ();
		DemoController c = GlowDemo ();
		SelectiveGlow g = c.GlowSettings;
		EngineHost.Step ();
		Press (KeyCode.Return);
		// Return hides the menu and KeypadEnter shows it again, so either key toggles it.
		Assert.False (c.MenuObject.activeSelf);
		Press (KeyCode.KeypadEnter);
		Assert.True (c.MenuObject.activeSelf);

		// The wheel changes only the hovered value; moving to another value clears the first
		// value's IsMouseOver.
		Hover (c.SampleDivsValue);
		Assert.True (c.SampleDivsValue.IsMouseOver);
		Wheel (1);
		// One upward notch is expected to give 3, and Reset gives 2, so a notch here adds 1.
		Assert.Equal (3, g.SampleDivision);
		Assert.Equal ("3", c.SampleDivsValue.ValueText.text);
		Hover (c.ScreenIntensityValue);
		Assert.False (c.SampleDivsValue.IsMouseOver);
		Wheel (-1);
		// Intensity is shown with two decimals. One downward notch gives 3.40 and Reset gives
		// 3.50, so a notch changes it by 0.1.
		Assert.Equal ("3.40", c.ScreenIntensityValue.ValueText.text);
		Hover (c.ResetText);
		// Reset is a click while the Reset item is hovered. It restores both glow settings and
		// their displayed texts.
		Click ();
		Assert.Equal (2, g.SampleDivision);
		Assert.Equal (3.5f, g.Intensity);
		Assert.Equal ("3.50", c.ScreenIntensityValue.ValueText.text);

		// The menu is closed again before the room, item, light and hue keys are tried.
		Press (KeyCode.Return);
		// Space moves the rig to the show room key's position and to its 20° yaw.
		Press (KeyCode.Space);
		Near (c.ShowRoomKey.position, c.transform.position);
		Assert.Equal (20f, c.transform.eulerAngles.y, 2);
		Press (KeyCode.RightArrow);
		Assert.False (c.ItemsToShow [0].activeSelf);
		Assert.True (c.ItemsToShow [1].activeSelf);
		// From Glass at index 1, two left presses go to Gold and then wrap to Neon, the last item,
		// whose name appears on the label.
		Press (KeyCode.LeftArrow);
		Press (KeyCode.LeftArrow);
		Assert.True (c.ItemsToShow [2].activeSelf);
		Assert.Equal ("Neon", c.MaterialLabel.text);
		// The Up arrow is expected to set the third light to 1.1.
		Press (KeyCode.UpArrow);
		Assert.Equal (1.1f, c.rLight3.intensity, 4);

		// With the menu closed, the wheel changes the hue of the shown item's emission instead of
		// a menu value.
		Wheel (1);
		float h, s, v;
		DemoController.ColorToHSV (c.ItemsToShow [2].GetComponent<Renderer> ().sharedMaterial.GetColor ("_EmissionColor"), out h, out s, out v);
		Assert.Equal (32f, h, 2);
		// A second Space returns the rig to the demo room key.
		Press (KeyCode.Space);
		Near (c.DemoRoomKey.position, c.transform.position);
	}

	[Theory]
	[InlineData ("SampleDivs", 20, "10")]
	[InlineData ("SampleDivs", -20, "1")]
	[InlineData ("Iterations", 30, "20")]
	[InlineData ("Iterations", -30, "1")]
	[InlineData ("Spread", 20, "1.00")]
	[InlineData ("Spread", -20, "0.10")]
	[InlineData ("Intensity", 250, "25.00")]
	[InlineData ("Intensity", -50, "0.10")]
	public void GlowDemo_WheelKeepsEachSettingWithinItsLimits (string value, int notches, string shown)
	{
		TestHost.Begin ();
		DemoController c = GlowDemo ();
		// GameObject.Find uses the cube name given to Value.
		TextControlHelper helper = GameObject.Find (value).GetComponent<TextControlHelper> ();
		Hover (helper);
		Wheel (Math.Sign (notches), Math.Abs (notches));
		SelectiveGlow g = c.GlowSettings;
		float setting = value == "SampleDivs" ? g.SampleDivision : value == "Iterations" ? g.iterations
			: value == "Spread" ? g.blurSpread : g.Intensity;
		// The invariant culture makes "0.10" parse the same in every locale. The comparison uses 4
		// decimal places.
		Assert.Equal (float.Parse (shown, CultureInfo.InvariantCulture), setting, 4);
		Assert.Equal (shown, helper.ValueText.text);
	}

	[Fact]
	public void GlowDemo_WheelHueWrapsAroundRed ()
	{
		TestHost.Begin ();
		DemoController c = GlowDemo ();
		Material m = c.ItemsToShow [0].GetComponent<Renderer> ().sharedMaterial;
		// The emission starts at full saturation and value. One downward notch must land at 359
		// degrees, so the hue wraps instead of going negative.
		m.SetColor ("_EmissionColor", DemoController.ColorFromHSV (1f, 1, 1));
		EngineHost.Step ();
		// Return closes the menu and Space goes to the show room, as in the glow test before the
		// hue notch.
		Press (KeyCode.Return);
		Press (KeyCode.Space);
		Wheel (-1);
		Color e = c.ItemsToShow [0].GetComponent<Renderer> ().sharedMaterial.GetColor ("_EmissionColor");
		float h, s, v;
		DemoController.ColorToHSV (e, out h, out s, out v);
		Assert.Equal (359f, h, 0.1f);
		// The wrap must not leave any colour component below zero.
		Assert.True (e.g >= 0 && e.b >= 0, "components in range: " + e);
	}

	// ---- 27 Tween examples ----

	[Fact]
	public void TweenExamples_BasicsAndSequencesMoveRotateScaleWithLoops ()
	{
		TestHost.Begin ();
		Basics basics = Obj ("Basics", Vector3.zero, typeof(Basics)).GetComponent<Basics> ();
		basics.cubeA = Cube ("CubeA", Vector3.zero).transform;
		basics.cubeB = Cube ("CubeB", new Vector3 (3, 0, 0)).transform;
		Transform target = Cube ("Target", new Vector3 (5, 0, 0)).transform;
		Obj ("Sequences", Vector3.zero, typeof(Sequences)).GetComponent<Sequences> ().target = target;

		// cubeA is expected at (-2,2,0) after one and three seconds and at the origin after two,
		// so its tween goes back and forth with a two-second period.
		EngineHost.Run (1f);
		Near (new Vector3 (-2, 2, 0), basics.cubeA.position);
		Near (new Vector3 (1, 2, 0), basics.cubeB.position);
		Assert.Equal (2f, target.position.y, 2);
		Assert.Equal (135f, target.eulerAngles.y, 1);
		EngineHost.Run (1f);
		Near (Vector3.zero, basics.cubeA.position);
		// The target reaches (9,2,0) at a y scale of 0.2 after two seconds, is back at (5,0,0)
		// with a scale of 1 after four, and is still there after ten.
		Near (new Vector3 (9, 2, 0), target.position);
		Assert.Equal (0.2f, target.localScale.y, 2);
		EngineHost.Run (1f);
		Near (new Vector3 (-2, 2, 0), basics.cubeA.position);
		EngineHost.Run (1f);
		Near (new Vector3 (5, 0, 0), target.position);
		Assert.Equal (1f, target.localScale.y, 2);
		EngineHost.Run (6f);
		Near (new Vector3 (5, 0, 0), target.position);
	}

	// ---- 28 Audio strobe ----

	[Theory]
	[InlineData (strobSourceSelectionTypes.volume, false, 1f, true, 4f)]
	[InlineData (strobSourceSelectionTypes.volume, false, 1f, false, 0f)]
	[InlineData (strobSourceSelectionTypes.volume, true, 1f, false, 4f)]
	[InlineData (strobSourceSelectionTypes.pitch, false, 0.5f, true, 2f)]
	[InlineData (strobSourceSelectionTypes.pitch, true, 0.25f, true, 3f)]
	[InlineData (strobSourceSelectionTypes.pitch, false, 1f, false, 0f)]
	public void AudioStrobe_LightsFollowLoudnessOrPitch (strobSourceSelectionTypes type, bool invert, float pitch, bool playing, float expected)
	{
		TestHost.Begin ();
		GameObject music = Obj ("Music", Vector3.zero, typeof(AudioSource));
		AudioSource source = music.GetComponent<AudioSource> ();
		// The clip is 60 seconds of mono audio at 48 kHz and loops, so it is still playing during
		// the 0.7 s the test runs.
		source.clip = AudioClip.Create ("Track", 48000 * 60, 1, 48000, false);
		source.loop = true;
		source.Play ();
		StrobeHelper strobe = music.AddComponent<StrobeHelper> ();
		strobe.sourceType = type;
		strobe.invert = invert;
		strobe.lights = new List<Light> { Lamp (), Lamp () };
		// Half a second runs before the pitch or stop change, then 0.2 s gives the lights time to
		// follow.
		EngineHost.Run (0.5f);
		source.pitch = pitch;
		if (!playing)
			source.Stop ();
		EngineHost.Run (0.2f);
		foreach (Light light in strobe.lights)
			Assert.Equal (expected, light.intensity, 0.1f);
	}

	// ---- 29 Dev tools ----

	[Theory]
	[InlineData ("RaycastTester")]
	[InlineData ("TestRotationScript")]
	[InlineData ("TestRigidbodyRotator")]
	[InlineData ("Grid")]
	[InlineData ("PrismAnimCurveCreator")]
	[InlineData ("PrismSetDofFocusPointToCameraRay")]
	public void DevTools_DoWhatTheyTest (string tool)
	{
		TestHost.Begin ();
		switch (tool) {
		case "RaycastTester":
			MainCamera (new Vector3 (0, 0, -10));
			Cube ("Near", Vector3.zero);
			Cube ("Far", new Vector3 (0, 0, 5));
			Cube ("Aside", new Vector3 (4, 0, 0));
			Obj ("Tester", Vector3.zero, typeof(RaycastTester));
			// The ray from this point is expected to pass through Near and Far, which are both on
			// the camera's axis, and to miss Aside at x = 4.
			Input.SetMousePosition (new Vector3 (640, 360, 0));
			Click ();
			Assert.Contains ("Raycaster: Near", TestHost.Output);
			Assert.Contains ("Raycaster: Far", TestHost.Output);
			Assert.DoesNotContain ("Aside", TestHost.Output);
			break;
		case "TestRotationScript":
			Transform turner = Cube ("Turner", Vector3.zero).transform;
			turner.gameObject.AddComponent<TestRotationScript> ();
			// Each Right arrow press is expected to turn the cube 90° about Y within 1.1 s.
			Press (KeyCode.RightArrow);
			EngineHost.Run (1.1f);
			Assert.Equal (90f, turner.eulerAngles.y, 1);
			Press (KeyCode.RightArrow);
			EngineHost.Run (1.1f);
			Assert.Equal (180f, turner.eulerAngles.y, 1);
			break;
		case "TestRigidbodyRotator":
			GameObject body = Cube ("Spinner", Vector3.zero);
			// Gravity is off, so only the rotator moves the body.
			body.AddComponent<Rigidbody> ().useGravity = false;
			body.AddComponent<TestRigidbodyRotator> ();
			EngineHost.Run (0.5f);
			Assert.True (body.GetComponent<Rigidbody> ().angularVelocity.magnitude > 1f);
			Assert.True (Quaternion.Angle (Quaternion.identity, body.transform.rotation) > 10f);
			break;
		case "Grid":
			GameObject go = Obj ("Grid", Vector3.zero);
			// The object is inactive while the sizes are set, so the grid starts with xSize 2 and
			// ySize 1 when it is activated.
			go.SetActive (false);
			Grid grid = go.AddComponent<Grid> ();
			grid.xSize = 2;
			grid.ySize = 1;
			go.SetActive (true);
			EngineHost.Run (0.12f);
			// A 2 by 1 grid has (2+1)×(1+1) = 6 points. After 0.12 s all six exist but the last is
			// still at zero.
			List<Vector3> early = Gizmos.DrawGizmos (go);
			Assert.Equal (6, early.Count);
			Assert.Equal (Vector3.zero, early [5]);
			EngineHost.Run (0.5f);
			// By 0.62 s every point is placed, row by row with x first, and the gizmos are drawn
			// in black.
			Assert.Equal (new[] { new Vector3 (0, 0), new Vector3 (1, 0), new Vector3 (2, 0), new Vector3 (0, 1), new Vector3 (1, 1), new Vector3 (2, 1) },
				Gizmos.DrawGizmos (go));
			Assert.Equal (Color.black, Gizmos.color);
			break;
		case "PrismAnimCurveCreator":
			PrismAnimCurveCreator creator = Obj ("Curve", Vector3.zero, typeof(PrismAnimCurveCreator)).GetComponent<PrismAnimCurveCreator> ();
			creator.curvePointsX = new[] { 0f, 0.5f, 1f };
			creator.curvePointsY = new[] { 0f, 1f, 0f };
			// GenerateCurve is sent as a message. It is expected to make one keyframe from each X
			// and Y pair.
			EngineHost.SendMessage (creator.gameObject, "GenerateCurve");
			Assert.Equal (new[] { new Keyframe (0f, 0f), new Keyframe (0.5f, 1f), new Keyframe (1f, 0f) }, creator.thisCurve.keys);
			break;
		case "PrismSetDofFocusPointToCameraRay":
			Camera cam = MainCamera (Vector3.zero);
			PrismSetDofFocusPointToCameraRay focus = cam.gameObject.AddComponent<PrismSetDofFocusPointToCameraRay> ();
			// PrismEffects is read from the camera without being added here, so the test relies on
			// the focus script's object having one.
			PrismEffects prism = cam.GetComponent<PrismEffects> ();
			GameObject wall = Cube ("Wall", new Vector3 (0, 0, 5));
			EngineHost.Run (1f);
			// The wall's front face is at z = 4.5. The focus point is at 8 after one second and at
			// 4.5 after four, so it moves toward the hit distance over time.
			Assert.Equal (8f, prism.dofFocusPoint, 1);
			Assert.Same (wall, focus.currentHitObject);
			EngineHost.Run (3f);
			Assert.Equal (4.5f, prism.dofFocusPoint, 2);
			break;
		}
	}
}
