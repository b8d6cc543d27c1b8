// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode): scenes are builders the host registers; the switch happens at the end of a frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Loads queue in pending and Process handles them in order, so an async load still waiting
	/// holds back any load queued after it. Switch destroys root objects not marked
	/// dontDestroyOnLoad and then runs the registered builder. Every load here is single-mode.
	/// </summary>
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal string _name;
		internal int _buildIndex;

		public string name => _name ?? "";
		public int buildIndex => _buildIndex;
	}

	public static class SceneManager
	{
		sealed class Request
		{
			public string name;
			public AsyncOperation op;
			public int readyFrame;
		}

		internal static readonly List<KeyValuePair<string, Action>> registry = new List<KeyValuePair<string, Action>>();
		static readonly List<Request> pending = new List<Request>();
		static Scene active = new Scene { _buildIndex = -1 };

		public static Scene GetActiveScene() => active;

		public static void LoadScene(string sceneName) => Enqueue(sceneName, null);

		public static AsyncOperation LoadSceneAsync(string sceneName) => Enqueue(sceneName, new AsyncOperation());

		static AsyncOperation Enqueue(string sceneName, AsyncOperation op)
		{
			if (registry.FindIndex(p => p.Key == sceneName) < 0)
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			pending.Add(new Request { name = sceneName, op = op });
			return op;
		}

		// End of frame: a plain load switches now; an async one reaches 0.9, then switches on a later frame once activation is allowed.
		internal static void Process()
		{
			foreach (var r in pending.ToArray())
			{
				if (r.op != null)
				{
					if (r.op.progress < 0.9f)
					{
						r.op.progress = 0.9f;
						r.readyFrame = Time.frameCount;
						break;
					}
					if (!r.op.allowSceneActivation || r.readyFrame >= Time.frameCount) break;
				}
				pending.Remove(r);
				Switch(r.name);
				if (r.op != null)
				{
					r.op.progress = 1f;
					r.op.isDone = true;
				}
			}
		}

		static void Switch(string sceneName)
		{
			foreach (var g in GameObject.live.ToArray())
				if (!g.destroyed && g.transform.parent == null && !g.dontDestroyOnLoad) g.DestroyNow();
			int index = registry.FindIndex(p => p.Key == sceneName);
			active = new Scene { _name = sceneName, _buildIndex = index };
			Time.levelLoadTime = Time.timeExact;
			GameObject.suspend++;
			try
			{
				registry[index].Value();
			}
			catch (Exception e)
			{
				EngineHost.Report(e);
			}
			finally
			{
				GameObject.suspend--;
			}
			GameObject.ActivateAll();
		}

		internal static void Reset()
		{
			registry.Clear();
			pending.Clear();
			active = new Scene { _buildIndex = -1 };
		}
	}
}
