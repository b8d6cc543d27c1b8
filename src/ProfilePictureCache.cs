using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Downloads players' pictures into textures of the asked size and keeps them, so each picture
/// is fetched once. The callback gets null when the player has no picture or the download fails.
/// </summary>
public class ProfilePictureCache : MonoBehaviour
{
	private static ProfilePictureCache _instance;

	private readonly Dictionary<string, Texture2D> _textures = new Dictionary<string, Texture2D>();
	private readonly Dictionary<string, List<Action<Texture2D>>> _waiting = new Dictionary<string, List<Action<Texture2D>>>();

	/// <summary>
	/// Made on first use and kept across scenes.
	/// </summary>
	public static ProfilePictureCache Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject holder = new GameObject("ProfilePictureCache");
				DontDestroyOnLoad(holder);
				_instance = holder.AddComponent<ProfilePictureCache>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// highResolution takes the player's high resolution picture when there is one.
	/// </summary>
	public void LoadProfilePictureToTexture(IQ.Player player, Action<Texture2D> callback, Vector2 size = default(Vector2), bool highResolution = true)
	{
		string url = highResolution && !string.IsNullOrEmpty(player.high_resolution_picture) ? player.high_resolution_picture : player.picture;
		if (string.IsNullOrEmpty(url))
		{
			callback(null);
			return;
		}

		if (size == default(Vector2))
			size = new Vector2(128, 128);
		string key = url + "#" + (int)size.x + "x" + (int)size.y;

		Texture2D texture;
		if (_textures.TryGetValue(key, out texture))
		{
			callback(texture);
			return;
		}

		List<Action<Texture2D>> callbacks;
		if (_waiting.TryGetValue(key, out callbacks))
		{
			callbacks.Add(callback);
			return;
		}

		_waiting[key] = new List<Action<Texture2D>> { callback };
		StartCoroutine(Download(url, key, size));
	}

	/// <summary>
	/// The image is shown with the picture once the picture is there.
	/// </summary>
	public void LoadProfilePictureToImage(IQ.Player player, Image image)
	{
		LoadProfilePictureToTexture(player, texture =>
		{
			if (image == null)
				return;
			image.enabled = texture != null;
			if (texture != null)
				image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		});
	}

	private IEnumerator Download(string url, string key, Vector2 size)
	{
		WWW request = new WWW(url);
		yield return request;

		Texture2D texture = null;
		if (string.IsNullOrEmpty(request.error) && request.size > 0)
		{
			texture = new Texture2D((int)size.x, (int)size.y);
			texture.LoadImage(request.bytes);
			_textures[key] = texture;
		}
		request.Dispose();

		List<Action<Texture2D>> callbacks = _waiting[key];
		_waiting.Remove(key);
		foreach (Action<Texture2D> callback in callbacks)
			callback(texture);
	}
}
