// Stand-in for UnityEngine's Renderer, MeshRenderer, SpriteRenderer and UnityEngine.Rendering.ShadowCastingMode (held values; nothing is drawn).

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		Off = 0,
		On = 1,
		TwoSided = 2,
		ShadowsOnly = 3
	}
}

namespace UnityEngine
{
	using UnityEngine.Rendering;

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
		public bool receiveShadows = true;
		// Never written in place: an Instantiate copy may share the array.
		private Material[] shared = new Material[0];

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set
			{
				Material[] m = shared.Length > 0 ? (Material[])shared.Clone() : new Material[1];
				m[0] = value;
				shared = m;
			}
		}

		// Reading gives this renderer its own copies of materials it does not own yet, as Unity
		// does, so changing them touches no other renderer.
		public Material material
		{
			get { OwnMaterials(); return sharedMaterial; }
			set { sharedMaterial = value; }
		}

		private void OwnMaterials()
		{
			Material[] m = (Material[])shared.Clone();
			for (int i = 0; i < m.Length; i++)
			{
				if (m[i] != null && !ReferenceEquals(m[i].owner, this))
				{
					Material copy = new Material(m[i]);
					copy.name = m[i].name + " (Instance)";
					copy.owner = this;
					m[i] = copy;
				}
			}
			shared = m;
		}

		// Seen by the main camera: enabled on an active object with its position inside the view.
		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy)
					return false;
				Camera cam = Camera.main;
				if (cam == null)
					return false;
				Vector3 v = cam.WorldToViewportPoint(transform.position);
				return v.z > 0f && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		private static Material defaultMaterial;

		public Sprite sprite;
		public Color color = Color.white;

		// A new SpriteRenderer shares the default sprite material, as in Unity.
		internal override void OnAddedInternal()
		{
			base.OnAddedInternal();
			if (defaultMaterial == null)
				defaultMaterial = new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" };
			if (sharedMaterial == null)
				sharedMaterial = defaultMaterial;
		}
	}
}
