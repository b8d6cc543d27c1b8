using UnityEngine;
using System.Collections;
using BriraVel;

/// <summary>
/// The Bootstrap scene's loader. It starts the profile, the server connection and the services,
/// then loads the lobby once the profile is loaded and no sign-in started from here is still
/// running.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
	public static LoadingScreen Instance { get; private set; }

	/// <summary>
	/// Set while a sign-in started from the Bootstrap scene runs (IQLogic), in place of the
	/// blocker; cleared when it fails or the online profile has been merged. The lobby waits for it.
	/// </summary>
	public static bool __DO_NOT_TOUCH_BLOCK = false;

	void Awake()
	{
		Instance = this;
		__DO_NOT_TOUCH_BLOCK = false;
	}

	IEnumerator Start()
	{
		// 1 on a 16:9 screen; wider screens move things further.
		Profile.AspectRatioFactor = ((float)Screen.width / Screen.height) / (16f / 9f);

		IQ.ConnectionChecker.OnLoad();
		DataManager.LoadData();
		Profile.LoadProfile();
		TimeManager.StartSyncing();
		FreeBoosterManager.GetInstance().Init();
		Advertisement.Init();
		SocialPlatform.Authenticate();

		while (!Profile.Loaded)
		{
			yield return 0;
		}

		// The data of this version says a newer one is out: the update popup sends the player to
		// the store and reloads the game on return (UpdatePopupController); the lobby stays unloaded,
		// and waiting for the player is no stuck loading screen.
		if (DataManager.GetSettings().IsNewVersionAvailable)
		{
			ReloadGameAfter watchdog = FindObjectOfType<ReloadGameAfter>();
			if (watchdog != null)
				watchdog.enabled = false;
			PopUpGUIController.Instance.Open("update");
			yield break;
		}

		// Signing in reads the profile (the first-connect reward, the saved wave), so it starts
		// only now; a sign-in started here holds the lobby back until it is done.
		IQLogic.GetInstance().Init(PlayerPrefsPlus.GetBool("BRIRAVEL::YESPLEASECONNECTOFB", false));
		yield return 0;

		while (__DO_NOT_TOUCH_BLOCK)
		{
			yield return 0;
		}

		NDF.Debug.Log("Profile loaded. Loading the lobby.", NDF.Debug.cat.INFRASTRUCTURE);
		Profile.LoadMeta();
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	public void ReloadGame()
	{
		Profile.ReloadGame();
	}
}
