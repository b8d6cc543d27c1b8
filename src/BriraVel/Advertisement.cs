/*
 * Wraps three video ad networks, AdColony, Unity Ads and Chartboost, behind one static entry
 * point. Init subscribes to each network's events and configures it once. Availability and
 * visibility are then answered by combining all three networks. ShowVideo stores the caller's
 * callback in _afterVideoAction and starts the first ready network from the settings' priority
 * list; that network's own completion event later invokes the callback. Crystal ads also keep a
 * recharge timestamp in PlayerPrefs, which limits how many can be watched in a row.
 */
using System;
using System.Collections;
using UnityEngine;
using NDF;
using ChartboostSDK;
using UnityEngine.Advertisements;
using Debug = NDF.Debug;

namespace BriraVel
{
    public static class Advertisement
	{

		private const string AdColonyZoneId = "YOUR_ADCOLONY_ZONE_ID";
		private const string AdColonyAppId = "YOUR_ADCOLONY_APP_ID";
        /// <summary>
        /// PlayerPrefs key for a Unix timestamp that moves forward by CrystalAdRechargeTime for
        /// each crystal ad shown. IsAdAvailable compares it with the current time to enforce the
        /// limit.
        /// </summary>
        private const string BriraVelCrystalAdKey = "BriraVel::Advertisement::CrystalAdTime";

        /// <summary>
        /// Minimum gap, in Time.realtimeSinceStartup seconds, between two
        /// Chartboost.isAnyViewVisible queries made by IsAdVisible.
        /// </summary>
        private const float ChartboostInitCacheRefreshInterval = 0.1f;

        /// <summary>
        /// Callback for the ad currently on screen. AdColony's finish handler, Chartboost's dismiss
        /// handler and the Unity Ads result handler each set it back to null after invoking it.
        /// </summary>
        private static Action<bool> _afterVideoAction;

		private static bool _adColonyAdVisible;
        /// <summary>
        /// Last result of Chartboost.isAnyViewVisible and the realtimeSinceStartup value at which
        /// it was taken.
        /// </summary>
        private static bool _chartboostInitCache;
        private static float _chartboostInitCacheLastRefresh;

        private static bool _initialized;

        /// <summary>
        /// Set to true by Chartboost's cache event and to false by its load failure event; read in
        /// place of asking Chartboost whether an interstitial is ready.
        /// </summary>
        private static bool _chartboostVideoAvailable;

	    public static void Init()
	    {
	        // A second run would subscribe every event handler again, so each ad event would
	        // invoke the callback twice.
	        if(_initialized)
	        {
                Debug.Log("Tried to init BriraVel.Advertisement multiple times!", Debug.cat.Advertisement);
	            return;
	        }

	        Debug.Log("Init BriraVel.Advertisement", Debug.cat.Advertisement);

            SetupAdColony();
            SetupUnityAds();
            SetupChartboost();

            // Set only after all three setups have run; IsInitialized also requires this flag.
            _initialized = true;
	    }

	    private static void SetupAdColony()
	    {
            AdColony.OnVideoStarted += delegate ()
	        {
	            _adColonyAdVisible = true;
	        };

	        // ad_shown comes from AdColony and is forwarded unchanged; clearing the callback
	        // afterwards keeps a later event from reaching it.
	        AdColony.OnVideoFinished += delegate(bool ad_shown)
	        {
	            if(_afterVideoAction != null)
	            {
	                _afterVideoAction(ad_shown);
	            }
	            Debug.Log("BriraVel.Advertisement ## adColonyVideoFinished ## VIDEO WATCHED: " + ad_shown, Debug.cat.General);
	            _adColonyAdVisible = false;
	            _afterVideoAction = null;
	        };

	        AdColony.Configure("version:1.2.4,store:google",
	            AdColonyAppId,
	            AdColonyZoneId);
	    }

	    private static void SetupUnityAds()
	    {
	        UnityEngine.Advertisements.Advertisement.debugLevel = UnityEngine.Advertisements.Advertisement.DebugLevel.None;
	    }

