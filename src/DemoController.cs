/*
 * Drives a glow demo scene from keyboard and mouse input, polled each frame. Enter toggles a
 * settings menu, and Space moves this object between two anchor transforms. While the menu is
 * open, the scroll wheel adjusts whichever glow setting's label is under the mouse, clamps it and
 * writes it back to that label; clicking the reset label restores the defaults. With the menu
 * closed in the showroom view, the arrow keys cycle the shown items and change three lights, and
 * the wheel rotates the current item's emission hue through the HSV helpers below.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DemoController : MonoBehaviour
{
    public SelectiveGlow GlowSettings;

    /// <summary>
    /// Index into ItemsToShow of the item on display, starting at 0; the list must hold at least
    /// one item before an arrow is pressed in the showroom view.
    /// </summary>
    private int CurrentIndex;

    public List<GameObject> ItemsToShow = new List<GameObject>();
    public GameObject MenuObject;

    public TextMesh RoomValue;
    /// <summary>
    /// Starts true, so the first Space press moves this object to ShowRoomKey; nothing positions it
    /// before that press.
    /// </summary>
    private bool ShowingDemo = true;
    public TextControlHelper SampleDivsValue;
    public TextControlHelper BlurIterationsValue;
    public TextControlHelper BlurSpeedValue;
    public TextControlHelper ScreenIntensityValue;
    public TextControlHelper ResetText;

    public Transform DemoRoomKey;
    public Transform ShowRoomKey;

    public TextMesh MaterialLabel;

    public Light rLight1;
    public Light rLight2;
    public Light rLight3;
    
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Toggle Menu
        if (Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.KeypadEnter))
            MenuObject.SetActive(!MenuObject.activeSelf);

        // See what key to see
        else if (Input.GetKeyUp(KeyCode.Space))
        {
            ShowingDemo = !ShowingDemo;
            if (ShowingDemo)
            {
                transform.position = DemoRoomKey.position;
                transform.rotation = DemoRoomKey.rotation;
            }
            else
            {
                transform.position = ShowRoomKey.position;
                transform.rotation = ShowRoomKey.rotation;
            }
        }

        // Any wheel movement is reduced to its sign, so each frame of scrolling moves a setting by
        // exactly one step (for example 0.1 becomes 1, and -0.3 becomes -1).
        var scrollWheel = Input.GetAxis("Mouse ScrollWheel") * 10;
        scrollWheel = scrollWheel > 0 ? 1 : scrollWheel < 0 ? -1 : 0;
        // An open menu takes precedence, so the showroom keys and hue wheel do nothing until it is
        // closed; only the first hovered label in this chain is changed.
        if (MenuObject.activeSelf)
        {
            if (SampleDivsValue.IsMouseOver)
            {
                // For example, at 10 a wheel-up gives 11, which is clamped back to 10.
                GlowSettings.SampleDivision += (int) scrollWheel;
                if (GlowSettings.SampleDivision < 1)
                    GlowSettings.SampleDivision = 1;
                else if (GlowSettings.SampleDivision > 10)
                    GlowSettings.SampleDivision = 10;
                SampleDivsValue.ValueText.text = GlowSettings.SampleDivision.ToString();
            }
            else if (BlurIterationsValue.IsMouseOver)
            {
                GlowSettings.iterations += (int) scrollWheel;
                if (GlowSettings.iterations < 1)
                    GlowSettings.iterations = 1;
                else if (GlowSettings.iterations > 20)
                    GlowSettings.iterations = 20;
                BlurIterationsValue.ValueText.text = GlowSettings.iterations.ToString();
            }
            else if (BlurSpeedValue.IsMouseOver)
            {
                // Steps of 0.1 within 0.1 to 1, shown with two decimals.
                GlowSettings.blurSpread += scrollWheel/10.0f;
                if (GlowSettings.blurSpread < 0.1)
                    GlowSettings.blurSpread = 0.1f;
                else if (GlowSettings.blurSpread > 1)
                    GlowSettings.blurSpread = 1f;
                BlurSpeedValue.ValueText.text = GlowSettings.blurSpread.ToString("f2");
            }
            else if (ScreenIntensityValue.IsMouseOver)
            {
                GlowSettings.Intensity += scrollWheel/10.0f;
                if (GlowSettings.Intensity < 0.1)
                    GlowSettings.Intensity = 0.1f;
                else if (GlowSettings.Intensity > 25)
                    GlowSettings.Intensity = 25f;
                ScreenIntensityValue.ValueText.text = GlowSettings.Intensity.ToString("f2");
            } else if (ResetText.IsMouseOver && Input.GetMouseButtonUp(0))
            {
                // Reset needs both hover and a left-button release, and it refreshes all four
                // labels so they match the restored values.
                GlowSettings.SampleDivision = 2;
                GlowSettings.iterations = 8;
                GlowSettings.blurSpread = 0.3f;
                GlowSettings.Intensity = 3.5f;

                SampleDivsValue.ValueText.text = GlowSettings.SampleDivision.ToString();
                BlurIterationsValue.ValueText.text = GlowSettings.iterations.ToString();
                BlurSpeedValue.ValueText.text = GlowSettings.blurSpread.ToString("f2");
                ScreenIntensityValue.ValueText.text = GlowSettings.Intensity.ToString("f2");
            }
        }
        else if (!ShowingDemo)
        {
            if (Input.GetKeyUp(KeyCode.RightArrow))
            {
                // The current item is hidden before the index moves, so only one item is active at
                // a time; with 3 items, index 2 advances to 3 and wraps to 0.
                ItemsToShow[CurrentIndex].SetActive(false);

                CurrentIndex++;
                if (CurrentIndex >= ItemsToShow.Count)
                    CurrentIndex = 0;
                ItemsToShow[CurrentIndex].SetActive(true);
                
                MaterialLabel.text = ItemsToShow[CurrentIndex].name;
            }
            else if (Input.GetKeyUp(KeyCode.LeftArrow))
            {
                ItemsToShow[CurrentIndex].SetActive(false);
                // Index 0 steps to -1 and wraps to the last item.
                CurrentIndex--;
                if (CurrentIndex < 0)
                    CurrentIndex = ItemsToShow.Count - 1;
                ItemsToShow[CurrentIndex].SetActive(true);

                MaterialLabel.text = ItemsToShow[CurrentIndex].name;
            }
            else if (Input.GetKeyUp(KeyCode.UpArrow))
            {
                // All three lights change together here, with no clamping.
                rLight1.intensity += 0.1f;
                rLight2.intensity += 0.1f;
                rLight3.intensity += 0.1f;
            }
            else if (Input.GetKeyUp(KeyCode.DownArrow))
            {
                rLight1.intensity -= 0.1f;
                rLight2.intensity -= 0.1f;
                rLight3.intensity -= 0.1f;
            }

            // This reads the raw wheel value rather than the stepped one, so faster scrolling
            // shifts the hue further.
            var w = Input.GetAxis("Mouse ScrollWheel");
            if (w != 0.0f)
            {
                // Renderer.material returns this renderer's own material instance, so only this
                // item's emission changes.
                var emissionColor = ItemsToShow[CurrentIndex].GetComponent<Renderer>().material.GetColor("_EmissionColor");

                float h, s;
                float v = 0;
                // For black or grey input, h comes back as -1 and s as 0, and ColorFromHSV then
                // returns the grey unchanged.
                ColorToHSV(emissionColor, out h, out s, out v);
                // The hue shifts by the raw wheel delta times 20, not the stepped value the menu
                // uses, wrapped into 0..360 so the hue passes red smoothly.
                h = Mathf.Repeat(h + w*20, 360f);
                emissionColor = ColorFromHSV(h, s, v, emissionColor.a);
                ItemsToShow[CurrentIndex].GetComponent<Renderer>().material.SetColor("_EmissionColor", emissionColor);
            }
        }
    }

    /// <summary>
    /// Takes h in degrees and s, v from 0 to 1, and splits the hue into 60-degree sectors, where i
    /// picks which channel gets v, the floor p or a ramp q/t. For example, h=90, s=1, v=1 gives i=1
    /// and f=0.5, so q=0.5 and the result is (0.5, 1, 0).
    /// </summary>
    public static Color ColorFromHSV(float h, float s, float v, float a = 1.0f)
    {
        if (s == 0)
            return new Color(v, v, v, a);

        h = h/60f;
        var i = (int) h;
        var f = h - i;

        float p = v*(1 - s);
        float q = v*(1 - s*f);
        float t = v*(1 - s*(1 - f));

        Color result = new Color(0, 0, 0, a);
        switch (i)
        {
            case 0: result.r = v; result.g = t; result.b = p; break;
            case 1: result.r = q; result.g = v; result.b = p; break;
            case 2: result.r = p; result.g = v; result.b = t; break;
            case 3: result.r = p; result.g = q; result.b = v; break;
            case 4: result.r = t; result.g = p; result.b = v; break;
            default: result.r = v; result.g = p; result.b = q; break;
        }
        return result;
    }

    /// <summary>
    /// Sets v to the largest channel and s to the spread divided by it, and takes h from which
    /// channel is largest, in degrees. For example, (1, 0.5, 0) has delta 1 and red largest, so
    /// h=0.5*60=30.
    /// </summary>
    public static void ColorToHSV(Color color, out float h, out float s, out float v)
    {
        float min = Mathf.Min(Mathf.Min(color.r, color.g), color.b);
        float max = Mathf.Max(Mathf.Max(color.r, color.g), color.b);

        float delta = max - min;

        v = max;
        if (Mathf.Approximately(max, 0) == false)
            s = delta/max;
        else
        {
            s = 0f;
            h = -1f;
            return;
        }

        if (Mathf.Approximately(min, max))
        {
            v = max;
            s = 0;
            h = -1;
            return;
        }

        // Exact comparison works because max is always one of the three channel values.
        if (color.r == max)
            h = (color.g - color.b)/delta;
        else if (color.g == max)
            h = 2f + (color.b - color.r)/delta;
        else
            h = 4f + (color.r - color.g)/delta;

        h = h*60f;

        // Red-dominant colours with blue above green go negative, so (1, 0, 0.5) gives -30, which
        // wraps to 330.
        if (h < 0)
            h = h + 360f;
    }
}
