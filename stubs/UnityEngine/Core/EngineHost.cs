// Stand-in for the Unity engine's player loop: the frame loop, object registry, messages, destroys, scene loading and the hooks the other stand-in parts use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FrameTime = 1f / 60f;

		private struct PendingDestroy
		{
			public Object obj;
			public double time;
		}

		private sealed class SceneEntry
		{
			public string name;
			public Action build;
		}

		private static readonly List<GameObject> gameObjects = new List<GameObject>();
		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();
		private static readonly SortedDictionary<int, SceneEntry> scenes = new SortedDictionary<int, SceneEntry>();
		private static int pendingScene = -1;
		private static double fixedAccumulator;
		internal static int ActiveSceneIndex;
		internal static string ActiveSceneName = "";

		public static bool QuitRequested { get; internal set; }

		public static event Action<int> SceneLoaded;
		public static event Action BeforeUpdate;
		public static event Action FixedStep;
		public static event Action AfterUpdate;
		public static event Action AfterLateUpdate;
		public static event Action AfterFixedUpdate;
		public static event Action OnReset;

		// Numbers print the same on every machine ("0.5", as Unity on an English system).
		[ModuleInitializer]
		internal static void InitCulture()
		{
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		}

		// ---- frame loop ----

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < frames && !QuitRequested; i++)
				Step();
		}

		public static void Step()
		{
			Time.frame++;
			// Each Step advances the clocks by exactly one 1/60 s frame whatever the wall clock
			// does, unlike Unity, which measures each frame's real duration; real time is
			// simulated the same way.
			Time.unscaledDelta = FrameTime;
			Time.delta = FrameTime * Time.timeScale;
			Time.timeD += Time.delta;
			Time.realtime += FrameTime;

			// Start also comes before a new script's first FixedUpdate, as in Unity.
			RunStarts();
			fixedAccumulator += Time.delta;
			int steps = 0;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-9)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				// After 50 fixed steps in one frame the rest of the backlog is dropped; Unity
				// limits catch-up through Time.maximumDeltaTime instead.
				if (++steps > 50)
				{
					fixedAccumulator = 0;
					break;
				}
				Time.fixedTimeD += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				try
				{
					RunMessage(3);
					if (FixedStep != null) FixedStep();
					if (AfterFixedUpdate != null) AfterFixedUpdate();
					ResumeCoroutines(Coroutine.Wait.FixedUpdate);
				}
				finally
				{
					Time.inFixedStep = false;
				}
			}

			if (BeforeUpdate != null) BeforeUpdate();
			RunStarts();
			RunMessage(1);
			ResumeFrameCoroutines();
			if (AfterUpdate != null) AfterUpdate();
			RunMessage(2);
			if (AfterLateUpdate != null) AfterLateUpdate();
			// OnGUI runs once per frame here with no GUI events; Unity calls it once for each
			// event, often several times a frame.
			RunMessage(4);
			ResumeCoroutines(Coroutine.Wait.EndOfFrame);

			ProcessDestroys();
			LoadPendingScene();
			Input.EndFrame();
			Compact();
		}

		private static void RunStarts()
		{
			for (int i = 0; i < behaviours.Count; i++)
			{
				MonoBehaviour mb = behaviours[i];
				if (mb.started || !mb.awoken || mb.IsDestroyed || !mb.isActiveAndEnabled) continue;
				mb.started = true;
				MessageCache.Invoke(mb, mb.messages.Start, null);
			}
		}

		// 1 Update, 2 LateUpdate, 3 FixedUpdate, 4 OnGUI; on started, enabled scripts of active objects.
		private static void RunMessage(int which)
		{
			int n = behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour mb = behaviours[i];
				MethodInfo m = which == 1 ? mb.messages.Update : which == 2 ? mb.messages.LateUpdate
					: which == 3 ? mb.messages.FixedUpdate : mb.messages.OnGUI;
				if (m == null || !mb.started || mb.IsDestroyed || !mb.isActiveAndEnabled) continue;
				MessageCache.Invoke(mb, m, null);
			}
		}

		// ---- objects ----

		internal static void Register(GameObject go)
		{
			gameObjects.Add(go);
		}

		internal static void RegisterBehaviour(MonoBehaviour mb)
		{
			mb.messages = MessageCache.For(mb.GetType());
			behaviours.Add(mb);
		}

		internal static IEnumerable<GameObject> LiveGameObjects()
		{
			for (int i = 0; i < gameObjects.Count; i++)
				if (!gameObjects[i].IsDestroyed) yield return gameObjects[i];
		}

		public static IEnumerable<Object> AllObjects
		{
			get
			{
				for (int i = 0; i < gameObjects.Count; i++)
				{
					GameObject go = gameObjects[i];
					if (go.IsDestroyed) continue;
					yield return go;
					for (int j = 0; j < go.components.Count; j++)
						if (!go.components[j].IsDestroyed) yield return go.components[j];
				}
			}
		}

		// GameObjects and components of the given type (interfaces too), on active objects unless includeInactive.
		internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
		{
			for (int i = 0; i < gameObjects.Count; i++)
			{
				GameObject go = gameObjects[i];
				if (go.IsDestroyed || (!includeInactive && !go.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				for (int j = 0; j < go.components.Count; j++)
					if (type.IsInstanceOfType(go.components[j])) yield return go.components[j];
			}
		}

		// ---- Awake / OnEnable / OnDisable ----

		internal static void Wake(MonoBehaviour mb)
		{
			if (mb.awoken) return;
			mb.awoken = true;
			MessageCache.Invoke(mb, mb.messages.Awake, null);
			if (!mb.IsDestroyed && mb.enabledValue && mb.gameObject.activeInHierarchy) CallEnable(mb);
		}

		internal static void CallEnable(MonoBehaviour mb)
		{
			if (mb.enableCalled) return;
			mb.enableCalled = true;
			MessageCache.Invoke(mb, mb.messages.OnEnable, null);
		}

		internal static void CallDisable(MonoBehaviour mb)
		{
			if (!mb.enableCalled) return;
			mb.enableCalled = false;
			MessageCache.Invoke(mb, mb.messages.OnDisable, null);
		}

		// The object's activeInHierarchy changed: wake/enable or disable (stopping coroutines) down the tree.
		internal static void HierarchyActiveChanged(GameObject go, bool active)
		{
			if (active) ActivateTree(go);
			else DeactivateTree(go);
		}

		private static void ActivateTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!go.activeInHierarchy || go.IsDestroyed) return;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.IsDestroyed) continue;
				if (!mb.awoken) Wake(mb);
				else if (mb.enabledValue) CallEnable(mb);
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) ActivateTree(child.gameObject);
		}

		private static void DeactivateTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.IsDestroyed) continue;
				CallDisable(mb);
				mb.StopAllCoroutines();
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) DeactivateTree(child.gameObject);
		}

		// ---- messages ----

		// Calls `method` (private too, overrides included) on every enabled MonoBehaviour of an
		// active object, with `arg` if the method takes one. True if any receiver existed.
		public static bool SendMessage(GameObject go, string method, object arg = null)
		{
			if (go == null || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				// Disabled scripts are skipped here, while Unity also delivers messages to
				// disabled components; Unity's default also logs an error when nothing receives
				// the message, which this stub never does.
				if (mb == null || mb.IsDestroyed || !mb.enabledValue) continue;
				MethodInfo m = MessageCache.Find(mb.GetType(), method, arg);
				if (m == null) continue;
				any = true;
				MessageCache.Invoke(mb, m, arg);
			}
			return any;
		}

		// ---- coroutines ----

		internal static void AddCoroutine(Coroutine c)
		{
			coroutines.Add(c);
		}

		private static void ResumeFrameCoroutines()
		{
			int n = coroutines.Count;
			for (int i = 0; i < n; i++)
			{
				Coroutine c = coroutines[i];
				if (c.ReadyInFramePass()) c.Advance();
			}
		}

		private static void ResumeCoroutines(Coroutine.Wait kind)
		{
			int n = coroutines.Count;
			for (int i = 0; i < n; i++)
			{
				Coroutine c = coroutines[i];
				if (!c.done && c.wait == kind) c.Advance();
			}
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object obj, float delay)
		{
			PendingDestroy p = new PendingDestroy();
			p.obj = obj;
			p.time = Time.timeD + Math.Max(0f, delay);
			destroys.Add(p);
		}

		private static void ProcessDestroys()
		{
			for (int round = 0; round < 100 && destroys.Count > 0; round++)
			{
				List<Object> due = new List<Object>();
				for (int i = destroys.Count - 1; i >= 0; i--)
				{
					if (destroys[i].time <= Time.timeD + Time.Epsilon || destroys[i].obj.IsDestroyed)
					{
						due.Insert(0, destroys[i].obj);
						destroys.RemoveAt(i);
					}
				}
				if (due.Count == 0) break;
				foreach (Object o in due)
					DestroyNow(o, false);
			}
		}

		internal static void DestroyNow(Object obj, bool immediate)
		{
			if (obj.IsDestroyed) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null) DestroyGameObject(go);
			else if (comp != null) DestroyComponent(comp);
			else obj.IsDestroyed = true;
		}

		private static void CollectTree(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform c in go.transform.children)
				CollectTree(c.gameObject, into);
		}

		private static void DestroyGameObject(GameObject go)
		{
			List<GameObject> tree = new List<GameObject>();
			CollectTree(go, tree);
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null) continue;
					CallDisable(mb);
					mb.StopAllCoroutines();
				}
			}
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.awoken && !mb.IsDestroyed) MessageCache.Invoke(mb, mb.messages.OnDestroy, null);
				}
			}
			Transform t = go.transform;
			if (t.parentValue != null)
			{
				t.parentValue.children.Remove(t);
				t.parentValue = null;
			}
			tree.Clear();
			CollectTree(go, tree);
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null) mb.StopAllCoroutines();
					if (c.IsDestroyed) continue;
					c.OnDestroyedInternal();
					c.IsDestroyed = true;
				}
				g.IsDestroyed = true;
			}
		}

		private static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				CallDisable(mb);
				mb.StopAllCoroutines();
				if (mb.awoken) MessageCache.Invoke(mb, mb.messages.OnDestroy, null);
				mb.StopAllCoroutines();
			}
			if (c.IsDestroyed) return;
			if (c.gameObject != null) c.gameObject.components.Remove(c);
			c.OnDestroyedInternal();
			c.IsDestroyed = true;
		}

		private static void Compact()
		{
			gameObjects.RemoveAll(g => g.IsDestroyed);
			behaviours.RemoveAll(b => b.IsDestroyed);
			coroutines.RemoveAll(c => c.done);
		}

		// ---- scenes ----

		public static void RegisterScene(int buildIndex, string name, Action build)
		{
			SceneEntry e = new SceneEntry();
			e.name = name;
			e.build = build;
			scenes[buildIndex] = e;
		}

		internal static bool HasScene(int buildIndex)
		{
			return scenes.ContainsKey(buildIndex);
		}

		internal static void RequestScene(int buildIndex)
		{
			pendingScene = buildIndex;
		}

		// Destroys the old scene's objects (not DontDestroyOnLoad ones), builds the new one.
		private static void LoadPendingScene()
		{
			if (pendingScene < 0) return;
			int index = pendingScene;
			pendingScene = -1;
			foreach (GameObject go in gameObjects.ToArray())
				if (!go.IsDestroyed && go.transform.parentValue == null && !go.DontDestroy) DestroyNow(go, false);
			SceneEntry e = scenes[index];
			ActiveSceneIndex = index;
			ActiveSceneName = e.name;
			e.build();
			if (SceneLoaded != null) SceneLoaded(index);
		}

		// ---- reset ----

		// Everything goes at once (no messages), the clock, input, scenes and prefs start over.
		public static void Reset()
		{
			foreach (GameObject go in gameObjects)
			{
				foreach (Component c in go.components)
				{
					c.IsDestroyed = true;
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null) mb.coroutines.Clear();
				}
				go.IsDestroyed = true;
			}
			gameObjects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			destroys.Clear();
			scenes.Clear();
			pendingScene = -1;
			fixedAccumulator = 0;
			ActiveSceneIndex = 0;
			ActiveSceneName = "";
			QuitRequested = false;
			Time.ResetClock();
			Input.Clear();
			PlayerPrefs.Unload();
			Camera.ClearRegistry();
			if (OnReset != null) OnReset();
		}
	}
}
