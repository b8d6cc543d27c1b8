// Stand-in for Unity Ads 1.x (UnityEngine.Advertisements): always initialised, an ad is always ready, and a shown video plays to the end.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		[Flags]
		public enum DebugLevel { None = 0 }

		public static DebugLevel debugLevel { get; set; }
		public static bool isInitialized { get { return true; } }
		public static bool isShowing { get; private set; }

		public static bool IsReady()
		{
			return true;
		}

		public static bool IsReady(string zoneId)
		{
			return true;
		}

		public static void Show(string zoneId, ShowOptions options)
		{
			isShowing = true;
			try
			{
				if (options != null && options.resultCallback != null)
					options.resultCallback(ShowResult.Finished);
			}
			finally
			{
				isShowing = false;
			}
		}
	}
}
