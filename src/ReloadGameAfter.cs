/*
 * Reloads the game once the scene has been loaded for more than ReloadGameAfterSeconds, first
 * logging platform, version and device model.
 */
using UnityEngine;

public class ReloadGameAfter : MonoBehaviour
{
	public float ReloadGameAfterSeconds = 20f;
	
	void Update()
	{
		if (Time.timeSinceLevelLoad > ReloadGameAfterSeconds)
		{
            BriraVel.IQLogic.GetInstance().IQF.logController.ClientDebug("BriraVel: Game stuck on loading screen - reloading. Platform: " + Application.platform + ", Version: " + Application.version + ", Device Model: " + SystemInfo.deviceModel);
			BriraVel.Profile.ReloadGame();
		}
	}
}
