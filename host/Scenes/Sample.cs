// The server client's sample scene (src/MyGame/IQExample.cs), chosen with the host's --sample option:
// IQExample with the face sprite and centre image its fields name; its keys drive both server fronts.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Sample
{
	public const string Name = "Sample";

	/// <summary>True when the host was started with --sample.</summary>
	public static bool Chosen;

	/// <summary>Takes --sample out of the arguments; when it was there, registers the scene.</summary>
	public static string[] Take(string[] args)
	{
		Chosen = args.Contains("--sample");
		if (Chosen)
			Register();
		return args.Where(a => a != "--sample").ToArray();
	}

	public static void Register()
	{
		EngineHost.RegisterScene(Name, () =>
		{
			Make();
			Build.ActivateRoots();
		});
	}

	static void Make()
	{
		// The player signed in to Facebook on this device before; the SDK keeps that login.
		Facebook.Unity.FB.LogInWithReadPermissions(new[] { "public_profile" }, null);
		Common.MainCamera(Vector3.zero);
		GameObject root = Build.Root("IQExample");
		GameObject face = Build.Child(root, "Face");
		Build.Add<Image>(face);
		Image center = Build.Child<Image>(root, "CenterImage");
		Build.Add<MyGame.IQExample>(root, e =>
		{
			e.faceSprite = face;
			e.centerImage = center;
		});
	}
}
