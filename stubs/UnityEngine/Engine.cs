// Stand-in for the engine's player loop: Awake/OnEnable/Start, FixedUpdate (0.02 s), Update,
// coroutines, OnGUI, end-of-frame destruction, SendMessage, Instantiate's clone, scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float s) { seconds = s; } }
	public class WaitForEndOfFrame : YieldInstruction { }
	public class WaitForFixedUpdate : YieldInstruction { }
	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float resumeAt;
		internal int yieldFrame;
		internal bool done;
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		/// <summary>
		/// In this stub, deltaTime is always fixedDeltaTime times timeScale, in every phase, so
		/// each frame advances by the same 0.02 s at scale 1. Unity's Update instead sees the
		/// measured length of the frame.
		/// </summary>
		public static float deltaTime { get { return fixedDeltaTime * timeScale; } }
		public static float time { get; internal set; }
		internal static int frameCount { get; set; }
	}

	/// <summary>Stand-in helper: the host's side of the engine (frames, scenes, input, messages).</summary>
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static List<Behaviour> loadingQueue;
		static string levelToLoad;
		static bool unloading;

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		/// <summary>The root object of that name in the scene, active or not.</summary>
		public static GameObject Root(string name) { return objects.FirstOrDefault(g => !g.destroyed && g.name == name && g.transform.parent == null); }

		/// <summary>Clears the scene, builds the named one, then runs Awake and OnEnable as a loaded scene does.</summary>
		public static void LoadScene(string name)
		{
			foreach (var b in Live().ToList()) Call(b, "OnDisable");
			unloading = true;
			foreach (var g in objects.ToList()) if (!g.destroyed && g.transform.parent == null) DestroyNow(g);
			unloading = false;
			objects.Clear();
			routines.Clear();
			Application.loadedLevelName = name;
			loadingQueue = new List<Behaviour>();
			try { scenes[name](); }
			finally
			{
				var q = loadingQueue; loadingQueue = null;
				foreach (var b in q) Wake(b);
			}
		}
		/// <summary>Whether the object, or one above it, is to be destroyed at the end of this frame.</summary>
		internal static bool Destroying(GameObject g)
		{
			for (var t = g.transform; t != null; t = t.parent) if (pendingDestroy.Contains(t.gameObject)) return true;
			return false;
		}

		internal static void QueueLoad(string name)
		{
			if (!scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded"); return; }
			levelToLoad = name;
		}

		internal static void SetInScene(GameObject g, bool inScene)
		{
			var added = new List<Component>();
			Mark(g, inScene, added);
			foreach (var c in added) Added(c);
		}
		static void Mark(GameObject g, bool inScene, List<Component> added)
		{
			if (g.inScene == inScene) return;
			g.inScene = inScene;
			if (inScene) { objects.Add(g); added.AddRange(g.components.OfType<Behaviour>()); }
			else objects.Remove(g);
			foreach (Transform t in g.transform) Mark(t.gameObject, inScene, added);
		}

		internal static void Added(Component c)
		{
			if (!(c is Behaviour b) || !c.gameObject.inScene) return;
			if (loadingQueue != null) loadingQueue.Add(b); else Wake(b);
		}

		static void Wake(Behaviour b)
		{
			if (b.destroyed || !b.gameObject.activeInHierarchy) return;
			if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			if (b.enabled && !b.enabledCalled) { b.enabledCalled = true; Call(b, "OnEnable"); }
		}

		internal static void ActiveChanged(GameObject g, bool active)
		{
			if (!g.inScene) return;
			foreach (var b in g.GetComponentsInChildren<Behaviour>())
			{
				if (active) { if (!b.awoken) Wake(b); else if (b.enabled) Call(b, "OnEnable"); }
				else { if (b.awoken && b.enabled) Call(b, "OnDisable"); routines.RemoveAll(r => r.owner == b); }
			}
		}

		static MethodInfo Method(Type t, string name, int args)
		{
			for (; t != null; t = t.BaseType)
			{
				var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
				if (m != null) return m;
			}
			return null;
		}

		internal static object Call(Component c, string name, object arg = null, bool withArg = false)
		{
			var m = withArg ? Method(c.GetType(), name, 1) ?? Method(c.GetType(), name, 0) : Method(c.GetType(), name, 0);
			if (m == null) return null;
			try
			{
				var result = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
				if (result is IEnumerator e && c is MonoBehaviour mb) Start(mb, e);
				return result;
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); return null; }
		}

		/// <summary>Sends a message to every behaviour of the object, as the engine's input and physics do.</summary>
		public static void Message(GameObject g, string name, object arg = null)
		{
			foreach (var c in g.components.OfType<Behaviour>().ToList())
				if (!c.destroyed && c.awoken && c.enabled) Call(c, name, arg, arg != null);
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator e)
		{
			var co = new Coroutine { owner = owner };
			co.stack.Push(e);
			Step(co);
			if (!co.done) routines.Add(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			co.wait = null;
			while (co.stack.Count > 0)
			{
				var top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); co.done = true; return; }
				if (!more) { co.stack.Pop(); continue; }
				var y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.wait = y;
				co.yieldFrame = Time.frameCount;
				if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
				return;
			}
			co.done = true;
		}

		/// <summary>What waits for the update phase resumes in a later frame than the one it yielded in.</summary>
		static bool Ready(Coroutine co, string phase)
		{
			if (phase == "update" && co.yieldFrame == Time.frameCount && !(co.wait is WaitForEndOfFrame) && !(co.wait is WaitForFixedUpdate)) return false;
			switch (co.wait)
			{
				case WaitForSeconds _: return phase == "update" && Time.time >= co.resumeAt - 1e-4f;
				case WaitForEndOfFrame _: return phase == "end";
				case WaitForFixedUpdate _: return phase == "fixed";
				case WWW w: return phase == "update" && w.Finish();
				case Coroutine c: return phase == "update" && c.done;
				default: return phase == "update";
			}
		}

		static void RunRoutines(string phase)
		{
			foreach (var co in routines.ToList())
			{
				if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy || !Ready(co, phase)) continue;
				Step(co);
			}
			routines.RemoveAll(c => c.done || c.owner.destroyed);
		}

		static IEnumerable<Behaviour> Live()
		{
			return objects.ToList().Where(g => !g.destroyed && g.activeInHierarchy)
				.SelectMany(g => g.components.OfType<Behaviour>().ToList()).Where(b => !b.destroyed && b.awoken && b.enabled);
		}

		/// <summary>One frame: Start, FixedUpdate and physics, Update, coroutines, OnGUI, end of frame.</summary>
		public static void Frame()
		{
			foreach (var b in Live()) if (!b.started && !b.destroyed) { b.started = true; Call(b, "Start"); }
			// Each frame here runs exactly one FixedUpdate and one physics step. Unity runs as
			// many fixed steps as the elapsed time needs, which may be none or several in a frame.
			foreach (var b in Live()) Call(b, "FixedUpdate");
			Physics.Step(Time.deltaTime);
			RunRoutines("fixed");
			Time.time += Time.deltaTime;
			foreach (var b in Live()) if (b.started) Call(b, "Update");
			RunRoutines("update");
			GUI.drawn.Clear();
			foreach (var b in Live()) if (b.started) Call(b, "OnGUI");
			RunRoutines("end");
			Input.EndFrame();
			foreach (var o in pendingDestroy.ToList()) DestroyNow(o);
			pendingDestroy.Clear();
			Time.frameCount++;
			if (levelToLoad != null) { var l = levelToLoad; levelToLoad = null; LoadScene(l); }
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				foreach (Transform child in g.transform) DestroyNow(child.gameObject);
				foreach (var c in g.components.ToList()) DestroyNow(c);
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
				g.destroyed = true;
				objects.Remove(g);
			}
			else if (o is Component c)
			{
				if (c is Behaviour b && b.awoken && c.gameObject.inScene)
				{
					if (b.enabled && c.gameObject.activeInHierarchy && !unloading) Call(b, "OnDisable");
					Call(b, "OnDestroy");
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				routines.RemoveAll(r => r.owner == c);
			}
			else o.destroyed = true;
		}

		/// <summary>Instantiate: copies the object with its children, components and field values.</summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			var src = original as GameObject ?? (original as Component)?.gameObject;
			// An object that is neither a GameObject nor a Component comes back as the very same
			// instance. Unity's Instantiate makes a copy of it.
			if (src == null) return original;
			var map = new Dictionary<Object, Object>();
			var copy = Copy(src, map);
			copy.name = src.name + "(Clone)";
			foreach (var pair in map.ToList())
				if (pair.Key is Component && !(pair.Key is Transform)) Remap(pair.Value, map);
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			Engine.SetInScene(copy, true);
			return original is Component oc ? map[oc] : copy;
		}

		static GameObject Copy(GameObject src, Dictionary<Object, Object> map)
		{
			var g = GameObject.Prefab(src.name);
			g.tag = src.tag; g.layer = src.layer; g._activeSelf = src.activeSelf;
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			map[src] = g; map[src.transform] = g.transform;
			foreach (var c in src.components)
			{
				if (c is Transform) continue;
				var cc = (Component)MemberwiseCopy(c);
				if (cc is Behaviour b) { b.awoken = b.started = b.enabledCalled = false; }
				g.Attach(cc);
				map[c] = cc;
			}
			foreach (Transform child in src.transform)
			{
				var cg = Copy(child.gameObject, map);
				cg.transform.parent = g.transform;
				cg.transform.localPosition = child.localPosition;
				cg.transform.localRotation = child.localRotation;
			}
			return g;
		}

		static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static object MemberwiseCopy(object o) { return memberwise.Invoke(o, null); }

		static void Remap(Object target, Dictionary<Object, Object> map)
		{
			for (var t = target.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var v = f.GetValue(target);
					if (v is Object o) { if (map.TryGetValue(o, out var n)) f.SetValue(target, n); }
					else if (v is Array a && !(v is string))
					{
						var na = (Array)a.Clone();
						for (int i = 0; i < na.Length; i++) if (na.GetValue(i) is Object e && map.TryGetValue(e, out var ne)) na.SetValue(ne, i);
						f.SetValue(target, na);
					}
					else if (v is IList l && v.GetType().IsGenericType)
					{
						var nl = (IList)Activator.CreateInstance(v.GetType());
						foreach (var e in l) nl.Add(e is Object eo && map.TryGetValue(eo, out var ne) ? ne : e);
						f.SetValue(target, nl);
					}
				}
		}
	}
}
