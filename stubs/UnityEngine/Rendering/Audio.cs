// Stand-in for UnityEngine's AudioSource, AudioClip, AudioSettings and FFTWindow: a playing source outputs a sine of 440*pitch Hz at its volume.
using System;

namespace UnityEngine
{
	public enum FFTWindow
	{
		BlackmanHarris = 5
	}

	public static class AudioSettings
	{
		public static int outputSampleRate
		{
			get { return 48000; }
		}
	}

	public class AudioClip : Object
	{
		private int samplesValue;
		private int frequencyValue;

		public float length
		{
			get { return frequencyValue > 0 ? (float)samplesValue / frequencyValue : 0f; }
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.samplesValue = lengthSamples;
			clip.frequencyValue = frequency;
			return clip;
		}
	}

	// The source's sound stands for its clip: a sine of 440 Hz times pitch, amplitude volume. It
	// plays in real time from Play until Stop or, unless it loops, the clip's end.
	public class AudioSource : Behaviour
	{
		public const float ToneFrequency = 440f;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		private bool started;
		private float startTime;

		public bool isPlaying
		{
			get
			{
				if (!started || clip == null || !enabled || !gameObject.activeInHierarchy)
					return false;
				return loop || Elapsed() * Mathf.Abs(pitch) < clip.length;
			}
		}

		// Without a clip nothing plays, as in Unity.
		public void Play()
		{
			started = clip != null;
			startTime = Time.realtimeSinceStartup;
		}

		public void Stop()
		{
			started = false;
		}

		private float Elapsed()
		{
			return Time.realtimeSinceStartup - startTime;
		}

		// The latest samples.Length output samples, ending now; zeros when not playing.
		public void GetOutputData(float[] samples, int channel)
		{
			int rate = AudioSettings.outputSampleRate;
			bool sounding = isPlaying && !mute;
			double end = Elapsed();
			double f = ToneFrequency * pitch;
			for (int i = 0; i < samples.Length; i++)
			{
				double t = end - (double)(samples.Length - i) / rate;
				samples[i] = sounding ? (float)(volume * Math.Sin(2.0 * Math.PI * f * t)) : 0f;
			}
		}

		// Magnitudes of samples.Length bins over 0..outputSampleRate/2, from the latest
		// 2*samples.Length output samples under the window; a sine of amplitude A peaks near A/2 in
		// its frequency's bin. The length must be a power of two from 64 to 8192, as in Unity.
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
		{
			int n = samples.Length;
			if (n < 64 || n > 8192 || (n & (n - 1)) != 0)
			{
				Debug.LogError("Length of samples buffer must be a power of two between 64 and 8192.");
				return;
			}
			int size = 2 * n;
			float[] output = new float[size];
			GetOutputData(output, channel);
			double[] re = new double[size];
			double[] im = new double[size];
			double windowSum = 0;
			for (int i = 0; i < size; i++)
			{
				double w = Window(i, size);
				windowSum += w;
				re[i] = output[i] * w;
			}
			Fft(re, im);
			for (int k = 0; k < n; k++)
				samples[k] = (float)(Math.Sqrt(re[k] * re[k] + im[k] * im[k]) / windowSum);
		}

		// The Blackman-Harris window, the only one asked for.
		private static double Window(int i, int size)
		{
			double x = 2.0 * Math.PI * i / (size - 1);
			return 0.35875 - 0.48829 * Math.Cos(x) + 0.14128 * Math.Cos(2 * x) - 0.01168 * Math.Cos(3 * x);
		}

		// In-place iterative radix-2 FFT; the length is a power of two.
		private static void Fft(double[] re, double[] im)
		{
			int size = re.Length;
			for (int i = 1, j = 0; i < size; i++)
			{
				int bit = size >> 1;
				for (; (j & bit) != 0; bit >>= 1)
					j ^= bit;
				j ^= bit;
				if (i < j)
				{
					double tr = re[i]; re[i] = re[j]; re[j] = tr;
					double ti = im[i]; im[i] = im[j]; im[j] = ti;
				}
			}
			for (int len = 2; len <= size; len <<= 1)
			{
				double angle = -2.0 * Math.PI / len;
				double wr = Math.Cos(angle), wi = Math.Sin(angle);
				for (int start = 0; start < size; start += len)
				{
					double cr = 1.0, ci = 0.0;
					for (int k = 0; k < len / 2; k++)
					{
						int a = start + k, b = start + k + len / 2;
						double br = re[b] * cr - im[b] * ci;
						double bi = re[b] * ci + im[b] * cr;
						re[b] = re[a] - br; im[b] = im[a] - bi;
						re[a] += br; im[a] += bi;
						double nr = cr * wr - ci * wi;
						ci = cr * wi + ci * wr;
						cr = nr;
					}
				}
			}
		}
	}
}
