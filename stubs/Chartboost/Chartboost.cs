// Stand-in for the Chartboost Unity SDK (ChartboostSDK): initialises on Create, every cache request succeeds, and a shown interstitial is displayed and then dismissed.
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
	public enum CBImpressionError { }

	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");

		private readonly string _name;

		private CBLocation(string name)
		{
			_name = name;
		}

		public override string ToString()
		{
			return _name;
		}
	}

	public static class Chartboost
	{
		private static bool _initialized;
		private static readonly HashSet<CBLocation> _cached = new HashSet<CBLocation>();

		public static event Action<bool> didInitialize;
		public static event Action<CBLocation> didCacheInterstitial;
		public static event Action<CBLocation> didDisplayInterstitial;
		public static event Action<CBLocation> didDismissInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;

		public static void Create()
		{
			_initialized = true;
			if (didInitialize != null)
				didInitialize(true);
		}

		public static bool isInitialized()
		{
			return _initialized;
		}

		public static void setShouldPauseClickForConfirmation(bool shouldPause) { }
		public static void setShouldPrefetchVideoContent(bool shouldPrefetch) { }
		public static void setAutoCacheAds(bool autoCacheAds) { }

		/// <summary>No view stays open: a shown interstitial is dismissed at once.</summary>
		public static bool isAnyViewVisible()
		{
			return false;
		}

		/// <summary>
		/// In this stub caching always succeeds at once and raises didCacheInterstitial
		/// synchronously; the Chartboost SDK loads over the network and can raise
		/// didFailToLoadInterstitial, which this stub never does.
		/// </summary>
		public static void cacheInterstitial(CBLocation location)
		{
			_cached.Add(location);
			if (didCacheInterstitial != null)
				didCacheInterstitial(location);
		}

		public static bool hasInterstitial(CBLocation location)
		{
			return _cached.Contains(location);
		}

		public static void showInterstitial(CBLocation location)
		{
			if (!_cached.Remove(location))
				return;
			if (didDisplayInterstitial != null)
				didDisplayInterstitial(location);
			if (didDismissInterstitial != null)
				didDismissInterstitial(location);
		}
	}
}