	    private static void SetupChartboost()
	    {
	        Chartboost.didInitialize += delegate(bool didInitialize)
	        {
	            Debug.Log("Chartboost did initialize: " + didInitialize, Debug.cat.Advertisement);
	        };

	        // Reports true as soon as the interstitial appears but leaves the callback set. The
	        // dismiss handler below then invokes the same callback again with false, so a
	        // Chartboost-served caller sees true followed by false.
	        Chartboost.didDisplayInterstitial += delegate(CBLocation location)
	        {
	            if (_afterVideoAction != null)
	            {
	                _afterVideoAction(true);
	            }
	            Debug.Log("BriraVel.Advertisement ## CB.didDisplayInterstitial ## VIDEO WATCHED ##", Debug.cat.General);
                // Auto caching is turned off below, so the next interstitial has to be requested
                // explicitly after each display and dismissal.
                Chartboost.cacheInterstitial(location);

	        };

	        Chartboost.didDismissInterstitial += delegate(CBLocation location)
	        {
	            Debug.LogWarning("BriraVel.Advertisement ## CB.didDismissInterstitial", Debug.cat.Advertisement, null);
	            if (_afterVideoAction != null)
	            {
	                _afterVideoAction(false);
	            }
	            _afterVideoAction = null;
	            Chartboost.cacheInterstitial(location);
            };

	        Chartboost.didCacheInterstitial += delegate(CBLocation location)
	        {
	            _chartboostVideoAvailable = true;
	            Debug.Log("BriraVel.Advertisement ## CB.didCacheInterstitial: " + _chartboostVideoAvailable, Debug.cat.General);
	        };

	        Chartboost.didFailToLoadInterstitial += delegate(CBLocation location, CBImpressionError error)
	        {
	            _chartboostVideoAvailable = false;
	            Debug.Log("BriraVel.Advertisement ## CB.didFailToLoadInterstitial - Error: " + error, Debug.cat.General);

	        };

            // Handlers are attached before Create so that no early event is missed; the three
            // settings that follow turn off click confirmation, video prefetching and automatic
            // caching.
            Chartboost.Create();
            Chartboost.setShouldPauseClickForConfirmation(false);
            Chartboost.setShouldPrefetchVideoContent(false);
            Chartboost.setAutoCacheAds(false);
            
            Chartboost.cacheInterstitial(CBLocation.Default);
            Loom.Current.StartCoroutine(ChartboostUpdateRoutine()); //Update before first scene happenes, so we have to start our own routine (the scene is used for init the profile, which will show the ad, which isn't loaded without any following frames calling Update)
        }

        //This routine can be used to check every now and then if an ad is cached at all locations, to ensure that we can show ads throughout our game when we need them.
        static IEnumerator ChartboostUpdateRoutine()
        {
            // The first check runs after 5 seconds, then one runs every 30 seconds, re-caching
            // only when the Default location holds no interstitial.
            yield return new WaitForRealSeconds(5);
            while (true)
            {
                if (!Chartboost.hasInterstitial(CBLocation.Default))
                    Chartboost.cacheInterstitial(CBLocation.Default);
                yield return new WaitForRealSeconds(30);
            }
        }

        private static bool IsInitialized()
        {
            // All three conditions must hold, so no ad counts as available until Chartboost and
            // Unity Ads both report ready, even if AdColony already has a video.
            return _initialized && Chartboost.isInitialized() && UnityEngine.Advertisements.Advertisement.isInitialized;
        }

        public static bool IsAdAvailable(bool crystalAd = false)
        {
            // A crystal ad first needs an ordinary ad to be available; only then is the recharge
            // limit checked.
            if(crystalAd)
            {
                if(!IsAdAvailable())
                {
                    return false;
                }
                int maxChances = DataManager.GetSettings().CrystalAdLimit;
                int rechargeTime = DataManager.GetSettings().CrystalAdRechargeTime;
                
                //Don't limit if either value is set to 0 (or less)
                if(maxChances <= 0 || rechargeTime <= 0)
                {
                    return true;
                }
                 
                int currentTime = DateTimeExtensions.ConvertToUnix(System.DateTime.Now);
                // With no stored value the current time is used, so remaining becomes
                // -rechargeTime*(maxChances-1), which is at most 0, and the ad is available.
                int rechargeAt = PlayerPrefs.GetInt(BriraVelCrystalAdKey, currentTime);
                // Example with maxChances 3, rechargeTime 600 and now 1000. The watches store
                // 1600, 2200 and then 2800. The limit is 1000+1200=2200, so three ads can be
                // watched back to back, and one more frees up each 600 seconds after that.
                int remaining = rechargeAt - (currentTime + rechargeTime * (maxChances-1));
                return (remaining <= 0);
            }

            return IsInitialized() &&
                   (AdColony.IsVideoAvailable(AdColonyZoneId) ||
                   UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideoZone") ||
                   _chartboostVideoAvailable);
        }

