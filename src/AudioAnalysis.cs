using UnityEngine;
using System.Collections.Generic;

public enum strobSourceSelectionTypes { volume, pitch };

/// <summary>
/// Each frame drives every light in lights from the music's loudness or pitch. It needs an
/// AudioSource on the same GameObject.
/// </summary>
public class StrobeHelper : MonoBehaviour
{

    public strobSourceSelectionTypes sourceType;
    public bool invert;
    public float rmsValue;
    public float dbValue;
    public float pitchValue;

    public int qSamples = 1024;  // array size
    public float refValue = 0.1f; // RMS value for 0 dB
    public float threshold = 0.02f;    // minimum amplitude to extract pitch
    public float maxLighting = 4.0f;

    private float[] samples; // audio samples
    private float[] spectrum; // audio spectrum
    private float fSample;
    private AudioSource myAudio;

    public List<Light> lights;
    private float lightRange;
    private float maxVal = 0.4f;

    void Start()
    {
        myAudio = GetComponent<AudioSource>();
        // Both buffers have qSamples entries. Unity's GetSpectrumData needs a power of two from 64
        // to 8192, so qSamples must be one.
        samples = new float[qSamples];
        spectrum = new float[qSamples];
        fSample = AudioSettings.outputSampleRate;
    }

    void Update()
    {
        AnalyzeSound();

        // music source is power
        if (sourceType == strobSourceSelectionTypes.volume)
        {
            // maxVal never shrinks, so one loud peak dims every later frame. Because it starts at
            // 0.4, negative dB values cannot lower it.
            maxVal = Mathf.Max(maxVal, dbValue);

            // Maps the value into 0..8 against the peak, e.g. dbValue 6 with maxVal 12 gives 4.
            // Anything quieter than refValue gives a negative dB and clamps to 0.
            lightRange = Mathf.Clamp(dbValue / maxVal * 8.0f, 0.0f, 8.0f);
        }
        else
        {
            maxVal = Mathf.Max(maxVal, pitchValue);

            lightRange = Mathf.Clamp(pitchValue / maxVal * 8.0f, 0.0f, 8.0f);
        }

	    // Rescales 0..8 to 0..maxLighting, e.g. 4 becomes 2 when maxLighting is 4.
	    lightRange = maxLighting * (lightRange / 8.0f);

        if (invert)
        {
            foreach (var light in lights)
                light.intensity = maxLighting - lightRange;
        }
        else
        {
            foreach (var light in lights)
                light.intensity = lightRange;
        }
    }

    void AnalyzeSound()
    {
        // fill array with samples
        myAudio.GetOutputData(samples, 0);
        int i;
        float sum = 0;
        for (i = 0; i < qSamples; i++)
        {
            sum += samples[i] * samples[i]; // sum squared samples
        }

        // RMS is sqrt of average
        rmsValue = Mathf.Sqrt(sum / qSamples);

        // calculate the dB value
        dbValue = 20.0f * Mathf.Log10(rmsValue / refValue);
        // On silence rmsValue is 0 and Log10 yields -Infinity; this floor keeps it finite.
        if (dbValue < -160.0f)
        {
            dbValue = -160.0f; // clamp it to -160 dB min
        }

        // get sound spectrum data
        myAudio.GetSpectrumData(spectrum, 0, FFTWindow.BlackmanHarris);
        float maxV = 0;
        var maxN = 0;

        for (i = 0; i < qSamples; i++)
        { // find max 
            // Bins at or below threshold never win. If none passes, maxN stays 0 and pitchValue is
            // 0.
            if (spectrum[i] > maxV && spectrum[i] > threshold)
            {
                maxV = spectrum[i];
                maxN = i; // maxN is the index of max
            }
        }

        float freqN = maxN; // pass the index to a float variable
        // Interpolation reads both neighbours, so the first and last bins are left as they are.
        if (maxN > 0 && maxN < qSamples - 1)
        { // interpolate index using neighbours
            var dL = spectrum[maxN - 1] / spectrum[maxN];
            var dR = spectrum[maxN + 1] / spectrum[maxN];
            freqN += 0.5f * (dR * dR - dL * dL);
        }

        // Each bin spans (fSample / 2) / qSamples Hz, e.g. bin 10 at 48000 Hz with 1024 samples is
        // about 234 Hz.
        pitchValue = (freqN * (fSample / 2)) / qSamples;
    }
}
