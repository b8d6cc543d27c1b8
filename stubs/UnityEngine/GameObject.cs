// Stand-in for UnityEngine's GameObject: components, active state with Awake/OnEnable/OnDisable, tags/layers, SendMessage, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		// Live scene objects in creation order (prefab assets are not in it).
		internal static readonly List<GameObject> live = new List<GameObject>();
		// While > 0 (a scene is being built), Awake/OnEnable wait until the build is done.
		internal static int suspend;

		internal readonly List<Component> components = new List<Component>();
		internal readonly bool isAsset;
		internal bool dontDestroyOnLoad;
		bool _active;
		readonly Transform _transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool active)
		{
			this.name = name;
			_active = active;
			isAsset = EngineHost.assetDepth > 0;
			_transform = new Transform();
			_transform.go = this;
			components.Add(_transform);
			if (!isAsset) live.Add(this);
		}

		public Transform transform => _transform;
		public GameObject gameObject => this;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf => _active;
		public bool activeInHierarchy => !isAsset && !destroyed && ActiveChain;
		internal bool ActiveChain => _active && (_transform.parent == null || _transform.parent.go.ActiveChain);
		public bool CompareTag(string tag) => this.tag == tag;

		public void SetActive(bool value)
		{
			// On a destroyed object this silently does nothing, while Unity throws.
			if (_active == value || destroyed) return;
			bool was = activeInHierarchy;
			_active = value;
			if (was == activeInHierarchy) return;
			if (value) Activate(this);
			else Deactivate(this);
		}

		// Awake (once) and OnEnable for the behaviours of a subtree that became active.
		internal static void Activate(GameObject g)
		{
			if (suspend > 0) return;
			foreach (var c in g.components.ToArray())
				if (c is MonoBehaviour mb && g.activeInHierarchy) mb.OnActivate();
			foreach (var t in g._transform.children.ToArray())
				if (t.go._active) Activate(t.go);
		}

		internal static void Deactivate(GameObject g)
		{
			foreach (var c in g.components.ToArray())
				if (c is MonoBehaviour mb) mb.OnDeactivate();
			foreach (var t in g._transform.children.ToArray())
				if (t.go._active) Deactivate(t.go);
		}

		// A new hierarchy (Instantiate) or a finished scene build: run what is due.
		internal static void ActivateNew(GameObject root)
		{
			if (root.activeInHierarchy) Activate(root);
		}

		internal static void ActivateAll()
		{
			foreach (var g in live.ToArray())
				if (g.activeInHierarchy) Activate(g);
		}

		// ---- components ----
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (rt != null && !rt.IsAbstract && GetComponent(rt) == null) AddComponent(rt);
			var c = AddComponentRaw(type);
			if (c is MonoBehaviour mb && activeInHierarchy && suspend == 0) mb.OnActivate();
			return c;
		}

		internal Component AddComponentRaw(Type type)
		{
			if (type == typeof(Transform)) return _transform;
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour mb && !isAsset) MonoBehaviour.all.Add(mb);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (var c in components)
				if (c is T t) return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (var c in components)
				if (c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			var all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, list, includeInactive);
			return list.ToArray();
		}

		static void Collect<T>(GameObject g, List<T> list, bool includeInactive)
		{
			if (!includeInactive && !g.ActiveChain) return;
			foreach (var c in g.components)
				if (c is T t) list.Add(t);
			foreach (var child in g._transform.children)
				Collect(child.go, list, includeInactive);
		}

		// ---- messages ----
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed && MonoBehaviour.FindMessage(mb.GetType(), methodName) != null)
				{
					received = true;
					mb.Call(methodName, value);
				}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// The options argument is ignored here and a missing receiver is never reported, while
		/// Unity logs an error under RequireReceiver.
		/// </summary>
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			foreach (var t in _transform.children.ToArray())
				if (t.go.activeInHierarchy) t.go.BroadcastMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}

		// ---- find ----
		public static GameObject Find(string name)
		{
			foreach (var g in live)
				if (g.name == name && g.activeInHierarchy) return g;
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array here, or null from FindWithTag, while
		/// Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => live.FindAll(g => g.tag == tag && g.activeInHierarchy).ToArray();
		public static GameObject FindWithTag(string tag) => live.Find(g => g.tag == tag && g.activeInHierarchy);

		// ---- destroy ----
		internal void DestroyNow()
		{
			if (destroyed) return;
			if (activeInHierarchy) Deactivate(this);
			Teardown(this);
			_transform.SetParentRaw(null);
		}

		static void Teardown(GameObject g)
		{
			foreach (var t in g._transform.children.ToArray()) Teardown(t.go);
			foreach (var c in g.components.ToArray())
			{
				c.Teardown();
				c.destroyed = true;
			}
			g.destroyed = true;
			live.Remove(g);
		}
	}
}
