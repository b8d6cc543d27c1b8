// Stand-in for UnityEngine's Object: Unity null, Instantiate (hierarchy clone with reference remapping), Destroy at frame end, DontDestroyOnLoad, FindObjectsOfType.
#pragma warning disable SYSLIB0050 // reads the [Serializable]/[NonSerialized] flags Unity's serializer honours
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Unity-style null checks treat a destroyed object as null in ==, the bool conversion and
	/// IsNull, and Destroy only queues the object until ProcessDestroyQueue calls DestroyImmediate
	/// at the end of a frame. Instantiate clones a GameObject tree in two passes. CloneTree first
	/// builds every object and component and records each original with its copy in one map.
	/// CopyFields then copies the serializable fields, replacing each reference into the tree with
	/// its copy.
	/// </summary>
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		string _name = "";
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }
		public HideFlags hideFlags { get; set; }

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

		// ---- Destroy ----
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			if (obj is GameObject go) go.DestroyNow();
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (obj is Component c) c.DestroyComponent();
			else obj.destroyed = true;
		}

		// Called at the end of each frame: destroys what is due.
		internal static void ProcessDestroyQueue()
		{
			for (int i = 0; i < destroyQueue.Count; i++)
			{
				var e = destroyQueue[i];
				if (e.Value <= Time.time)
				{
					destroyQueue.RemoveAt(i--);
					DestroyImmediate(e.Key);
				}
			}
		}

		internal static void ClearDestroyQueue() => destroyQueue.Clear();

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			if (go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.dontDestroyOnLoad = true;
		}

		// ---- Find ----
		public static T FindObjectOfType<T>() where T : Object
		{
			var all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var result = new List<T>();
			foreach (var go in GameObject.live.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (go is T g) result.Add(g);
				foreach (var c in go.components)
					if (c is T t && !c.destroyed) result.Add(t);
			}
			return result.ToArray();
		}

		// ---- Instantiate ----
		public static Object Instantiate(Object original) => Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);

		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				// A plain Object is copied with MemberwiseClone in this stub, so its arrays, lists
				// and other reference fields stay shared with the original, unlike Unity, which
				// copies such an object through its serializer.
				var copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(src, map);
			root.name = src.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform))
					CopyFields(c, pair.Value, map);
			root.transform.position = position ?? src.transform.position;
			root.transform.rotation = rotation ?? src.transform.rotation;
			GameObject.ActivateNew(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, src.activeSelf);
			go.tag = src.tag;
			go.layer = src.layer;
			go.hideFlags = src.hideFlags;
			map[src] = go;
			Transform st = src.transform, t = go.transform;
			map[st] = t;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var nc = go.AddComponentRaw(c.GetType());
				if (c is Behaviour b) ((Behaviour)nc).SetEnabledRaw(b.enabled);
				map[c] = nc;
			}
			foreach (var child in st.children.ToArray())
			{
				var cc = CloneTree(child.gameObject, map);
				cc.transform.SetParentRaw(t);
			}
			return go;
		}

		// Copies the fields Unity would serialize (public or [SerializeField], not [NonSerialized] or readonly).
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		static FieldInfo[] SerializedFields(Type type)
		{
			if (fieldCache.TryGetValue(type, out var fields)) return fields;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null; t = t.BaseType)
			{
				if (t == typeof(object) || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object)) break;
				// Stand-in types (engine, plug-ins) keep their serialized state in private fields: copy all of it.
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (engine || (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType)) list.Add(f);
				}
			}
			fields = list.ToArray();
			fieldCache[type] = fields;
			return fields;
		}

		// A field type Unity's serializer keeps; other fields keep the clone's own initial value.
		static bool Serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == typeof(Object).Assembly) return true;
			return !t.IsAbstract && !t.IsGenericType && (t.Attributes & TypeAttributes.Serializable) != 0 && !(t.Namespace ?? "").StartsWith("System");
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
		{
			foreach (var f in SerializedFields(src.GetType()))
				f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
		}

		static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			Type type = v.GetType();
			if (depth > 10) return v;
			if (v is Array arr)
			{
				var na = Array.CreateInstance(type.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) na.SetValue(CloneValue(arr.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(type);
				foreach (var e in (IList)v) nl.Add(CloneValue(e, map, depth + 1));
				return nl;
			}
			if (type.Assembly == typeof(Object).Assembly) return v;
			if (type.IsValueType)
			{
				// v is a boxed copy: remap the references inside it in place.
				if ((type.Attributes & TypeAttributes.Serializable) != 0) CopyFields(v, v, map, depth + 1);
				return v;
			}
			if (Serializable(type))
			{
				object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(v, copy, map, depth + 1);
				return copy;
			}
			return v;
		}
	}
}
