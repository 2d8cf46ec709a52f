/*
 * Declares the Prism effect option enums. Most number from zero, but several set explicit values,
 * so casting them to int yields those numbers rather than positions.
 */
using UnityEngine;

namespace Prism.Utils
{
	public enum AOBlurType
	{
		/// <summary>
		/// Starting at 3 means default(AOBlurType), which is 0, matches no named member.
		/// </summary>
		Fast = 3,
		Wide = 4
	}

	public enum AberrationType
	{
		Vignette,
		Vertical
	}

	public enum BloomDownsampleAmount
	{
		/// <summary>
		/// Casting gives 2, 4 or 8, not 0, 1, 2; RaysDownsampleAmount follows the same pattern.
		/// </summary>
		Half = 2,
		Quarter = 4,
		Eighth = 8
	}

	public enum BloomThreshholdType
	{
		Gradual,
		Highlights,
		Quadratic
	}

	public enum BloomType
	{
		Simple,
		HDR
	}

	public enum DebugDofPass
	{
		None,
		BackCoC,
		FrontCoC,
		Back,
		Front,
		Depth
	}

	public enum DoFSamples
	{
		Low,
		Medium
	}

	public enum NoiseType
	{
		RandomNoise,
		RandomTimeNoise,
		GradientNoise
	}

	public enum PrismPresetType
	{
		Full,
		Bloom,
		Fog,
		DepthOfField,
		ChromaticAberration,
		Vignette,
		Noise,
		Tonemap,
		Exposure,
		ColorCorrection,
		Nightvision,
		Gamma,
		AmbientObscurance,
		Godrays,
		Sharpen,
		Colorify,
		Brightness
	}

	public enum RaysDownsampleAmount
	{
		Half = 2,
		Quarter = 4
	}

	public enum SampleCount
	{
		/// <summary>
		/// Casting gives the counts 3, 6 and 10 rather than indices.
		/// </summary>
		Low = 3,
		Medium = 6,
		High = 10
	}

	public enum TonemapType
	{
		Filmic,
		RomB,
		ACES
	}
}
