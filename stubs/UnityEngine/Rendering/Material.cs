// Stand-in for UnityEngine's Shader, Material, Texture, Texture2D and Sprite (held values; nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		private static readonly List<string> idNames = new List<string>();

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

		public static int PropertyToID(string name)
		{
			int id;
			if (!ids.TryGetValue(name, out id))
			{
				id = idNames.Count;
				ids[name] = id;
				idNames.Add(name);
			}
			return id;
		}

		internal static string NameOf(int id)
		{
			return idNames[id];
		}
	}

	public class Material : Object
	{
		private Shader shaderValue;
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		private readonly HashSet<string> keywords = new HashSet<string>();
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
			floats = new Dictionary<string, float>(source.floats);
			textures = new Dictionary<string, Texture>(source.textures);
			keywords = new HashSet<string>(source.keywords);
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

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		// A property never set reads as its type's zero value.
		public Color GetColor(string name) { Color c; colors.TryGetValue(name, out c); return c; }
		public Color GetColor(int nameID) { return GetColor(Shader.NameOf(nameID)); }
		public void SetColor(string name, Color value) { colors[name] = value; }
		public void SetColor(int nameID, Color value) { SetColor(Shader.NameOf(nameID), value); }

		public float GetFloat(string name) { float f; floats.TryGetValue(name, out f); return f; }
		public float GetFloat(int nameID) { return GetFloat(Shader.NameOf(nameID)); }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public void SetFloat(int nameID, float value) { SetFloat(Shader.NameOf(nameID), value); }

		public Texture GetTexture(string name) { Texture t; textures.TryGetValue(name, out t); return t; }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public void SetTexture(int nameID, Texture value) { SetTexture(Shader.NameOf(nameID), value); }

		public bool HasProperty(string name)
		{
			return colors.ContainsKey(name) || floats.ContainsKey(name) || textures.ContainsKey(name);
		}

		public void EnableKeyword(string keyword) { keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
		public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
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
