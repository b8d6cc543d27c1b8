// What the engine's scene and prefab loading would do: objects with components whose serialized
// fields hold what a scene file would give them (empty arrays/lists/strings, serializable classes,
// and blank child objects for the art and UI references).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

// [Serializable] and [NonSerialized] are what Unity's serializer reads.
#pragma warning disable SYSLIB0050

public static class Build
{
	static readonly List<GameObject> _roots = new List<GameObject>();

	/// <summary>A scene object at the top; it stays inactive (no Awake yet) until ActivateRoots.</summary>
	public static GameObject Root(string name, Vector3 position = default(Vector3))
	{
		var go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = position;
		_roots.Add(go);
		return go;
	}

	/// <summary>Activates the roots made since the last call, in order, as a scene load would.</summary>
	public static void ActivateRoots()
	{
		var roots = _roots.ToArray();
		_roots.Clear();
		foreach (var go in roots)
			if (go != null)
				go.SetActive(true);
	}

	public static GameObject Child(GameObject parent, string name, Vector3 localPosition = default(Vector3))
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = localPosition;
		return go;
	}

	public static T Child<T>(GameObject parent, string name, Action<T> set = null) where T : Component
	{
		return Add(Child(parent, name), set);
	}

	/// <summary>
	/// Adds T (and what its RequireComponent names), gives its serialized fields their scene
	/// defaults, runs set, then gives each reference still empty a blank child of its type.
	/// </summary>
	public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
	{
		return (T)Add(go, typeof(T), c => { if (set != null) set((T)c); });
	}

	public static Component Add(GameObject go, Type type, Action<Component> set = null)
	{
		foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			foreach (Type t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
				if (t != null && !t.IsAbstract && go.GetComponent(t) == null)
					Add(go, t == typeof(Collider2D) ? typeof(CircleCollider2D) : t);

		// A fader tints the sprite on its object.
		if (type.Name == "SpriteFader" && go.GetComponent<tk2dBaseSprite>() == null)
			Add(go, typeof(tk2dSprite));

		Component c = go.GetComponent(type);
		if (c == null || c.GetType() != type)
			c = go.AddComponent(type);
		// the engine's and plug-ins' own components keep their defaults
		bool game = c.GetType().Assembly != typeof(GameObject).Assembly;
		if (game)
			Defaults(c, 0);
		if (set != null)
			set(c);
		if (game)
			Leaves(c);
		if ((c is tk2dBaseSprite || c is tk2dTextMesh) && go.GetComponent<Renderer>() == null)
			go.AddComponent<Renderer>();
		// a toggle's knob is a sprite dragged through its UI item
		var toggle = c as GUIToggle;
		if (toggle != null)
		{
			if (toggle.MinX == toggle.MaxX)
			{
				toggle.MinX = -0.5f;
				toggle.MaxX = 0.5f;
			}
			if (toggle.ToggleItem.GetComponent<tk2dBaseSprite>() == null)
				Add(toggle.ToggleItem.gameObject, typeof(tk2dSprite));
			toggle.ToggleItem.sendMessageTarget = go;
			toggle.ToggleItem.SendMessageOnDownMethodName = "OnDragStart";
			toggle.ToggleItem.SendMessageOnReleaseMethodName = "OnDragEnd";
		}
		// a UI item is pressed through its box
		if (c is tk2dUIItem && go.GetComponent<BoxCollider>() == null)
			go.AddComponent<BoxCollider>();
		return c;
	}

	/// <summary>A tk2dUIItem whose click calls method on target, with a box to press.</summary>
	public static tk2dUIItem Button(GameObject parent, string name, GameObject target, string method, Vector3 localPosition = default(Vector3))
	{
		var go = Child(parent, name, localPosition);
		return Clickable(go, target, method);
	}

	public static tk2dUIItem Clickable(GameObject go, GameObject target, string method)
	{
		var item = Add<tk2dUIItem>(go, i =>
		{
			i.sendMessageTarget = target;
			i.SendMessageOnClickMethodName = method ?? "";
		});
		return item;
	}

	// ---- serialized field defaults ----

	static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

	static FieldInfo[] Serialized(Type type)
	{
		FieldInfo[] fields;
		if (_fields.TryGetValue(type, out fields))
			return fields;
		var list = new List<FieldInfo>();
		for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !typeof(Delegate).IsAssignableFrom(f.FieldType) &&
					(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
					list.Add(f);
		_fields[type] = fields = list.ToArray();
		return fields;
	}

	// Unity's serializer never leaves these null: strings, arrays, lists, [Serializable] classes.
	static void Defaults(object o, int depth)
	{
		if (depth > 4)
			return;
		foreach (var f in Serialized(o.GetType()))
		{
			Type ft = f.FieldType;
			if (f.GetValue(o) != null)
			{
				if (!ft.IsValueType && IsSerializableClass(ft) && depth < 4)
					Defaults(f.GetValue(o), depth + 1);
				continue;
			}
			if (ft == typeof(string))
				f.SetValue(o, "");
			else if (ft.IsArray && ft.GetArrayRank() == 1)
				f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
			else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
				f.SetValue(o, Activator.CreateInstance(ft));
			else if (IsSerializableClass(ft) && ft != o.GetType())
			{
				object v = Activator.CreateInstance(ft);
				Defaults(v, depth + 1);
				f.SetValue(o, v);
			}
		}
	}

	static bool IsSerializableClass(Type t)
	{
		return t.IsClass && !t.IsAbstract && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Object).IsAssignableFrom(t) &&
			!(t.Namespace ?? "").StartsWith("System") && !t.IsGenericType && t.GetConstructor(Type.EmptyTypes) != null;
	}

	// Art and UI parts a scene would hold: blank objects of the engine's and 2D Toolkit's kinds.
	static readonly string[] _leafKinds =
	{
		"Renderer", "Collider", "Collider2D", "tk2dBaseSprite", "tk2dTextMesh", "tk2dUIItem", "tk2dUIMask",
		"tk2dSpriteFromTexture", "tk2dSpriteAnimator", "tk2dCameraAnchor", "ParticleSystem", "AudioSource", "Rigidbody2D",
		"Animator", "Animation",
		// the game's own widgets, which hold only such parts
		"GUICarousel", "GUIToggle", "SpriteFader", "TransformPositionTweener", "RoyalStatusPlayerUI", "ProfileStats",
		"WeeklyChallengeWeeklyReward", "WeeklyChallengeCurrentRecordUI", "FBLoginRewardInit", "BeeSpriteController",
		"WeaponInstantUpgradeGUI", "WeaponPropertyUpgradeUI", "WeaponInfoUI", "WeaponUnlockedPopup",
	};

	static bool IsLeaf(Type t)
	{
		for (Type b = t; b != null; b = b.BaseType)
			if (Array.IndexOf(_leafKinds, b.Name) >= 0)
				return true;
		return false;
	}

	static int _leafDepth;

	static void Leaves(Component c)
	{
		if (_leafDepth > 4)
			return;
		_leafDepth++;
		try
		{
			LeavesOf(c);
		}
		finally
		{
			_leafDepth--;
		}
	}

	static void LeavesOf(Component c)
	{
		foreach (var f in Serialized(c.GetType()))
		{
			Type ft = f.FieldType;
			if (!typeof(Object).IsAssignableFrom(ft) || (Object)f.GetValue(c) != null)
				continue;
			if (ft == typeof(GameObject))
				f.SetValue(c, Child(c.gameObject, f.Name));
			else if (ft == typeof(Transform))
				f.SetValue(c, Child(c.gameObject, f.Name).transform);
			else if (IsLeaf(ft) && !ft.IsAbstract)
			{
				var child = Child(c.gameObject, f.Name);
				f.SetValue(c, Add(child, ft));
			}
		}
	}
}
