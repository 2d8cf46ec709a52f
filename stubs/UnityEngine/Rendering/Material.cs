// Stand-in for UnityEngine's Shader, Material, Texture, Texture2D and Sprite (held values; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		// Every shader name is known here; the same name gives the same Shader.
		public static Shader Find(string name)
		{
			Shader s;
			if (!shaders.TryGetValue(name, out s) || s == null)
			{
				s = new Shader();
				s.name = name;
				shaders[name] = s;
			}
			return s;
		}
	}

	public class Material : Object
	{
		private Shader shaderValue;
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public int renderQueue = 2000;
		// The renderer that made this copy for itself (Renderer.material).
		internal Renderer owner;

		public Material(Shader shader)
		{
			shaderValue = shader;
			name = "";
			colors["_Color"] = Color.white;
		}

		public Material(Material source)
		{
			shaderValue = source.shaderValue;
			name = source.name;
			renderQueue = source.renderQueue;
			colors = new Dictionary<string, Color>(source.colors);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		// A property never set reads as its type's zero value.
		public Color GetColor(string name) { Color c; colors.TryGetValue(name, out c); return c; }
		public void SetColor(string name, Color value) { colors[name] = value; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite();
		}
	}
}
