// Stand-in for the "Loom" main-thread dispatcher snippet: actions queued from any thread run in its Update after their delay; Current also hosts coroutines.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Loom : MonoBehaviour
{
	static Loom _current;

	// Each instance keeps its own queue, so a world torn down with its Loom leaves nothing behind.
	readonly object _lock = new object();
	readonly List<KeyValuePair<float, Action>> _queue = new List<KeyValuePair<float, Action>>();

	/// <summary>The dispatcher, made on first use and kept across scenes.</summary>
	public static Loom Current
	{
		get
		{
			Initialize();
			return _current;
		}
	}

	public static void Initialize()
	{
		if (_current == null)
		{
			GameObject go = new GameObject("Loom");
			DontDestroyOnLoad(go);
			_current = go.AddComponent<Loom>();
		}
	}

	/// <summary>Runs the action on the main thread in a coming frame.</summary>
	public static void QueueOnMainThread(Action action)
	{
		QueueOnMainThread(action, 0f);
	}

	/// <summary>Runs the action on the main thread once time (game seconds) has passed.</summary>
	public static void QueueOnMainThread(Action action, float time)
	{
		Loom loom = Current;
		lock (loom._lock)
			loom._queue.Add(new KeyValuePair<float, Action>(Time.time + time, action));
	}

	void Update()
	{
		List<Action> due = new List<Action>();
		lock (_lock)
		{
			for (int i = 0; i < _queue.Count; i++)
			{
				if (_queue[i].Key <= Time.time)
				{
					due.Add(_queue[i].Value);
					_queue.RemoveAt(i--);
				}
			}
		}
		// One failing action is reported and does not keep the others from running.
		foreach (Action action in due)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogError(e.ToString());
			}
		}
	}
}
