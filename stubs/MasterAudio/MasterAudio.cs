// Stand-in for Dark Tonic's Master Audio (namespace DarkTonic.MasterAudio): sounds, playlists and mixer keep state; nothing is heard or printed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	/// <summary>Marks a string field as naming a sound group.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class SoundGroupAttribute : Attribute
	{
	}

	public class MasterAudio
	{
		/// <summary>The same marker, under the name MasterAudio.SoundGroupAttribute.</summary>
		[AttributeUsage(AttributeTargets.Field)]
		public class SoundGroupAttribute : Attribute
		{
		}

		/// <summary>True between PauseMixer and UnpauseMixer.</summary>
		public static bool MixerPaused { get; private set; }

		/// <summary>Plays a voice of the group sType at the given volume and returns it.</summary>
		public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f)
		{
			return new PlaySoundResult { ActingVariation = new SoundGroupVariation(volumePercentage) };
		}

		public static void PauseMixer()
		{
			MixerPaused = true;
		}

		public static void UnpauseMixer()
		{
			MixerPaused = false;
		}
	}

	public class PlaySoundResult
	{
		public SoundGroupVariation ActingVariation;
	}

	/// <summary>One playing voice of a sound group.</summary>
	public class SoundGroupVariation
	{
		public float Volume { get; private set; }
		public bool IsPlaying { get; private set; }

		public SoundGroupVariation(float volume)
		{
			Volume = volume;
			IsPlaying = true;
		}

		public void Stop()
		{
			IsPlaying = false;
		}

		public void AdjustVolume(float volume)
		{
			Volume = volume;
		}

		/// <summary>Fades to the volume over fadeTime seconds; with no audio the target is taken at once.</summary>
		public void FadeToVolume(float newVolume, float fadeTime)
		{
			Volume = newVolume;
		}
	}

	/// <summary>Mixer and music volumes kept for the session (null until set).</summary>
	public static class PersistentAudioSettings
	{
		public static float? MixerVolume { get; set; }
		public static float? MusicVolume { get; set; }
	}

	/// <summary>A playlist player in the scene, found by its object's name; plays into the AudioSource beside it.</summary>
	public class PlaylistController : MonoBehaviour
	{
		static readonly List<PlaylistController> _instances = new List<PlaylistController>();

		AudioSource _source;

		public bool IsPlaying { get; private set; }

		public AudioSource ActiveAudioSource
		{
			get
			{
				if (_source == null)
					_source = GetComponent<AudioSource>() ?? gameObject.AddComponent<AudioSource>();
				return _source;
			}
		}

		public static PlaylistController InstanceByName(string playlistControllerName)
		{
			_instances.RemoveAll(c => c == null);
			return _instances.Find(c => c.name == playlistControllerName);
		}

		void Awake()
		{
			_instances.Add(this);
		}

		void OnDestroy()
		{
			_instances.Remove(this);
		}

		/// <summary>Starts the named clip of the playlist from its beginning.</summary>
		public void TriggerPlaylistClip(string clipName)
		{
			ActiveAudioSource.clip = new AudioClip { name = clipName };
			ActiveAudioSource.time = 0f;
			IsPlaying = true;
		}

		public void StopPlaylist(bool onlyFadeOut)
		{
			IsPlaying = false;
		}

		public void ResumePlaylist()
		{
			if (ActiveAudioSource.clip != null)
				IsPlaying = true;
		}
	}
}
