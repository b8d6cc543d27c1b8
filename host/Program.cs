// The start: the engine host's part. It points the settings at this machine, registers the scene
// builders and prefabs, loads the first scene, runs frames and reads commands from standard input.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

public static class Program
{
	const string Usage = "usage: Host [--api HOST:PORT] [--data ZIP|URL] [--save DIR] [--sample]\n" +
		"  --api   the game server (default: the server stand-in, started in this process)\n" +
		"  --data  the data zip (default: 1-2-4.zip beside the host, made from data/)\n" +
		"  --save  the folder for the profile (default: ./save)\n" +
		"  --sample  start the server client's sample scene (MyGame/IQExample) instead of the game";

	public static int Main(string[] args)
	{
		HostSettings settings;
		try
		{
			// Sample.Take sees the raw arguments first, and Parse reads what it returns. A bad
			// argument prints the message and the usage and exits with code 2.
			settings = HostSettings.Parse(Sample.Take(args));
		}
		catch (ArgumentException e)
		{
			Console.Error.WriteLine(e.Message);
			Console.Error.WriteLine(Usage);
			return 2;
		}

		IDisposable server = null;
		if (settings.Api == null)
		{
			// With no --api the server runs in this process. Its address comes back through the
			// out parameter, and the handle is disposed at exit.
			server = HostSettings.StartServer(out settings.Api);
			Console.WriteLine("host: server stand-in on " + settings.Api);
		}

		// Settings are applied and the scenes and prefabs registered before the first scene loads.
		settings.Apply();
		Scenes.RegisterAll();
		Prefabs.RegisterAll();
		UnityEngine.SceneManagement.SceneManager.LoadScene(Sample.Chosen ? Sample.Name : Scenes.First);

		var lines = new BlockingCollection<string>();
		// Console.ReadLine blocks, so a background thread reads and queues the lines without
		// keeping the process alive. End of input completes the queue.
		var reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
				lines.Add(line);
			lines.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		var commands = new Commands(true);
		while (!EngineHost.QuitRequested)
		{
			string line;
			// A waiting command always goes before a frame, one per pass. The loop ends on a quit
			// request, a false from Run, or input closed and drained.
			if (lines.TryTake(out line))
			{
				if (!commands.Run(line))
					break;
			}
			else if (lines.IsCompleted)
				break;
			else
				commands.Frame();
		}

		if (server != null)
			server.Dispose();
		return 0;
	}
}
