// Stand-in for the Unity player loop (host API, not Unity API): runs frames, sends focus changes, holds the scene and Resources registries, resets state for tests.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		// Seconds of unscaled time per frame.
		public static float FrameStep = 1f / 30f;
		public static bool QuitRequested;
		// Where Debug writes; null silences it.
		public static TextWriter LogOut = Console.Error;
		// Exceptions thrown by game code during messages and coroutines (logged, then the frame goes on, as in Unity).
		public static readonly List<Exception> Exceptions = new List<Exception>();

		internal static int assetDepth;

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogException(e);
		}

		// One frame, in Unity's order.
		public static void Frame()
		{
			Time.Advance(FrameStep);
			Input.NewFrame();
			MonoBehaviour.RunStarts();
			MonoBehaviour.RunMessage("Update");
			Coroutine.RunPass(false);
			MonoBehaviour.RunInvokes();
			Physics2D.Step();
			MonoBehaviour.RunMessage("LateUpdate");
			Coroutine.RunPass(true);
			SceneManager.Process();
			Object.ProcessDestroyQueue();
		}

		public static void Run(float seconds)
		{
			double end = Time.unscaledExact + seconds - 1e-6;
			while (Time.unscaledExact < end && !QuitRequested) Frame();
		}

		// The player leaves the app (focused false: focus lost, then paused) or comes back (resumed, then focused).
		public static void Focus(bool focused)
		{
			if (focused) SendToAll("OnApplicationPause", false);
			SendToAll("OnApplicationFocus", focused);
			if (!focused) SendToAll("OnApplicationPause", true);
		}

		static void SendToAll(string message, bool arg)
		{
			foreach (var mb in MonoBehaviour.all.ToArray())
				if (mb.awoken && !mb.destroyed && mb.isActiveAndEnabled) mb.Call(message, arg);
		}

		public static void RegisterScene(string name, Action build)
		{
			SceneManager.registry.RemoveAll(p => p.Key == name);
			SceneManager.registry.Add(new KeyValuePair<string, Action>(name, build));
		}

		public static void RegisterResource(string path, Func<Object> make)
		{
			Resources.registry[path] = make;
			Resources.loaded.Remove(path);
		}

		// Builds a prefab asset: objects made inside are outside the scene and get no messages until instantiated.
		public static Object MakeAsset(Func<Object> make)
		{
			assetDepth++;
			try
			{
				return make();
			}
			finally
			{
				assetDepth--;
			}
		}

		// Destroys everything and clears registries, scene, time and pending work.
		public static void Reset()
		{
			// Teardown may create new objects (a Loom queue, say): destroy until none is left.
			for (int pass = 0; pass < 10 && GameObject.live.Exists(g => !g.destroyed); pass++)
				foreach (var g in GameObject.live.ToArray())
					if (!g.destroyed && g.transform.parent == null) g.DestroyNow();
			GameObject.live.Clear();
			MonoBehaviour.all.Clear();
			MonoBehaviour.ClearInvokes();
			Coroutine.Clear();
			Object.ClearDestroyQueue();
			SceneManager.Reset();
			Resources.registry.Clear();
			Resources.loaded.Clear();
			Time.Reset();
			Input.Clear();
			Exceptions.Clear();
			QuitRequested = false;
		}
	}
}
