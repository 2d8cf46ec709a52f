// Part of the UnityEngine stand-in's core: finds message methods by name (private ones and overrides too) and caches them per type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// The engine messages a MonoBehaviour type declares, looked up once per type.
	internal sealed class MessageSet
	{
		public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnGUI;
	}

	internal static class MessageCache
	{
		private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private static readonly Dictionary<Type, MessageSet> sets = new Dictionary<Type, MessageSet>();
		private static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> byName = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		public static MessageSet For(Type type)
		{
			MessageSet s;
			if (!sets.TryGetValue(type, out s))
			{
				s = new MessageSet();
				s.Awake = Find(type, "Awake", null);
				s.OnEnable = Find(type, "OnEnable", null);
				s.Start = Find(type, "Start", null);
				s.Update = Find(type, "Update", null);
				s.LateUpdate = Find(type, "LateUpdate", null);
				s.FixedUpdate = Find(type, "FixedUpdate", null);
				s.OnDisable = Find(type, "OnDisable", null);
				s.OnDestroy = Find(type, "OnDestroy", null);
				s.OnGUI = Find(type, "OnGUI", null);
				sets[type] = s;
			}
			return s;
		}

		// The methods named `name` (at most one parameter) of the most-derived type below
		// MonoBehaviour that declares one; a virtual one dispatches to its override when invoked.
		private static MethodInfo[] Candidates(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> map;
			if (!byName.TryGetValue(type, out map))
			{
				map = new Dictionary<string, MethodInfo[]>();
				byName[type] = map;
			}
			MethodInfo[] found;
			if (map.TryGetValue(name, out found)) return found;
			found = new MethodInfo[0];
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				List<MethodInfo> list = new List<MethodInfo>();
				foreach (MethodInfo m in t.GetMethods(Declared))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
				if (list.Count > 0)
				{
					found = list.ToArray();
					break;
				}
			}
			map[name] = found;
			return found;
		}

		// The method to call with `arg`: one taking the argument if there is one, else a parameterless one.
		public static MethodInfo Find(Type type, string name, object arg)
		{
			MethodInfo none = null, one = null;
			foreach (MethodInfo m in Candidates(type, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) none = m;
				else if (arg == null ? !ps[0].ParameterType.IsValueType || Nullable.GetUnderlyingType(ps[0].ParameterType) != null : ps[0].ParameterType.IsInstanceOfType(arg)) one = m;
			}
			if (arg == null) return none ?? one;
			return one ?? none;
		}

		// Calls a message; an exception is logged and the frame goes on, as in Unity.
		// A message that returns IEnumerator (e.g. IEnumerator Start) runs as a coroutine.
		public static void Invoke(MonoBehaviour target, MethodInfo m, object arg)
		{
			if (m == null) return;
			object result;
			try
			{
				result = m.Invoke(target, m.GetParameters().Length == 1 ? new object[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return;
			}
			IEnumerator routine = result as IEnumerator;
			if (routine != null && !target.IsDestroyed && target.gameObject.activeInHierarchy)
				target.StartCoroutine(routine);
		}
	}
}
