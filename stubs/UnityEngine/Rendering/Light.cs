// Stand-in for UnityEngine's Light and its enums (held values; nothing is lit).
namespace UnityEngine
{
	public enum LightRenderMode
	{
		Auto = 0,
		ForcePixel = 1,
		ForceVertex = 2
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
		public LightRenderMode renderMode = LightRenderMode.Auto;
		public int cullingMask = -1;
	}
}
