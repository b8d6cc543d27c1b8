// Stand-in for UnityEngine's MonoBehaviour: messages found by name (reflection, cached per type), lifecycle, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's MonoBehaviour, this stub has no print helper, useGUILayout or runInEditMode.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		// Live behaviours in creation order (the frame loop walks it).
		internal static readonly List<MonoBehaviour> all = new List<MonoBehaviour>();
		internal bool awoken, started, enabledCalled;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		// ---- messages ----
		static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

		// The most-derived declaration of a method with that name and at most one parameter, private included.
		internal static MethodInfo FindMessage(Type type, string name)
		{
			if (messageCache.TryGetValue((type, name), out var found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) { found = m; break; }
			messageCache[(type, name)] = found;
			return found;
		}

		internal object Call(string name, object arg = null)
		{
			var m = FindMessage(GetType(), name);
			if (m == null) return null;
			var ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new[] { arg == null && pt.IsValueType ? Activator.CreateInstance(pt) : arg };
			}
			try
			{
				return m.Invoke(this, args);
			}
			catch (TargetInvocationException e)
			{
				EngineHost.Report(e.InnerException ?? e);
			}
			catch (ArgumentException e)
			{
				EngineHost.Report(e);
			}
			return null;
		}

		// ---- lifecycle ----
		internal void OnActivate()
		{
			if (destroyed) return;
			if (!awoken)
			{
				awoken = true;
				Call("Awake");
				if (destroyed || !go.activeInHierarchy) return;
			}
			if (enabled && !enabledCalled)
			{
				enabledCalled = true;
				Call("OnEnable");
			}
		}

		internal void OnDeactivate()
		{
			if (enabledCalled)
			{
				enabledCalled = false;
				Call("OnDisable");
			}
			StopAllCoroutines();
		}

		internal override void OnEnabledChanged()
		{
			if (go == null || !go.activeInHierarchy || GameObject.suspend > 0) return;
			if (enabled) OnActivate();
			else if (enabledCalled)
			{
				enabledCalled = false;
				Call("OnDisable");
			}
		}

		internal void DoStart()
		{
			started = true;
			if (Call("Start") is IEnumerator routine) StartCoroutine(routine);
		}

		internal override void Teardown()
		{
			if (enabledCalled)
			{
				enabledCalled = false;
				Call("OnDisable");
			}
			if (awoken) Call("OnDestroy");
			StopAllCoroutines();
			CancelInvoke();
			all.Remove(this);
		}

		// ---- coroutines ----
		public Coroutine StartCoroutine(IEnumerator routine) => StartRoutine(routine, null);

		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

		public Coroutine StartCoroutine(string methodName, object value)
		{
			if (FindMessage(GetType(), methodName) == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Call(methodName, value) is IEnumerator routine ? StartRoutine(routine, methodName) : null;
		}

		Coroutine StartRoutine(IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (go == null || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutine.Start(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (var c in coroutines.ToArray())
				if (c.method == methodName) c.Stop();
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (var c in coroutines.ToArray())
				if (c.routine == routine) c.Stop();
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.owner == this) routine.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (var c in coroutines.ToArray()) c.Stop();
		}

		// ---- Invoke ----
		sealed class Pending
		{
			public MonoBehaviour target;
			public string method;
			public double at;
			public float repeat;
			public int frame;
		}

		static readonly List<Pending> invokes = new List<Pending>();

		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invokes.Add(new Pending { target = this, method = methodName, at = Time.timeExact + time, repeat = repeatRate, frame = Time.frameCount });
		}

		public void CancelInvoke() => invokes.RemoveAll(p => p.target == (object)this);
		public void CancelInvoke(string methodName) => invokes.RemoveAll(p => p.target == (object)this && p.method == methodName);
		public bool IsInvoking(string methodName) => invokes.Exists(p => p.target == (object)this && p.method == methodName);

		internal static void RunInvokes()
		{
			foreach (var p in invokes.ToArray())
			{
				if (!invokes.Contains(p) || p.frame >= Time.frameCount || Time.timeExact < p.at - 1e-6) continue;
				if (p.repeat > 0f) p.at += p.repeat;
				else invokes.Remove(p);
				if (FindMessage(p.target.GetType(), p.method) == null)
					Debug.LogError("Trying to Invoke method: " + p.target.GetType().Name + "." + p.method + " couldn't be called.");
				else p.target.Call(p.method);
			}
		}

		internal static void ClearInvokes() => invokes.Clear();

		// ---- frame passes ----
		internal static void RunStarts()
		{
			foreach (var mb in all.ToArray())
				if (!mb.started && !mb.destroyed && mb.enabledCalled && mb.isActiveAndEnabled) mb.DoStart();
		}

		internal static void RunMessage(string message)
		{
			foreach (var mb in all.ToArray())
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) mb.Call(message);
		}
	}
}
