// Stand-in for UnityEngine's ParticleSystem and AudioSource: inert state (nothing is emitted or played).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		internal bool emissionEnabled = true;
		internal bool playing;

		public EmissionModule emission => new EmissionModule(this);

		public void Play() { playing = true; }
		public void Stop() { playing = false; }

		// A view onto its system, as in Unity: setting enabled on a copy changes the system.
		public struct EmissionModule
		{
			readonly ParticleSystem _system;

			internal EmissionModule(ParticleSystem system) { _system = system; }

			public bool enabled { get { return _system.emissionEnabled; } set { _system.emissionEnabled = value; } }
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float time;
	}
}
