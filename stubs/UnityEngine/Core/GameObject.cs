// Stand-in for UnityEngine.GameObject (components, active state, tags and layers, Find, SendMessage, CreatePrimitive).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		private Transform transformValue;
		internal bool activeSelfValue = true;
		private string tagValue = "Untagged";
		private int layerValue;
		// Survives scene loads (set on the root by DontDestroyOnLoad).
		internal bool DontDestroy;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, typeof(Transform), true)
		{
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		// notifyTransform false: the caller (Instantiate) calls OnAddedInternal once the pose is copied.
		internal GameObject(string name, Type transformType, bool notifyTransform)
		{
			this.name = name;
			transformValue = (Transform)Activator.CreateInstance(transformType, true);
			transformValue.owner = this;
			components.Add(transformValue);
			EngineHost.Register(this);
			if (notifyTransform) transformValue.OnAddedInternal();
		}

		public Transform transform
		{
			get { return transformValue; }
		}

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transformValue; t != null; t = t.parentValue)
					if (!t.owner.activeSelfValue) return false;
				return true;
			}
		}

		public string tag
		{
			get { return tagValue; }
			set { tagValue = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		public bool CompareTag(string tag)
		{
			return tagValue == tag;
		}

		public int layer
		{
			get { return layerValue; }
			set
			{
				if (value < 0 || value > 31)
				{
					Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]");
					return;
				}
				layerValue = value;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value || IsDestroyed) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			bool now = activeInHierarchy;
			if (was != now) EngineHost.HierarchyActiveChanged(this, now);
		}

		// ---- AddComponent ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (IsDestroyed) return null;
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + componentType);
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(componentType))
				return ReplaceTransform(componentType);
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type rt in new Type[] { rc.m_Type0, rc.m_Type1 })
					if (rt != null && !rt.IsAbstract && GetComponent(rt) == null) AddComponent(rt);
			}
			if (componentType.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(componentType) != null)
			{
				Debug.LogError("Can't add component '" + componentType.Name + "' to " + name + " because such a component is already added to the game object!");
				return null;
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.owner = this;
			components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Cloner.FillSerializedDefaults(mb);
				EngineHost.RegisterBehaviour(mb);
			}
			c.OnAddedInternal();
			if (mb != null && activeInHierarchy) EngineHost.Wake(mb);
			return c;
		}

		// A RectTransform (or other Transform type) takes the place of the plain Transform,
		// keeping parent, children and local pose.
		private Component ReplaceTransform(Type type)
		{
			Transform old = transformValue;
			if (old.GetType() == type) return old;
			Transform nt = (Transform)Activator.CreateInstance(type, true);
			nt.owner = this;
			nt.TakePlaceOf(old);
			components[0] = nt;
			transformValue = nt;
			old.IsDestroyed = true;
			nt.OnAddedInternal();
			return nt;
		}

		// ---- GetComponent family ----

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T) return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (c is T) list.Add((T)(object)c);
			return list.ToArray();
		}

		// Depth first, self first; inactive objects (and what is below them) only if includeInactive.
		private static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> into, bool firstOnly)
		{
			if (!includeInactive && !go.activeSelfValue) return;
			foreach (Component c in go.components)
			{
				if (type.IsInstanceOfType(c))
				{
					into.Add(c);
					if (firstOnly) return;
				}
			}
			foreach (Transform child in go.transformValue.children)
			{
				CollectInChildren(child.owner, type, includeInactive, into, firstOnly);
				if (firstOnly && into.Count > 0) return;
			}
		}

		private List<Component> InChildren(Type type, bool includeInactive, bool firstOnly)
		{
			List<Component> list = new List<Component>();
			if (includeInactive || activeInHierarchy)
				CollectInChildren(this, type, includeInactive, list, firstOnly);
			return list;
		}

		private List<Component> InParents(Type type, bool includeInactive, bool firstOnly)
		{
			List<Component> list = new List<Component>();
			for (Transform t = transformValue; t != null; t = t.parentValue)
			{
				GameObject go = t.owner;
				if (!includeInactive && !go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c))
					{
						list.Add(c);
						if (firstOnly) return list;
					}
				}
			}
			return list;
		}

		private static T[] Cast<T>(List<Component> list)
		{
			T[] a = new T[list.Count];
			for (int i = 0; i < a.Length; i++)
				a[i] = (T)(object)list[i];
			return a;
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			List<Component> list = InChildren(typeof(T), includeInactive, true);
			return list.Count > 0 ? (T)(object)list[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Cast<T>(InChildren(typeof(T), includeInactive, false));
		}

		public T GetComponentInParent<T>()
		{
			return GetComponentInParent<T>(false);
		}

		public T GetComponentInParent<T>(bool includeInactive)
		{
			List<Component> list = InParents(typeof(T), includeInactive, true);
			return list.Count > 0 ? (T)(object)list[0] : default(T);
		}

		// ---- messages ----

		// ---- finding ----

		// An active object by name, or by path "A/B/C" (a leading '/' anchors at a root object).
		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			bool anchored = name.StartsWith("/");
			foreach (GameObject go in EngineHost.LiveGameObjects())
			{
				if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
				Transform t = go.transformValue;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--)
				{
					t = t.parentValue;
					ok = t != null && t.owner.name == parts[i];
				}
				if (ok && anchored) ok = t.parentValue == null;
				if (ok) return go;
			}
			return null;
		}

		/// <summary>
		/// An undefined tag just yields an empty array in this stub, whereas Unity throws a
		/// UnityException for a tag that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in EngineHost.LiveGameObjects())
				if (go.tagValue == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}

		// ---- primitives ----

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			// The mesh here is a new Mesh with only its name set, whereas Unity gives a primitive
			// its built-in mesh with full geometry.
			GameObject go = new GameObject(type.ToString());
			MeshFilter filter = go.AddComponent<MeshFilter>();
			Mesh mesh = new Mesh();
			mesh.name = type.ToString();
			filter.sharedMesh = mesh;
			MeshRenderer renderer = go.AddComponent<MeshRenderer>();
			Material material = new Material(Shader.Find("Standard"));
			material.name = "Default-Material";
			renderer.sharedMaterial = material;
			switch (type)
			{
				case PrimitiveType.Sphere:
					go.AddComponent<SphereCollider>();
					break;
				case PrimitiveType.Capsule:
				case PrimitiveType.Cylinder:
					go.AddComponent<CapsuleCollider>();
					break;
				case PrimitiveType.Cube:
					go.AddComponent<BoxCollider>();
					break;
				// Plane and Quad get a flat BoxCollider in this stub, whereas Unity gives both a
				// MeshCollider.
				case PrimitiveType.Plane:
					go.AddComponent<BoxCollider>().size = new Vector3(10f, 0f, 10f);
					break;
				case PrimitiveType.Quad:
					go.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 0f);
					break;
			}
			return go;
		}
	}
}
