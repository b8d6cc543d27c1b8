using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using BriraVel;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one static world, so no two tests may drive it at the same time (a test
// class outside the "Engine" collection would otherwise run beside them).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game started as the host starts it (its scene builders and prefab table, the server
/// stand-in in this process, a fresh save folder), run to the lobby, then driven by the host's
/// commands. Keeping the save folder lets a second game load what the first one saved.
/// </summary>
public sealed class MetaGame : IDisposable
{
	public readonly Commands Host = new Commands(false) { Out = new StringWriter() };
	public readonly string Save;
	readonly IDisposable _server;
	readonly bool _keepSave;

	public MetaGame(string save = null)
	{
		_keepSave = save != null;
		Save = save ?? Path.Combine(Path.GetTempPath(), "MetaGame-" + Guid.NewGuid().ToString("N"));
		TestReset.Restart();
		_server = Start(Save);
		Reach("Meta");
	}

	/// <summary>Starts the game as the host does, with its own server stand-in; returns the server.</summary>
	public static IDisposable Start(string save)
	{
		var settings = new HostSettings { Save = save };
		IDisposable server = HostSettings.StartServer(out settings.Api);
		settings.Apply();
		Scenes.RegisterAll();
		Prefabs.RegisterAll();
		SceneManager.LoadScene(Scenes.First);
		return server;
	}

	public static bool InScene(string name)
	{
		return SceneManager.GetActiveScene().name == name && PopUpGUIController.Instance != null;
	}

	/// <summary>Waits for the scene, then as long as a player would look before tapping.</summary>
	public void Reach(string scene)
	{
		Assert.True(Until(() => InScene(scene)), "scene " + scene + " did not load");
		Host.Wait(0.5f);
	}

	/// <summary>Runs the command lines; returns what the last "screen" showed.</summary>
	public string Run(params string[] lines)
	{
		string screen = null;
		foreach (string line in lines)
		{
			if (line == "screen")
				screen = Commands.Screen();
			else
				Host.Run(line);
		}
		return screen;
	}

	public string OpenPopup
	{
		get { return Commands.Screen().Split('\n')[1].Substring("popup: ".Length).Trim(); }
	}

	/// <summary>Frames paced to the wall clock, for answers that come from other threads.</summary>
	public bool Until(Func<bool> done, float seconds = 60f)
	{
		// Game time runs at most five times the clock: the client's server timeouts are game time,
		// so a slow first answer (a cold server) is not taken for a server gone offline. A time
		// sync that is lost is asked again after 30 s.
		Stopwatch clock = Stopwatch.StartNew();
		double game = 0;
		while (!done() && clock.Elapsed.TotalSeconds < seconds && !EngineHost.QuitRequested)
		{
			Host.Frame();
			game += EngineHost.FrameStep;
			Thread.Sleep(Math.Max(1, (int)(game * 1000 / 5 - clock.ElapsedMilliseconds)));
		}
		return done();
	}

	public void Dispose()
	{
		_server.Dispose();
		Profile.ReloadGame();
		EngineHost.Reset();
		if (!_keepSave && Directory.Exists(Save))
			Directory.Delete(Save, true);
	}
}
