// What every scene of the game holds: a camera, the UI manager, the pool and the popup panel.
using System;
using UnityEngine;

public static class Common
{
	/// <summary>The scene's main camera (orthographic), under a rig object as the battle needs.</summary>
	public static Camera MainCamera(Vector3 position, bool tk2d = false)
	{
		GameObject rig = Build.Root("CameraRig", position);
		GameObject go = Build.Child(rig, "Main Camera", new Vector3(0, 0, -10));
		go.tag = "MainCamera";
		Camera cam = Build.Add<Camera>(go, c => c.orthographic = true);
		if (tk2d)
			Build.Add<tk2dCamera>(go);
		return cam;
	}

	/// <summary>tk2dUIManager and PoolingSystem, which scripts reach through Instance.</summary>
	public static void Managers()
	{
		Build.Add<tk2dUIManager>(Build.Root("tk2dUIManager"));
		Build.Add<PoolingSystem>(Build.Root("PoolingSystem"));
	}

	/// <summary>
	/// The popup panel: PopUpGUIController with one child of ContentRoot per popup id (a PopUpData
	/// each), built by fill. The close button calls CloseButton.
	/// </summary>
	public static PopUpGUIController PopUps(Vector3 position, params Popup[] popups)
	{
		GameObject root = Build.Root("PopUpGUI", position);
		var content = Build.Child(root, "ContentRoot");
		foreach (var p in popups)
		{
			var go = Build.Child(content, p.Id);
			Build.Add<PopUpData>(go, p.Data);
			if (p.Fill != null)
				p.Fill(go);
		}
		var close = Build.Button(root, "CloseButton", root, "CloseButton", new Vector3(4, 3, -1));
		return Build.Add<PopUpGUIController>(root, c =>
		{
			c.ContentRoot = content;
			c.CloseButtonCollider = close.GetComponent<BoxCollider>();
		});
	}

	public class Popup
	{
		public string Id;
		public Action<GameObject> Fill;
		public Action<PopUpData> Data;

		public Popup(string id, Action<GameObject> fill = null, Action<PopUpData> data = null)
		{
			Id = id;
			Fill = fill;
			Data = data;
		}
	}
}
