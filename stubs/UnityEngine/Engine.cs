// Stand-in for the Unity engine (not Unity's code): the frame loop, MonoBehaviour messages, coroutines, Invoke and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[EngineState] internal bool awoken, started;
		[EngineState] internal readonly List<Engine.Routine> routines = new List<Engine.Routine>();
		[EngineState] internal readonly List<Engine.Invocation> invokes = new List<Engine.Invocation>();


		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Engine.Routine r = new Engine.Routine(this, routine);
			routines.Add(r);
			Engine.Advance(r);
			return r.handle;
		}
		public Coroutine StartCoroutine(string method)
		{
			return StartCoroutine((IEnumerator)Engine.Find(GetType(), method).Invoke(this, null));
		}
		public void StopCoroutine(Coroutine c) { routines.RemoveAll(r => r.handle == c); }
		public void StopAllCoroutines() { routines.Clear(); }

		public void Invoke(string method, float time) { invokes.Add(new Engine.Invocation(method, Time.time + time, -1)); }
		public void InvokeRepeating(string method, float time, float rate) { invokes.Add(new Engine.Invocation(method, Time.time + time, rate)); }
		public void CancelInvoke() { invokes.Clear(); }
		public void CancelInvoke(string method) { invokes.RemoveAll(i => i.method == method); }

	}

	public class Coroutine : YieldInstruction
	{
		internal bool done;
	}
	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	/// <summary>A scene load: loaded at the end of the frame that asked for it, activated at the end of the next.</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal int scene;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }

	/// <summary>Runs the frames: the start program builds scenes and calls Frame() in a loop.</summary>
	public static class Engine
	{
		internal static readonly List<Transform> roots = new List<Transform>();
		static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		/// <summary>Scene builders by build index, registered by the start program.</summary>
		public static readonly List<Action> Scenes = new List<Action>();
		/// <summary>Game time added each frame before Time.timeScale.</summary>
		public static float Step = 0.02f;
		public static int LoadedScene = -1;
		public static bool QuitRequested;
		public static int FrameCount;
		/// <summary>Where a script's exception is printed (the console by default).</summary>
		public static Action<string> Log = s => System.Console.WriteLine(s);

		internal class Routine
		{
			public readonly MonoBehaviour owner;
			public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public readonly Coroutine handle = new Coroutine();
			public object wait;
			public float waitUntil;
			public int frame = -1;
			public Routine(MonoBehaviour owner, IEnumerator e) { this.owner = owner; stack.Push(e); }
		}
		internal class Invocation
		{
			public readonly string method;
			public float at;
			public readonly float rate;
			public Invocation(string method, float at, float rate) { this.method = method; this.at = at; this.rate = rate; }
		}

		internal static MethodInfo Find(Type t, string name)
		{
			string key = t.FullName + "." + name;
			if (methods.TryGetValue(key, out MethodInfo m)) return m;
			for (Type b = t; b != null && m == null; b = b.BaseType)
				m = b.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			methods[key] = m;
			return m;
		}

		/// <summary>Calls a message method by name; a coroutine result is started; exceptions are printed.</summary>
		internal static void Call(Component c, string name)
		{
			MethodInfo m = Find(c.GetType(), name);
			if (m == null) return;
			try
			{
				object r = m.Invoke(c, null);
				if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException ex) { Report(ex.InnerException); }
		}

		/// <summary>Calls a message method that takes one argument of the value's type (SendMessage with a value).</summary>
		internal static void Call(Component c, string name, object arg)
		{
			string key = c.GetType().FullName + "." + name + "(arg)";
			if (!methods.TryGetValue(key, out MethodInfo m))
			{
				for (Type b = c.GetType(); b != null && m == null; b = b.BaseType)
					foreach (MethodInfo bm in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (bm.Name == name && bm.GetParameters().Length == 1) m = bm;
				methods[key] = m;
			}
			if (m == null || !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) return;
			try { m.Invoke(c, new[] { arg }); }
			catch (TargetInvocationException ex) { Report(ex.InnerException); }
		}

		public static void Report(Exception ex)
		{
			Log(ex.GetType().FullName + ": " + ex.Message + "\n" + ex.StackTrace);
		}

		internal static void SerializationDefaults(Component c)
		{
			foreach (FieldInfo f in Cloner.Fields(c.GetType(), false))
			{
				if (f.GetValue(c) != null) continue;
				if (f.FieldType == typeof(string)) f.SetValue(c, "");
				else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
			}
		}

		internal static void AwakeComponent(Component c)
		{
			if (c is MonoBehaviour mb && !mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (c is Behaviour b && b.enabled) Call(c, "OnEnable");
		}

		/// <summary>Awake and OnEnable for the components of a tree that has just become active.</summary>
		internal static void Awaken(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) if (!c.destroyed) AwakeComponent(c);
			foreach (Transform ch in go.transform.children.ToArray()) Awaken(ch.gameObject);
		}

		internal static void Disable(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && mb.awoken && mb.enabled)
				{
					mb.routines.Clear();
					Call(mb, "OnDisable");
				}
			foreach (Transform ch in go.transform.children.ToArray()) if (ch.gameObject.activeSelf) Disable(ch.gameObject);
		}

		internal static IEnumerable<Transform> Roots() { return roots.ToArray(); }

		/// <summary>Every object of the scene, parents before children, in sibling order.</summary>
		public static List<GameObject> AllObjects()
		{
			List<GameObject> r = new List<GameObject>();
			foreach (Transform t in roots.ToArray()) Walk(t, r);
			return r;
		}
		static void Walk(Transform t, List<GameObject> r)
		{
			r.Add(t.gameObject);
			foreach (Transform ch in t.children) Walk(ch, r);
		}

		static List<MonoBehaviour> Live()
		{
			List<MonoBehaviour> r = new List<MonoBehaviour>();
			foreach (GameObject g in AllObjects())
				if (g.activeInHierarchy && !g.destroyed)
					foreach (Component c in g.components)
						if (c is MonoBehaviour mb && !mb.destroyed) r.Add(mb);
			return r;
		}

		/// <summary>One frame: Start, Update, Invoke, coroutines, LateUpdate, the destroys due, then OnGUI.</summary>
		public static void Frame()
		{
			// Each frame moves game time on by the fixed Step scaled by Time.timeScale, and
			// realtimeSinceStartup by Step alone, whereas Unity measures both from the wall clock.
			Time.deltaTime = Step * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += Step;
			FrameCount++;
			foreach (MonoBehaviour mb in Live())
				if (mb.enabled && !mb.started && !mb.destroyed)
				{
					mb.started = true;
					Call(mb, "Start");
				}
			Triggers();
			foreach (MonoBehaviour mb in Live()) if (mb.enabled && mb.started && !mb.destroyed) Call(mb, "Update");
			foreach (MonoBehaviour mb in Live()) RunInvokes(mb);
			foreach (MonoBehaviour mb in Live()) RunRoutines(mb);
			foreach (MonoBehaviour mb in Live()) if (mb.enabled && mb.started && !mb.destroyed) Call(mb, "LateUpdate");
			foreach (KeyValuePair<Object, float> d in toDestroy.ToArray())
				if (d.Value <= Time.time)
				{
					toDestroy.Remove(d);
					DestroyNow(d.Key);
				}
			GUI.BeginFrame();
			// OnGUI runs once per frame here, between BeginFrame and EndFrame, whereas Unity calls
			// it several times a frame, once for layout and once for each event.
			foreach (MonoBehaviour mb in Live()) if (mb.enabled && mb.started && !mb.destroyed) Call(mb, "OnGUI");
			GUI.EndFrame();
			Input.EndFrame();
			foreach (AsyncOperation op in loads.ToArray())
			{
				if (op.progress < 1) { op.progress = 1; continue; }
				loads.Remove(op);
				LoadScene(op.scene);
				op.isDone = true;
			}
		}

		/// <summary>OnTriggerStay, to both sides, for each enabled trigger collider and each other collider whose box overlaps it.</summary>
		static void Triggers()
		{
			// Overlaps are tested on the collider boxes alone and need no Rigidbody, whereas Unity
			// sends trigger messages only when one of the two colliders has a Rigidbody attached.
			List<Collider> all = new List<Collider>();
			foreach (GameObject g in AllObjects()) if (g.activeInHierarchy) all.AddRange(g.GetComponents<Collider>());
			foreach (Collider t in all)
				if (t.enabled && t.isTrigger)
					foreach (Collider o in all)
						if (o.enabled && !o.isTrigger && o.gameObject != t.gameObject && t.Overlaps(o))
						{
							// Only OnTriggerStay is sent from here, with no OnTriggerEnter or
							// OnTriggerExit, which Unity sends when an overlap begins and when it
							// ends.
							t.gameObject.SendMessage("OnTriggerStay", o);
							o.gameObject.SendMessage("OnTriggerStay", t);
						}
		}

		static void RunInvokes(MonoBehaviour mb)
		{
			foreach (Invocation inv in mb.invokes.ToArray())
			{
				if (inv.at > Time.time || !mb.invokes.Contains(inv)) continue;
				if (inv.rate < 0) mb.invokes.Remove(inv);
				else inv.at += Math.Max(inv.rate, 1e-4f);
				MethodInfo m = Find(mb.GetType(), inv.method);
				if (m == null) continue;
				try { m.Invoke(mb, null); }
				catch (TargetInvocationException ex) { Report(ex.InnerException); }
				if (mb.destroyed) return;
			}
		}

		static void RunRoutines(MonoBehaviour mb)
		{
			foreach (Routine r in mb.routines.ToArray())
				if (mb.routines.Contains(r) && r.frame != FrameCount && Ready(r)) Advance(r);
		}

		static bool Ready(Routine r)
		{
			switch (r.wait)
			{
				case null: return true;
				case WaitForSeconds _: return Time.time >= r.waitUntil;
				case Coroutine c: return c.done;
				case WWW w: return w.isDone;
				case AsyncOperation a: return a.isDone;
				default: return true;
			}
		}

		/// <summary>Runs a coroutine until its next yield.</summary>
		internal static void Advance(Routine r)
		{
			while (r.stack.Count > 0)
			{
				IEnumerator e = r.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex)
				{
					Report(ex);
					Finish(r);
					return;
				}
				if (!more)
				{
					r.stack.Pop();
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator nested)
				{
					r.stack.Push(nested);
					continue;
				}
				r.wait = y;
				r.frame = FrameCount;
				if (y is WaitForSeconds w) r.waitUntil = Time.time + w.seconds;
				// A yielded value that is not null and not one of the handled types counts as
				// ready, so yielding 0 or any other object resumes within the same frame, whereas
				// Unity waits one frame for it.
				if (Ready(r) && y != null && !(y is WaitForSeconds)) continue;
				return;
			}
			Finish(r);
		}

		static void Finish(Routine r)
		{
			r.handle.done = true;
			r.owner.routines.Remove(r);
		}

		internal static void DestroyLater(Object o, float t) { if (o != null) toDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }

		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.destroyed) return;
			if (o is GameObject go)
			{
				foreach (Transform ch in go.transform.children.ToArray()) DestroyNow(ch.gameObject);
				if (go.activeInHierarchy) Disable(go);
				foreach (Component c in go.components) { c.destroyed = true; Call(c, "OnDestroy"); }
				go.transform.Detach();
				go.destroyed = true;
			}
			else if (o is Component c)
			{
				if (c is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
				if (c is MonoBehaviour mb && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				Call(c, "OnDestroy");
			}
			else o.destroyed = true;
		}

		/// <summary>A fresh start: every object gone, time at zero, no input.</summary>
		public static void Reset()
		{
			foreach (Transform t in roots.ToArray()) DestroyNow(t.gameObject);
			toDestroy.Clear();
			loads.Clear();
			Time.time = Time.realtimeSinceStartup = 0;
			Time.timeScale = 1;
			QuitRequested = false;
			LoadedScene = -1;
			GUI.PendingPress = null;
			GUI.PendingFieldIndex = -1;
			Input.EndFrame();
		}

		/// <summary>Builds scene i: objects not kept by DontDestroyOnLoad are destroyed first.</summary>
		public static void LoadScene(int i)
		{
			foreach (Transform t in roots.ToArray())
				if (!t.gameObject.keepOnLoad) DestroyNow(t.gameObject);
			toDestroy.Clear();
			LoadedScene = i;
			Scenes[i]();
		}
	}

	public static class Time
	{
		public static float deltaTime;
		public static float time;
		public static float timeScale = 1f;
		public static float realtimeSinceStartup;
	}
}
