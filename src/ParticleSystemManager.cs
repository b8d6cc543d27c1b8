using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the scene's shared particle systems, found by the name of their object, at a point.
/// </summary>
public static class ParticleSystemManager
{
	private static readonly Dictionary<string, ParticleSystem> _systems = new Dictionary<string, ParticleSystem>();

	/// <summary>
	/// Moves the named system to the position and plays it; nothing happens when the scene has no
	/// such system or count is not positive.
	/// </summary>
	public static void Emit(string name, Vector3 position, int count)
	{
		if (count <= 0)
			return;

		ParticleSystem system;
		if (!_systems.TryGetValue(name, out system) || system == null)
		{
			GameObject holder = GameObject.Find(name);
			system = holder != null ? holder.GetComponent<ParticleSystem>() : null;
			_systems[name] = system;
		}

		if (system == null)
			return;

		system.transform.position = position;
		system.Play();
	}
}
