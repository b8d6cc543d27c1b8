// Stand-in for the AdColony Unity plug-in (global AdColony): configured zones always have a video, and a shown video is watched to the end.
using System;
using System.Collections.Generic;

public static class AdColony
{
	private static readonly HashSet<string> _zones = new HashSet<string>();

	public static Action OnVideoStarted;
	public static Action<bool> OnVideoFinished;

	public static void Configure(string appVersion, string appId, params string[] zoneIds)
	{
		_zones.UnionWith(zoneIds);
	}

	public static bool IsVideoAvailable(string zoneId)
	{
		return _zones.Contains(zoneId);
	}

	public static void ShowVideoAd(string zoneId)
	{
		bool shown = IsVideoAvailable(zoneId);
		if (shown && OnVideoStarted != null)
			OnVideoStarted();
		if (OnVideoFinished != null)
			OnVideoFinished(shown);
	}
}
