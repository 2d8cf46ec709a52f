// Stand-in for UnityEngine's Shader, Material, Texture, Texture2D and Sprite (held values; nothing is drawn).
using System;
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

		public Shader shader
		{
			get { return shaderValue; }
			set { shaderValue = value; }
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
		private Texture2D textureValue;
		private Rect rectValue;
		private Vector2 pivotValue;
		private float pixelsPerUnitValue;

		public Texture2D texture { get { return textureValue; } }
		public Rect rect { get { return rectValue; } }
		// In pixels from the rect's bottom left, as in Unity.
		public Vector2 pivot { get { return pivotValue; } }
		public float pixelsPerUnit { get { return pixelsPerUnitValue; } }

		// pivot is normalised (0..1) over rect.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			Sprite s = new Sprite();
			s.textureValue = texture;
			s.rectValue = rect;
			s.pivotValue = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			s.pixelsPerUnitValue = pixelsPerUnit;
			return s;
		}
	}
}
