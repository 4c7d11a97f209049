// Stand-in for the Unity engine (not Unity's code): Object, Component, GameObject and Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{

	/// <summary>
	/// Imitates Unity's Object, Component, Behaviour and GameObject. Instantiate here copies by
	/// reflecting over fields through Cloner, so what a copy shares with its original follows these
	/// rules and not Unity's serializer.
	/// </summary>
	public class Object
	{
		string objName;
		internal bool destroyed;

		public virtual string name { get { return objName; } set { objName = value; } }

		public static implicit operator bool(Object o) { return !IsNull(o); }
		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object o) { Engine.DestroyLater(o, 0); }
		public static void Destroy(Object o, float t) { Engine.DestroyLater(o, t); }
		public static void DestroyImmediate(Object o) { Engine.DestroyNow(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			// Unlike Unity, which applies DontDestroyOnLoad only to root objects and warns for
			// others, this marks the root of whatever hierarchy the object sits in.
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type t)
		{
			// Only components are searched, so typeof(GameObject) finds nothing here, whereas
			// Unity's FindObjectOfType returns a GameObject for it.
			foreach (GameObject go in Engine.AllObjects())
				if (go.activeInHierarchy)
				{
					Component c = go.GetComponent(t);
					if (c != null) return c;
				}
			return null;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			// The copy is passed to Engine.Awaken before it gets its parent, whereas Unity creates
			// it already under the parent.
			T copy = Instantiate(original);
			Component c = copy as Component;
			GameObject go = copy as GameObject ?? c?.gameObject;
			go.transform.SetParent(parent, false);
			return copy;
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			GameObject go = copy as GameObject ?? (copy as Component)?.gameObject;
			if (go != null) { go.transform.position = position; go.transform.rotation = rotation; }
			return copy;
		}
		public static Object Instantiate(Object original)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) return Cloner.CopyAsset(original);
			GameObject copy = new Cloner().Copy(src);
			copy.name = src.name + "(Clone)";
			Engine.Awaken(copy);
			if (original is Component oc) return copy.GetComponent(oc.GetType());
			return copy;
		}
	}

	/// <summary>Deep copy of a GameObject tree; references into the tree point at the copies.</summary>
	class Cloner
	{
		readonly Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
		readonly List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();

		public static Object CopyAsset(Object o)
		{
			Object copy = (Object)Activator.CreateInstance(o.GetType());
			foreach (FieldInfo f in Fields(o.GetType(), true)) f.SetValue(copy, f.GetValue(o));
			copy.name = o.name + "(Clone)";
			return copy;
		}

		public GameObject Copy(GameObject src)
		{
			GameObject root = CopyTree(src, null);
			foreach (KeyValuePair<Component, Component> p in pairs)
			{
				bool engineType = p.Key.GetType().Assembly == typeof(Object).Assembly;
				// Unlike Unity's serializer, plain class instances and dictionaries in copied
				// fields are shared with the original rather than deep-copied. Delegates, which
				// Unity does not serialize, are copied and pointed at the cloned targets.
				foreach (FieldInfo f in Fields(p.Key.GetType(), engineType))
					f.SetValue(p.Value, Remap(f.GetValue(p.Key), f.FieldType));
			}
			return root;
		}

		GameObject CopyTree(GameObject src, Transform parent)
		{
			GameObject go = new GameObject(src.name, false);
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelfField = src.activeSelfField;
			map[src] = go;
			map[src.transform] = go.transform;
			Transform t = go.transform;
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			if (parent != null) t.SetParent(parent, false);
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component n = go.AddComponentRaw(c.GetType());
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform ch in src.transform.children) CopyTree(ch.gameObject, t);
			return go;
		}

		internal static IEnumerable<FieldInfo> Fields(Type t, bool all)
		{
			for (; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
					if (all ? f.GetCustomAttribute<EngineStateAttribute>() == null : (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null))
						yield return f;
				}
		}

		object Remap(object v, Type declared)
		{
			if (v == null) return null;
			if (map.TryGetValue(v, out object m)) return m;
			if (v is Delegate d) return RemapDelegate(d);
			if (v is Array a && !(v is string))
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), null), i);
				return n;
			}
			if (v is IList l && v.GetType().IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) n.Add(Remap(e, null));
				return n;
			}
			// Listeners added with AddListener carry over to the copy here, while Unity's
			// Instantiate copies only persistent listeners.
			if (v is Events.UnityEventBase ev) return ev.CopyWith(RemapDelegate);
			return v;
		}

		Delegate RemapDelegate(Delegate d)
		{
			if (d.Target != null && map.TryGetValue(d.Target, out object t))
				return Delegate.CreateDelegate(d.GetType(), t, d.Method);
			return d;
		}
	}

	/// <summary>Marks the stand-in's own bookkeeping fields, which Instantiate does not copy.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	class EngineStateAttribute : Attribute { }

	public class Component : Object
	{
		[EngineState] internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type t) { return go.GetComponent(t); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type t) { return go.GetComponentsInChildren(t, false); }
		public bool CompareTag(string t) { return go.tag == t; }
		public void SendMessage(string method) { go.SendMessage(method); }
	}

	public class Behaviour : Component
	{
		[EngineState] bool enabledField = true;
		public bool enabled
		{
			get { return enabledField; }
			set
			{
				if (enabledField == value) return;
				enabledField = value;
				if (go != null && go.activeInHierarchy) Engine.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public sealed class GameObject : Object
	{
		[EngineState] internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfField = true;
		internal bool keepOnLoad;
		/// <summary>A prefab or other asset: outside the scene, never active, its scripts not run.</summary>
		internal bool asset;
		/// <summary>
		/// A plain field accepts any string, while Unity's tag setter throws for a tag not defined
		/// in the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool awaken)
		{
			this.name = name;
			transform = AddComponentRaw(typeof(Transform)) as Transform;
			Engine.roots.Add(transform);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfField; } }
		public bool activeInHierarchy
		{
			get { return activeSelfField && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		internal void MakeAsset()
		{
			transform.Detach();
			foreach (GameObject g in GetComponentsInChildren<Transform>(true).Select(t => t.gameObject)) g.asset = true;
		}

		public void SetActive(bool value)
		{
			if (activeSelfField == value) return;
			bool before = activeInHierarchy;
			activeSelfField = value;
			if (!before && activeInHierarchy) Engine.Awaken(this);
			if (before && !activeInHierarchy) Engine.Disable(this);
		}

		public bool CompareTag(string t) { return tag == t; }

		internal Component AddComponentRaw(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			Engine.SerializationDefaults(c);
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			Component c = AddComponentRaw(t);
			if (activeInHierarchy) Engine.AwakeComponent(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type t)
		{
			foreach (Component c in components) if (!c.destroyed && t.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> r = new List<T>();
			foreach (Component c in components) if (!c.destroyed && c is T tc) r.Add(tc);
			return r.ToArray();
		}
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> r = new List<T>();
			foreach (Component c in GetComponentsInChildren(typeof(T), includeInactive)) r.Add((T)(object)c);
			return r.ToArray();
		}
		internal Component[] GetComponentsInChildren(Type t, bool includeInactive)
		{
			List<Component> r = new List<Component>();
			Collect(this, t, includeInactive, r);
			return r.ToArray();
		}
		static void Collect(GameObject g, Type t, bool inactive, List<Component> r)
		{
			if (!inactive && !g.activeInHierarchy) return;
			foreach (Component c in g.components) if (!c.destroyed && t.IsInstanceOfType(c)) r.Add(c);
			foreach (Transform ch in g.transform.children) Collect(ch.gameObject, t, inactive, r);
		}

		public void SendMessage(string method)
		{
			foreach (Component c in components.ToArray()) if (c is MonoBehaviour) Engine.Call(c, method);
		}
		public void SendMessage(string method, object value)
		{
			foreach (Component c in components.ToArray()) if (c is MonoBehaviour) Engine.Call(c, method, value);
		}

		public static GameObject Find(string path)
		{
			// Trimming '/' drops Unity's meaning of a leading slash, which limits the search to
			// root objects, so here "/Name" searches the whole hierarchy.
			string[] parts = path.Trim('/').Split('/');
			foreach (Transform root in Engine.Roots())
			{
				GameObject found = parts.Length == 1 ? FindByName(root, parts[0]) : FindByPath(root, parts, 0);
				if (found != null) return found;
			}
			return null;
		}
		static GameObject FindByName(Transform t, string name)
		{
			if (!t.gameObject.activeSelfField || t.gameObject.destroyed) return null;
			if (t.name == name) return t.gameObject;
			foreach (Transform ch in t.children)
			{
				GameObject g = FindByName(ch, name);
				if (g != null) return g;
			}
			return null;
		}
		static GameObject FindByPath(Transform t, string[] parts, int i)
		{
			if (!t.gameObject.activeSelfField || t.gameObject.destroyed || t.name != parts[i]) return null;
			if (i == parts.Length - 1) return t.gameObject;
			foreach (Transform ch in t.children)
			{
				GameObject g = FindByPath(ch, parts, i + 1);
				if (g != null) return g;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> r = new List<GameObject>();
			// An undefined tag gives an empty array here, while Unity throws.
			foreach (GameObject g in Engine.AllObjects()) if (g.activeInHierarchy && g.tag == tag) r.Add(g);
			return r.ToArray();
		}
	}
}
