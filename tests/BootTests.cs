using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using BriraVel;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("Engine")]
public class BootTests
{
	public BootTests()
	{
		TestReset.Run();
	}

	// The host's first scene leads to Bootstrap, whose LoadingScreen loads the profile, the data
	// (the zip built from data/, with its texts) and the server time, then fades to the lobby.
	[Fact]
	public void BootReachesTheLobby()
	{
		string save = Path.Combine(Path.GetTempPath(), "BootTests-" + Guid.NewGuid().ToString("N"));
		EngineHost.Reset();
		var settings = new HostSettings { Save = save };
		IDisposable server = HostSettings.StartServer(out settings.Api);
		try
		{
			settings.Apply();
			Scenes.RegisterAll();
			Prefabs.RegisterAll();
			SceneManager.LoadScene(Scenes.First);

			Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "Meta" && PopUpGUIController.Instance != null));
			Assert.NotNull(LifetimeObject.Instance);
			Assert.True(Profile.Loaded);
			Assert.True(DataManager.DataLoaded);
			Assert.Equal("Defeat", Localizator.GetValueByKey("defeat"));
			Assert.Contains("PlayButton", Commands.Screen());
		}
		finally
		{
			server.Dispose();
			Profile.ReloadGame();
			EngineHost.Reset();
			PlayerPrefs.FilePath = null;
			Directory.Delete(save, true);
		}
	}

	// The download and the server answers run on background tasks, so frames follow the wall clock.
	static bool RunUntil(Func<bool> done)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done() && clock.Elapsed.TotalSeconds < 30)
		{
			EngineHost.Frame();
			Thread.Sleep(1);
		}
		return done();
	}
}
