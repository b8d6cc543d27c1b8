using UnityEngine;

/// <summary>
/// Lives in the Bootstrap scene and is kept across scene loads for the whole run. Scenes started
/// without the bootstrap find no Instance and reload the game (BootstrapCheckHelper). A second
/// copy, from loading Bootstrap again after a reload, destroys itself.
/// </summary>
public class LifetimeObject : MonoBehaviour
{
	public static LifetimeObject Instance { get; private set; }

	void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);

		// Done once per run: the main-thread dispatcher and the start event.
		Loom.Initialize();
		BriraVel.AnalyticsWrapper.SendDeviceInfo();
	}
}
