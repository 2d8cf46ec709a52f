// Stand-in for the SelectiveGlow image effect: its settings are plain fields, nothing is rendered.
using UnityEngine;

public class SelectiveGlow : MonoBehaviour
{
	public int SampleDivision = 2;
	public int iterations = 8;
	public float blurSpread = 0.3f;
	public float Intensity = 3.5f;
}
