// Stand-in for UnityEngine's TextMesh (3D text; held values, nothing is drawn).
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}
}
