// The scenes the code loads, each built in code as its scene file would hold it.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
	/// <summary>The restart scene (Profile.ReloadGame), loaded first.</summary>
	public const string First = "SoldeviaScene";

	public static void RegisterAll()
	{
		Register("SoldeviaScene", () => Splash("Bootstrap"));
		Register("NamidaScene", () => Splash("Bootstrap"));
		Register("Bootstrap", Boot.Bootstrap);
		Register("Empty", () => { });
		Register("Meta", Meta.Make);
		Register("Battle", Battle.Make);
		Register("Shop", Shop.Make);
	}

	static void Register(string name, Action build)
	{
		EngineHost.RegisterScene(name, () =>
		{
			build();
			Build.ActivateRoots();
		});
	}

	/// <summary>The splash scenes hold only art; they go on to the bootstrap.</summary>
	static void Splash(string next)
	{
		Common.MainCamera(Vector3.zero);
		SceneManager.LoadScene(next);
	}
}
