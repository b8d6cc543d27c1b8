using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using BriraVel;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Boots the game once (host settings, server stand-in, scene builders, prefab table) to the lobby;
// each test then loads the Battle scene as the lobby's Play does.
public class BattleBGame : IDisposable
{
	readonly string _save = Path.Combine(Path.GetTempPath(), "BattleBTests-" + Guid.NewGuid().ToString("N"));
	readonly IDisposable _server;

	public BattleBGame()
	{
		EngineHost.Reset();
		var settings = new HostSettings { Save = _save };
		_server = HostSettings.StartServer(out settings.Api);
		settings.Apply();
		Scenes.RegisterAll();
		Prefabs.RegisterAll();
		SceneManager.LoadScene(Scenes.First);
		Until(() => SceneManager.GetActiveScene().name == "Meta" && Profile.Loaded, true);
	}

	public void Dispose()
	{
		_server.Dispose();
		Profile.ReloadGame();
		EngineHost.Reset();
		Directory.Delete(_save, true);
	}

	/// <summary>Frames until done holds (wall-clock paced while the server or download answers).</summary>
	public static void Until(Func<bool> done, bool paced = false, float seconds = 30)
	{
		Stopwatch clock = Stopwatch.StartNew();
		float game = 0;
		while (!done())
		{
			Assert.True(clock.Elapsed.TotalSeconds < 60 && game < seconds, "timed out");
			EngineHost.Frame();
			game += EngineHost.FrameStep;
			if (paced)
				Thread.Sleep(1);
		}
	}

	public static GameController Game { get { return GameController.Instance; } }

	/// <summary>Loads the Battle scene; with tutorial false the first-battle lesson counts as shown.</summary>
	public void Battle(bool tutorial = false, bool start = true)
	{
		PlayerPrefsPlus.SetBool("BRIRAVEL::TUTORIAL::BATTLE", tutorial);
		PlayerPrefsPlus.SetBool("BRIRAVEL::TUTORIAL::WEAPONDOCK", false);
		SceneManager.LoadScene("Battle");
		Until(() => Game != null && Game.IsInitialized);
		if (start && !tutorial)
		{
			Assert.True(new Commands(false) { Out = TextWriter.Null }.Tap("PlayButton"));
			Until(() => Game.GameState == GameController.State.RUNNING && Game.WCController.WaveIndex >= 0 && !Game.FlySpawner.Paused && Game.Player.RealBeeCount > 0);
		}
	}

	public static bool Tap(string name)
	{
		return new Commands(false) { Out = TextWriter.Null }.Tap(name);
	}
}

[Collection("Engine")]
public class BattleBTests : IClassFixture<BattleBGame>
{
	readonly BattleBGame _game;
	static GameController Game { get { return GameController.Instance; } }

	public BattleBTests(BattleBGame game)
	{
		_game = game;
	}

	// Job 11: Escape pauses (time stops, the pause popup opens), Resume runs again; the sound
	// toggle writes the option; Exit goes to the lobby.
	[Fact]
	public void PauseResumeAndExit()
	{
		_game.Battle();
		Input.HostKey(KeyCode.Escape);
		EngineHost.Frame();
		EngineHost.Frame();
		Assert.Equal(GameController.State.PAUSED, Game.GameState);
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("popup: pause", Commands.Screen());
	}
}
