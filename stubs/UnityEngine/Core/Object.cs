// Stand-in for UnityEngine.Object (identity, destroyed-equals-null, Destroy, Instantiate, FindObjectOfType) and HideFlags.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32,
		DontSave = 52,
		HideAndDontSave = 61
	}

	public class Object
	{
		private static int nextInstanceId;

		private int instanceId;
		private string objectName = "";
		internal bool IsDestroyed;
		// Destroy was called; the object goes at the end of the frame (or its delay).
		internal bool DestroyPending;

		public HideFlags hideFlags;

		public Object()
		{
			instanceId = ++nextInstanceId;
		}

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public int GetInstanceID()
		{
			return instanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		private static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.IsDestroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		// ---- Destroy ----

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		// Takes effect at the end of the frame in which t seconds of scaled time have passed.
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj) || obj.DestroyPending) return;
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			obj.DestroyPending = true;
			EngineHost.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			EngineHost.DestroyNow(obj, true);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			Component c = target as Component;
			if (c != null) go = c.gameObject;
			if (IsNull(go)) return;
			go.transform.root.gameObject.DontDestroy = true;
		}

		// ---- Instantiate ----

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null, false, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, null, true, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		// A copy of a plain object (Mesh, Material, ...): a copy constructor if the type has one,
		// otherwise a field copy whose arrays and collections are copied too.
		internal Object CloneObjectInternal()
		{
			Type type = GetType();
			ConstructorInfo copyCtor = type.GetConstructor(new Type[] { type });
			Object copy = copyCtor != null ? (Object)copyCtor.Invoke(new object[] { this }) : (Object)MemberwiseClone();
			if (copyCtor == null)
			{
				for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object v = f.GetValue(this);
						object c = Cloner.CopyContainer(v);
						if (!ReferenceEquals(c, v)) f.SetValue(copy, c);
					}
				}
			}
			copy.instanceId = ++nextInstanceId;
			copy.IsDestroyed = false;
			copy.DestroyPending = false;
			copy.objectName = objectName + "(Clone)";
			return copy;
		}

		// ---- Find ----

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (Object o in EngineHost.FindObjects(typeof(T), false))
				return (T)o;
			return null;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in EngineHost.FindObjects(type, false))
				return o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>(false);
		}

		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in EngineHost.FindObjects(typeof(T), includeInactive))
				list.Add((T)o);
			return list.ToArray();
		}
	}
}
