// Part of the UnityEngine stand-in's core: Instantiate's deep copy (with references remapped into the copy) and the serializer's filling of empty fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		/// <summary>
		/// Nested [Serializable] classes are copied only 8 levels deep here, and a script's deeper
		/// ones are shared by reference; Unity's serializer stops at 10 levels.
		/// </summary>
		private const int MaxDepth = 8;
		private static readonly Assembly stubs = typeof(Object).Assembly;

		// ---- what Unity's serializer handles ----

		// Scripts' fields follow the serializer's rules; the stand-in's own types copy every field.
		private static bool IsScriptType(Type t)
		{
			return t.Assembly != stubs;
		}

		private static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral) return false;
			if (f.IsDefined(typeof(SerializeField), false)) return true;
			return f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false);
		}

		private static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
				&& !typeof(Delegate).IsAssignableFrom(t) && t != typeof(string)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		private static bool IsList(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		private static bool IsSerializableType(Type t, bool container)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return container && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
			if (IsList(t)) return container && IsSerializableType(t.GetGenericArguments()[0], false);
			if (t.IsValueType) return t.Assembly == stubs || t.IsDefined(typeof(SerializableAttribute), false);
			return IsSerializableClass(t);
		}

		private static object NewInstance(Type t)
		{
			if (t.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return RuntimeHelpers.GetUninitializedObject(t);
		}

		// Null serialized fields of list, array and [Serializable] class types get empty instances,
		// as after Unity's deserialization of a new script.
		internal static void FillSerializedDefaults(object target)
		{
			FillDefaults(target, 0);
		}

		private static void FillDefaults(object target, int depth)
		{
			if (depth > MaxDepth) return;
			for (Type t = target.GetType(); t != null && IsScriptType(t) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (!IsSerializedField(f)) continue;
					Type ft = f.FieldType;
					if (ft.IsPrimitive || ft.IsEnum || ft == typeof(string) || ft.IsValueType || typeof(Object).IsAssignableFrom(ft)) continue;
					if (!IsSerializableType(ft, true)) continue;
					object v = f.GetValue(target);
					if (v == null)
					{
						if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
						else v = NewInstance(ft);
						f.SetValue(target, v);
					}
					if (IsSerializableClass(ft)) FillDefaults(v, depth + 1);
				}
			}
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Transform parent, bool worldSpace, bool hasPose, Vector3 pos, Quaternion rot)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Component srcComp = original as Component;
			GameObject srcGo = srcComp != null ? srcComp.gameObject : original as GameObject;
			if (srcGo == null) return original.CloneObjectInternal();

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject root = CloneTree(srcGo, parent, map, sources);
			root.name = srcGo.name + "(Clone)";
			foreach (Component s in sources)
				CopyComponent(s, (Component)map[s], map);

			Transform st = srcGo.transform, rt = root.transform;
			if (hasPose)
			{
				rt.position = pos;
				rt.rotation = rot;
			}
			else if (parent == null || worldSpace)
			{
				rt.localScaleValue = parent == null ? st.lossyScale : Divide(st.lossyScale, parent.lossyScale);
				rt.rotation = st.rotation;
				rt.position = st.position;
			}

			foreach (Component s in sources)
				((Component)map[s]).OnAddedInternal();
			if (root.activeInHierarchy) EngineHost.HierarchyActiveChanged(root, true);
			return srcComp != null ? (Object)map[srcComp] : root;
		}

		private static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}

		// New objects and components (constructors and field initializers run), not yet filled or woken.
		private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> sources)
		{
			GameObject g = new GameObject(src.name, src.transform.GetType(), false);
			g.activeSelfValue = src.activeSelf;
			g.tag = src.tag;
			g.layer = src.layer;
			g.hideFlags = src.hideFlags;
			map[src] = g;
			map[src.transform] = g.transform;
			sources.Add(src.transform);
			if (parent != null)
			{
				g.transform.parentValue = parent;
				parent.children.Add(g.transform);
			}
			foreach (Component c in src.components)
			{
				if (c is Transform || c.IsDestroyed) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.owner = g;
				g.components.Add(nc);
				map[c] = nc;
				sources.Add(c);
				MonoBehaviour mb = nc as MonoBehaviour;
				if (mb != null) EngineHost.RegisterBehaviour(mb);
			}
			foreach (Transform child in src.transform.children)
				CloneTree(child.gameObject, g.transform, map, sources);
			return g;
		}

		private static void CopyComponent(Component src, Component dst, Dictionary<object, object> map)
		{
			dst.hideFlags = src.hideFlags;
			Transform st = src as Transform;
			if (st != null)
			{
				Transform dt = (Transform)dst;
				dt.localPositionValue = st.localPositionValue;
				dt.localRotationValue = st.localRotationValue;
				dt.localScaleValue = st.localScaleValue;
			}
			Behaviour sb = src as Behaviour;
			if (sb != null) ((Behaviour)dst).enabledValue = sb.enabledValue;
			CopyFields(src, dst, map, 0);
			if (dst is MonoBehaviour) FillSerializedDefaults(dst);
		}

		// Fields below the core's own classes: scripts' serialized ones, every one of the stand-in's types.
		private static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(Transform) || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object)) break;
				bool script = IsScriptType(t);
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (f.IsStatic || f.IsLiteral) continue;
					if (script && (!IsSerializedField(f) || !IsSerializableType(f.FieldType, true))) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, script, depth));
				}
			}
		}

		private static object CopyValue(object v, Dictionary<object, object> map, bool script, int depth)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (o != null)
			{
				object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			Delegate d = v as Delegate;
			if (d != null) return RemapDelegate(d, map);
			Array a = v as Array;
			if (a != null)
			{
				if (a.Rank != 1) return a.Clone();
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					na.SetValue(CopyValue(a.GetValue(i), map, script, depth), i);
				return na;
			}
			if (IsList(t))
			{
				IList src = (IList)v;
				IList dst = (IList)Activator.CreateInstance(t);
				foreach (object e in src)
					dst.Add(CopyValue(e, map, script, depth));
				return dst;
			}
			// The stand-in's own helper classes (e.g. a Button's click event) are copied like serializable ones.
			bool own = !script && t.Assembly == stubs && !t.IsAbstract;
			if ((IsSerializableClass(t) || own) && depth < MaxDepth)
			{
				object n = NewInstance(t);
				CopyFields(v, n, map, depth + 1);
				return n;
			}
			return script ? v : CopyContainer(v);
		}

		// A delegate on an object of the copied hierarchy now calls the copy.
		private static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map)
		{
			Delegate result = null;
			foreach (Delegate part in d.GetInvocationList())
			{
				Delegate p = part;
				object target;
				if (part.Target is Object && map.TryGetValue(part.Target, out target))
					p = Delegate.CreateDelegate(part.GetType(), target, part.Method);
				result = Delegate.Combine(result, p);
			}
			return result;
		}

		// A separate copy of an array or generic collection (elements shared); anything else as is.
		internal static object CopyContainer(object v)
		{
			if (v == null) return null;
			Array a = v as Array;
			if (a != null) return a.Clone();
			Type t = v.GetType();
			if (!t.IsGenericType || t.Namespace != "System.Collections.Generic") return v;
			Type def = t.GetGenericTypeDefinition();
			Type[] args = t.GetGenericArguments();
			Type source;
			if (def == typeof(Dictionary<,>)) source = typeof(IDictionary<,>).MakeGenericType(args);
			else if (def == typeof(List<>) || def == typeof(HashSet<>) || def == typeof(Queue<>)) source = typeof(IEnumerable<>).MakeGenericType(args);
			else return v;
			ConstructorInfo ctor = t.GetConstructor(new Type[] { source });
			return ctor != null ? ctor.Invoke(new object[] { v }) : v;
		}
	}
}
