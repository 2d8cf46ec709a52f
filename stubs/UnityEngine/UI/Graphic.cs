// Stand-in for UnityEngine.UI's UIBehaviour, Graphic, MaskableGraphic, Image and Text (held values; nothing is drawn).

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		private static Material defaultMaterial;

		public Color color = Color.white;
		public bool raycastTarget = true;
		private Material materialValue;

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		// Without its own material a Graphic uses the shared default UI material, as in Unity.
		public virtual Material material
		{
			get
			{
				if (materialValue != null)
					return materialValue;
				if (defaultMaterial == null)
					defaultMaterial = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
				return defaultMaterial;
			}
			set { materialValue = value; }
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
	}
}
