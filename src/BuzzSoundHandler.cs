/*
 * Plays its sound while the renderer is visible and the health reports alive, and stops it
 * otherwise or when the component is disabled.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

[RequireComponent(typeof(Renderer))]
[RequireComponent(typeof(Health))]
public class BuzzSoundHandler : MonoBehaviour
{
	[SoundGroup]
	public string Sound;
	private Health _health;
	private Renderer _renderer;

	private PlaySoundResult _playResult;

	private void Awake()
	{
		_health = GetComponent<Health>();
		_renderer = GetComponent<Renderer>();
	}

	private void Update()
	{
		if (_renderer.isVisible && _health.IsAlive)
		{
			StartPlayback();
		}
		else
		{
			StopPlayback();
		}
	}

	private void OnDisable()
	{
		StopPlayback();
	}

	private void StartPlayback()
	{
		// Update calls this every frame, and a held result stops the sound from being restarted.
		if (_playResult == null && !string.IsNullOrEmpty(Sound))
		{
			_playResult = MasterAudio.PlaySound(Sound);
		}
	}

	private void StopPlayback()
	{
		if (_playResult != null && _playResult.ActingVariation != null)
		{
			_playResult.ActingVariation.Stop();
		}

		// Cleared even when no variation was acting, so the next visible frame starts the sound
		// afresh.
		_playResult = null;
	}
}
