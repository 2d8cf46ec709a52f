// Stand-in for the PRISM post-processing component PrismEffects: its settings are plain fields, nothing is rendered.
using UnityEngine;

public class PrismEffects : MonoBehaviour
{
	public bool useDof = true;
	public float dofFocusPoint = 10f;
}
