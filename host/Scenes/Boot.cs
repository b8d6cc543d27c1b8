// The Bootstrap scene: the loading screen with its watchdog, the lifetime object, the analytics
// listener of the server client's events and what the loading screen needs while a sign-in runs
// (the popup panel's profile selector) or when a newer version is out (the update popup).
using UnityEngine;
using Popup = Common.Popup;

public static class Boot
{
	public static void Bootstrap()
	{
		Common.MainCamera(Vector3.zero);
		Common.Managers();

		GameObject lifetime = Build.Root("LifetimeObject");
		Build.Add<LifetimeObject>(lifetime);
		Build.Child(lifetime, "PlaylistMusic").AddComponent<DarkTonic.MasterAudio.PlaylistController>();
		Build.Add<BriraVel.BriraVelIQMixpanelListener>(Build.Root("BriraVelIQMixpanelListener"));

		GameObject loading = Build.Root("LoadingScreen");
		Build.Add<LoadingScreen>(loading);
		Build.Add<ReloadGameAfter>(loading);

		Common.PopUps(new Vector3(0, 0, -5), Popups.ProfileSelector(),
			new Popup("update", go =>
			{
				Build.Add<UpdatePopupController>(go);
				Build.Button(go, "UpdateButton", go, "OnClick_Update");
			}, d => d.HideMainCloseButton = true));
	}
}
