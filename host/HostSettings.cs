// The host's arguments: where the game server, the data zip and the saved profile are.
using System;
using System.IO;
using UnityEngine;

public class HostSettings
{
	/// <summary>HOST:PORT of the game server; null starts the server stand-in in this process.</summary>
	public string Api;
	/// <summary>URL (or path) of the data zip DataManager downloads.</summary>
	public string Data = Path.Combine(AppContext.BaseDirectory, "1-2-4.zip");
	/// <summary>Folder of the PlayerPrefs file and Application.persistentDataPath.</summary>
	public string Save = Path.Combine(Environment.CurrentDirectory, "save");

	public static HostSettings Parse(string[] args)
	{
		var s = new HostSettings();
		for (int i = 0; i < args.Length; i++)
		{
			string value = i + 1 < args.Length ? args[i + 1] : null;
			switch (args[i])
			{
				case "--api": s.Api = Need(args[i], value); i++; break;
				case "--data": s.Data = Need(args[i], value); i++; break;
				case "--save": s.Save = Need(args[i], value); i++; break;
				default: throw new ArgumentException("unknown argument: " + args[i]);
			}
		}
		if (s.Api != null && s.Api.IndexOf(':') <= 0)
			throw new ArgumentException("--api takes HOST:PORT");
		return s;
	}

	static string Need(string name, string value)
	{
		if (string.IsNullOrEmpty(value))
			throw new ArgumentException(name + " needs a value");
		return value;
	}

	/// <summary>Points the game's settings at this machine.</summary>
	public void Apply()
	{
		IQ.Config.PROTOCOL = "http";
		IQ.Config.APIDOMAIN = Api;

		string data = Data;
		if (!data.Contains("://"))
			data = new Uri(Path.GetFullPath(data)).AbsoluteUri;
		BriraVel.DataManager.DataUrl = data;

		string save = Path.GetFullPath(Save);
		Directory.CreateDirectory(save);
		Application.persistentDataPath = save;
		PlayerPrefs.FilePath = Path.Combine(save, "PlayerPrefs.json");
	}

	/// <summary>Starts the server stand-in on a free loopback port; api gets its HOST:PORT.</summary>
	public static IDisposable StartServer(out string api)
	{
		api = "127.0.0.1:" + IQServer.Server.Start(0);
		return new Stopper();
	}

	class Stopper : IDisposable
	{
		public void Dispose()
		{
			IQServer.Server.Stop();
		}
	}
}
