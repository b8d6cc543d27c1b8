using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using BriraVel;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class DataTests
{
	public DataTests()
	{
		TestReset.Run();
	}

	// The zip the host's build makes of data/, copied beside the tests.
	static readonly string Zip = new Uri(Path.Combine(AppContext.BaseDirectory, "1-2-4.zip")).AbsoluteUri;

	// A failed download reports -1 and is retried after five seconds, so data put in place later
	// still loads.
	[Fact]
	public void FailedDownloadIsRetried()
	{
		string save = Begin(new Uri(Path.Combine(AppContext.BaseDirectory, "missing.zip")).AbsoluteUri);
		try
		{
			DataManager.LoadData();

			Assert.True(RunUntil(() => DataManager.LoadingProgress == -1f));
			Assert.False(DataManager.DataLoaded);

			DataManager.DataUrl = Zip;
			Assert.True(RunUntil(() => DataManager.DataLoaded));
		}
		finally
		{
			End(save);
		}
	}

	static string Begin(string url)
	{
		EngineHost.Reset();
		string save = Path.Combine(Path.GetTempPath(), "DataTests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(save);
		Application.persistentDataPath = save;
		DataManager.DataUrl = url;
		return save;
	}

	static void End(string save)
	{
		DataManager.Destroy();
		EngineHost.Reset();
		Directory.Delete(save, true);
	}

	// The download runs on a background task, so frames are driven against the wall clock too.
	static bool RunUntil(Func<bool> done)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done() && clock.Elapsed.TotalSeconds < 20)
		{
			EngineHost.Frame();
			Thread.Sleep(1);
		}
		return done();
	}
}