        public static bool IsAdVisible()
        {
            //Getting the invisible control layer in Chartboost might be heavy so it's cache for some amount of time
            if (_chartboostInitCacheLastRefresh + ChartboostInitCacheRefreshInterval < Time.realtimeSinceStartup)
            {
                _chartboostInitCacheLastRefresh = Time.realtimeSinceStartup;
                _chartboostInitCache = Chartboost.isAnyViewVisible();
            }
            return IsInitialized() &&
                    ( 
                    _adColonyAdVisible ||
                    UnityEngine.Advertisements.Advertisement.isShowing ||
                    _chartboostInitCache);
        }

	    public static void ShowInterstitial(Action onClick)
	    {
            Debug.Log("Advertisement.ShowInterstitial not yet implemented!", Debug.cat.General);
	    }

		/// <summary>
		/// Display a video.
		/// </summary>
		/// <param name="afterVideoAction">Will be called when ad has finished.</param>
        /// <param name="crystalAd">Insert video as crystal ad that will give player rewards</param>
        public static void ShowVideo(Action<bool> afterVideoAction, bool crystalAd = false)
		{
            // When nothing is ready, the caller is told false at once, synchronously, and no
            // network is started.
            if(!IsAdAvailable())
            {
                afterVideoAction(false);
                _afterVideoAction = null;
                Debug.Log("BriraVel.Advertisement ## ShowVideo() -> No ad available", Debug.cat.General);
                return;
            }

            if(crystalAd)
            {
                // The crystal wrapper runs the caller's callback first and then advances the
                // recharge time. It advances it whether watched is true or false.
                _afterVideoAction = (watched) =>
                {
                    afterVideoAction(watched);
                    int currentTime = DateTimeExtensions.ConvertToUnix(System.DateTime.Now);
                    int rechargeAt = PlayerPrefs.GetInt(BriraVelCrystalAdKey, currentTime);
                    // Clamping to now stops idle time from piling up. For example, a stored 500 at
                    // now 1000 with a recharge of 600 is saved as 1600, not 1100.
                    if (rechargeAt < currentTime)
                        rechargeAt = currentTime;
                    PlayerPrefs.SetInt(BriraVelCrystalAdKey, rechargeAt + DataManager.GetSettings().CrystalAdRechargeTime);
                };
            }
            else
            {
                _afterVideoAction = afterVideoAction;
            }

            // The first service in the priority list that reports ready wins. Unknown names are
            // logged and skipped.
            foreach (string service in DataManager.GetSettings().VideoAdServicePriorityForAndroid)
            {
                switch (service)
                {
                    case "unity":
                        if (UnityEngine.Advertisements.Advertisement.IsReady())
                        {
                            Debug.Log("BriraVel.Advertisement ## ShowVideo() -> showUnityAdsRewardedVideo()", Debug.cat.General);
                            showUnityAdsRewardedVideo();
                            return;
                        }
                        break;
                    case "adcolony":
                        if (AdColony.IsVideoAvailable(AdColonyZoneId))
                        {
                            Debug.Log("BriraVel.Advertisement ## ShowVideo() -> showAdColonyInterstitial()", Debug.cat.General);
                            showAdColonyInterstitial();
                            return;
                        }
                        break;
                    case "chartboost":
                        if (_chartboostVideoAvailable)
                        {
                            Debug.Log("BriraVel.Advertisement ## ShowVideo() -> showChartboostInterstitial()", Debug.cat.General);
                            showChartboostInterstitial();
                            return;
                        }
                        break;
                    default:
                        Debug.Log("LoadableSettings.VideoAdServicePriority contains unknown service: " + service, Debug.cat.General);
                        break;
                }
            }

            //should never happen due to the availability check done above
            Debug.LogWarning("BriraVel.Advertisement ## Things have gone horribly wrong if you see this.", Debug.cat.General, null);
		}

		private static void showAdColonyInterstitial()
	    {
            AdColony.ShowVideoAd(AdColonyZoneId);
        }

        private static void showChartboostInterstitial()
        {
            Chartboost.showInterstitial(CBLocation.Default);
        }

        private static void showUnityAdsRewardedVideo()
        {

            ShowOptions options = new ShowOptions();
            options.resultCallback = delegate (ShowResult result)
            {
                Debug.Log("BriraVel.Advertisement ## UnityEngine.Advertisements.Advertisement.Show() result -> " + result, Debug.cat.General);

                if (_afterVideoAction != null)
                {
                    // Any result other than Failed, including a skipped ad, is reported as
                    // watched.
                    _afterVideoAction(result != ShowResult.Failed);
                }
                _afterVideoAction = null;
            };

            UnityEngine.Advertisements.Advertisement.Show("rewardedVideoZone", options);
        }
    }
}
