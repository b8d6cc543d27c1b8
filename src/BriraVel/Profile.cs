/*
 * Keeps the player's profile on one persistent MonoBehaviour, in sections for achievements,
 * options, inventory, weapon progress and common data. LoadProfile reads them from PlayerPrefs
 * once DataManager and TimeManager are ready. SaveProfile writes them back and, when signed in to
 * the IQ service, uploads them as one chained request. When the server copy arrives,
 * DataModelUpdateRoutine compares it with the local one and keeps one, asking the player if both
 * hold progress. The same object also drives playlist music, mutes audio during ads, schedules
 * local notifications on focus loss, and reloads the game after long absences or a new weekly
 * round.
 */
using UnityEngine;
using LitJson;
using System.IO;
using DarkTonic.MasterAudio;
using BriraVel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriraVel
{
    public class Profile : MonoBehaviour
    {
        /// <summary>
        /// Each section stays null until LoadProfileRoutine or SetSelectedProfile assigns it;
        /// Loaded checks all of them except WeaponProgress.
        /// </summary>
        private AchievementStats Achievements;
        private Inventory Inventory;
        private Options Options;
        private WeaponProgress WeaponProgress;
        private CommonData CommonData;

        /// <summary>
        /// Last volumes pushed by Update_AudioListener; because they start at 0, the first loaded
        /// frame with sound enabled writes 1.
        /// </summary>
        private float _mixerVol;
        private float _musicVol;
        private static float _aspectRatioFactor;

        /// <summary>
        /// GetInstance creates a Profile when none exists, so these accessors return the section
        /// field itself, which is still null before loading.
        /// </summary>
        public static AchievementStats GetAchievements()
        {
            Profile i = GetInstance();
            return (i != null) ? i.Achievements : null;
        }

        public static Inventory GetInventory()
        {
            Profile i = GetInstance();
            return (i != null) ? i.Inventory : null;
        }

        public static Options GetOptions()
        {
            Profile i = GetInstance();
            return (i != null) ? i.Options : null;
        }

        public static WeaponProgress GetWeaponProgress()
        {
            Profile i = GetInstance();
            return (i != null) ? i.WeaponProgress : null;
        }

        public static CommonData GetCommonData()
        {
            Profile i = GetInstance();
            return (i != null) ? i.CommonData : null;
        }
        
        public static bool IsQuitting { get; private set; }
        
        /// <summary>
        /// The stored factor times the settings modifier, where a modifier of 0 or less counts as
        /// 1: stored 1.2 with modifier 0.5 gives 0.6, and with modifier 0 gives 1.2.
        /// </summary>
        public static float AspectRatioFactor
        {
            get
            {
                float mod = DataManager.GetSettings().AspectRatioFactorModifier;
                return _aspectRatioFactor * (mod > 0 ? mod : 1);
            }
            set
            {
                _aspectRatioFactor = value;
            }
        }

        /// <summary>
        /// True only when the instance exists, the four checked sections are set and both managers
        /// have loaded; Update, SaveProfile, focus handling and the coroutines all wait on it.
        /// </summary>
        public static bool Loaded
        {
            get
            {
                return (GetInstance() != null &&
                    _instance.Achievements != null &&
                    _instance.Options != null &&
                    _instance.Inventory != null &&
                    _instance.CommonData != null &&
                    DataManager.DataLoaded &&
                    TimeManager.Loaded);
            }
        }

        /// <summary>
        /// The first Profile becomes the persistent instance, and any later one destroys its whole
        /// game object at once, so only one set of sections exists across scene loads.
        /// </summary>
        void Awake()
        {
            NDF.Debug.EnableTimestamps = false;

            // Started before the duplicate check; a destroyed duplicate's coroutine ends along
            // with its object.
            StartCoroutine(WeeklyResetRoutine());

            if (_instance == null)
            {
                NDF.Debug.Log("Profile instance is null. Assigning this component.", 
                    NDF.Debug.cat.
                    INFRASTRUCTURE);
                _instance = this;
                DontDestroyOnLoad(this);
            }
            else if (_instance != this)
            {
                NDF.Debug.Log("Profile instance is NOT this one. Destroying this gameobject.",
                    NDF.Debug.cat.
                    INFRASTRUCTURE);
                DestroyImmediate(this.gameObject);
                return;
            }
        }

        private static Profile _instance = null;
        /// <summary>
        /// Falls back to any Profile in the scene and then to a new game object, and marks the
        /// result to survive scene loads, so callers always get an instance.
        /// </summary>
        public static Profile GetInstance()
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Profile>();
                if (_instance == null)
                {
                    NDF.Debug.Log("Create BriraVel.Profile dynamically.", NDF.Debug.cat.INFRASTRUCTURE);

                    GameObject profileGo = new GameObject("_BriraVelProfile");
                    _instance = profileGo.AddComponent<Profile>();
                }
                DontDestroyOnLoad(_instance.gameObject);
            }

            return _instance;
        }

        public static void LoadProfile()
        {
            if (GetInstance() == null)
            {
                NDF.Debug.Log("Tried to load Profile but instance is null.", NDF.Debug.cat.INFRASTRUCTURE);
                return;
            }

            // Runs on the persistent instance, so the wait keeps going across scene changes.
            _instance.StartCoroutine(_instance.LoadProfileRoutine());
        }

        /// <summary>
        /// Waits for DataManager and the server time, then reads each section from PlayerPrefs; a
        /// new profile gets this week's round. Options must be loaded before ApplyOptions, which
        /// reads it.
        /// </summary>
        private System.Collections.IEnumerator LoadProfileRoutine()
        {
            NDF.Debug.Log("Started to load Profile", NDF.Debug.cat.INFRASTRUCTURE);
            while (!DataManager.DataLoaded || !TimeManager.Loaded)
            {
                yield return 0;
            }

            NDF.Debug.Log("Datamanager data loaded. Continuing loading profile.", NDF.Debug.cat.INFRASTRUCTURE);

            Achievements = DataManager.LoadJsonPrefsToObject<AchievementStats>("BRIRAVEL::ACHIEVEMENTS");
            Options = DataManager.LoadJsonPrefsToObject<Options>("BRIRAVEL::OPTIONS");
            Options.UpdateLanguage();
            Inventory = DataManager.LoadJsonPrefsToObject<Inventory>("BRIRAVEL::INVENTORY");
            WeaponProgress = DataManager.LoadJsonPrefsToObject<WeaponProgress>("BRIRAVEL::WEAPONPROGRESS");
            CommonData = DataManager.LoadJsonPrefsToObject<CommonData>("BRIRAVEL::COMMONDATA");

            // Weekly scores once stored under their own key are moved into CommonData when it has
            // none, and the old key is deleted so the move happens only once.
            string PP_RoundScores = "BRIRAVEL::WC::ROUND_SCORES";
            if (CommonData.WeeklyStats.RoundScores.Count == 0 && PlayerPrefs.HasKey(PP_RoundScores))
            {
                CommonData.WeeklyStats.RoundScores = DataManager.LoadJsonPrefsToObject<Dictionary<int, int>>(PP_RoundScores);
                PlayerPrefs.DeleteKey(PP_RoundScores);
            }
            // Setting the current round here keeps WeeklyResetRoutine waiting rather than
            // resetting right after a fresh install.
            if (CommonData.WeeklyStats.OfflineRoundID < 0)
                CommonData.WeeklyStats.OfflineRoundID = WeeklyChallengeHelper.GetOfflineRoundID();

            ApplyOptions();
        }

        /// <summary>
        /// Does nothing until Loaded. Options are only written locally. Each other section saved
        /// returns its JSON; the first becomes the request and later ones become follow-up
        /// messages. CommonData is always saved last. ClaimAchievement's call, for example, sends
        /// achievements as the request, with inventory and common data as follow-ups.
        /// </summary>
        public void SaveProfile(bool saveAchievements = true, bool saveOptions = true, bool saveInventory = true, bool saveWeapons = true)
        {
            if (!Loaded)
            {
                NDF.Debug.Log("Tried to save Profile, but the data was not loaded.", NDF.Debug.cat.INFRASTRUCTURE);
                return;
            }

            if (saveOptions)
            {
                DataManager.SaveObject<Options>(_instance.Options, "BRIRAVEL::OPTIONS", false);
            }

            IQ.JSON.IQSingleMessageHTTPRequest request = null;
            var followUpMessages = new List<IQ.JSON.IQSingleMessage>();
            if (saveAchievements)
            {
                string json = DataManager.SaveObject<AchievementStats>(_instance.Achievements, "BRIRAVEL::ACHIEVEMENTS", false);
                request = new IQ.JSON.IQSingleMessageHTTPRequest(
                    "data",
                    new IQ.JSON.IQDataSaveRequest("BRIRAVEL::ACHIEVEMENTS", json));
            }

            if (saveInventory)
            {
                string json = DataManager.SaveObject<Inventory>(_instance.Inventory, "BRIRAVEL::INVENTORY", false);
                if (request == null)
                {
                    request = new IQ.JSON.IQSingleMessageHTTPRequest(
                        "data",
                        new IQ.JSON.IQDataSaveRequest("BRIRAVEL::INVENTORY", json));
                }
                else
                {
                    followUpMessages.Add(new IQ.JSON.IQSingleMessage(
                        "data",
                        new IQ.JSON.IQDataSaveRequest("BRIRAVEL::INVENTORY", json)));
                }

                // Sends the summed count of all inventory items to analytics on each inventory
                // save.
                int boostersLeft = _instance.Inventory.Items.Sum(x => x.Value);
                AnalyticsWrapper.Custom("BoostersLeft", true,
                    AnalyticsWrapper.Param("boosters_left", boostersLeft));
            }

            if (saveWeapons)
            {
                string json = DataManager.SaveObject<WeaponProgress>(_instance.WeaponProgress, "BRIRAVEL::WEAPONPROGRESS", false);
                if (request == null)
                {
                    request = new IQ.JSON.IQSingleMessageHTTPRequest(
                        "data",
                        new IQ.JSON.IQDataSaveRequest("BRIRAVEL::WEAPONPROGRESS", json));
                }
                else
                {
                    followUpMessages.Add(new IQ.JSON.IQSingleMessage(
                        "data",
                       new IQ.JSON.IQDataSaveRequest("BRIRAVEL::WEAPONPROGRESS", json)));
                }
            }

            {
                string json = DataManager.SaveObject<CommonData>(_instance.CommonData, "BRIRAVEL::COMMONDATA", false);
                if (request == null)
                {
                    request = new IQ.JSON.IQSingleMessageHTTPRequest(
                        "data",
                        new IQ.JSON.IQDataSaveRequest("BRIRAVEL::COMMONDATA", json));
                }
                else
                {
                    followUpMessages.Add(new IQ.JSON.IQSingleMessage(
                        "data",
                        new IQ.JSON.IQDataSaveRequest("BRIRAVEL::COMMONDATA", json)));
                }
            }

            // Uploads only when authenticated and at least two sections were chained; saving
            // options alone leaves common data as a lone request that is never sent.
            if (IQLogic.GetInstance().IQF.authenticationModel.Authenticated && followUpMessages.Count > 0 && request != null)
            {
                IQLogic.GetInstance().IQF.MakeRequest(
                    request,
                    followUpMessages);
            }
        }

        public static void ResetProfile()
        {
            // Ensures the instance exists before its fields are replaced. Options are kept, the
            // other sections start fresh, and every section is then saved, subject to
            // SaveProfile's Loaded check.
            GetInstance();

            _instance.Achievements = new AchievementStats();
            _instance.Inventory = new Inventory();
            _instance.WeaponProgress = new WeaponProgress();
            _instance.CommonData = new CommonData(_instance.CommonData);

            _instance.SaveProfile(true, true, true, true);
        }

        public static void ReloadGame()
        {
            // Tears down the service and data singletons and this profile so the reloaded scene
            // builds them again; clearing _instance makes the next GetInstance search for or
            // create a new Profile.
            IQLogic.Destroy();
            DataManager.Destroy();

            if (_instance != null)
                Destroy(_instance.gameObject);
            _instance = null;

            // Any faders found are destroyed after a 0.01 second delay.
            SceneFader[] fader = FindObjectsOfType<SceneFader>();
            foreach (SceneFader f in fader)
            {
                Destroy(f.gameObject, 0.01f);
            }

            UnityEngine.SceneManagement.SceneManager.LoadScene(SceneDefinitions.SoldeviaScene.ToString());
        }

        public static void LoadShop(ShopSceneController.TargetShopType type = ShopSceneController.TargetShopType.DEFAULT)
        {
            // DEFAULT leaves the previously chosen target shop unchanged.
            if (type != ShopSceneController.TargetShopType.DEFAULT)
            {
                ShopSceneController.TargetShop = type;
            }

            LoadScene(SceneDefinitions.Shop);
        }

        public static void LoadMeta()
        {
            LoadScene(SceneDefinitions.Meta);
        }

        public static void LoadBattle()
        {
            LoadScene(SceneDefinitions.Battle);
        }

        private static void LoadScene(SceneDefinitions sceneName)
        {
            // Loads the fader prefab from Resources and lets it carry out the scene change.
            GameObject fader = Instantiate(Resources.Load("SceneFader"), new Vector3(1000, 1000, -99), Quaternion.identity) as GameObject;
            fader.GetComponent<SceneFader>().Fade(sceneName);
            return;
        }

        /// <summary>
        /// Adds each battle counter to its achievement, and each addition also reports progress to
        /// the social platform. A battle with no bees lost adds exactly 1 to the no-casualty
        /// achievement.
        /// </summary>
        public static void UpdateAchievements(BattleStats battleStats)
        {
            if (GetInstance() == null)
                return;

            AchievementStats achievements = GetAchievements();
            achievements.AddProgress("KillFlies", battleStats.GetTotalKillCount());
            achievements.AddProgress("ItemCollection", battleStats.CollectableItemsGathered);
            achievements.AddProgress("ItemKills", battleStats.ItemKills);
            achievements.AddProgress("SplatFlies", battleStats.FliesSplatted);
            achievements.AddProgress("MeleeKills", battleStats.MeleeKills);
            achievements.AddProgress("DropKills", battleStats.FlyDropKills);
            achievements.AddProgress("BriraVeler", battleStats.BriraVelesUsed);
            if (battleStats.BeesLost == 0)
            {
                achievements.AddProgress("BattleNoCasualties", 1);
            }
        }

        /// <summary>
        /// Name of the clip last triggered; being static, it outlives ReloadGame.
        /// </summary>
        private static string _currentMusic;

        /// <summary>
        /// The actual switch happens one frame later in ChangeSong on the instance.
        /// </summary>
        public static void PlayMusic(string music, bool force = false)
        {
            if (GetInstance() != null)
                _instance.StartCoroutine(_instance.ChangeSong(music, force));
        }

        System.Collections.IEnumerator ChangeSong(string music, bool force)
        {
            yield return 0;
            // A null or empty name leaves the current music playing.
            if (string.IsNullOrEmpty(music)) yield break;
            var controller = PlaylistController.InstanceByName("PlaylistMusic");
            if (controller != null)
            {
                // Read before switching, so gameplay tracks other than the "_1" one carry on from
                // the same position, clamped to 0..58.9.
                float oldTime = controller.ActiveAudioSource != null ? controller.ActiveAudioSource.time : 0f;

                // Forcing retriggers the clip even when the same song is already playing.
                if (force)
                {
                    _currentMusic = music;
                    controller.TriggerPlaylistClip(_currentMusic);
                    if (music.StartsWith("bb_gameplay") && !music.EndsWith("_1"))
                        controller.ActiveAudioSource.time = Mathf.Clamp(oldTime, 0, 58.9f);
                    yield break;
                }

                // Without an active source oldTime above is 0, and the else branch triggers the clip.
                if (controller.ActiveAudioSource != null)
                {
                    AudioClip activeClip = controller.ActiveAudioSource.clip;

                    // Without force, the same song with a loaded clip is left alone, so repeated
                    // calls do not restart it.
                    if (activeClip == null || _currentMusic != music)
                    {
                        _currentMusic = music;
                        controller.TriggerPlaylistClip(_currentMusic);
                        if (music.StartsWith("bb_gameplay") && !music.EndsWith("_1"))
                            controller.ActiveAudioSource.time = Mathf.Clamp(oldTime, 0, 58.9f);
                        yield break;
                    }
                }
                else
                {
                    _currentMusic = music;
                    controller.TriggerPlaylistClip(_currentMusic);
                    if (music.StartsWith("bb_gameplay") && !music.EndsWith("_1"))
                        controller.ActiveAudioSource.time = Mathf.Clamp(oldTime, 0, 58.9f);
                }
            }
            else
            {
                Debug.LogWarning("PlaylistMusic -controller not found");
            }
        }

        public static void ResumeMusic()
        {
            var controller = PlaylistController.InstanceByName("PlaylistMusic");
            if (controller != null)
                controller.ResumePlaylist();
            else
            {
                Debug.LogWarning("PlaylistMusic -controller not found");
            }
        }

        public static void PauseMusic()
        {
            var controller = PlaylistController.InstanceByName("PlaylistMusic");
            if (controller != null)
            {
                controller.StopPlaylist(false);
            }
            else
            {
                Debug.LogWarning("PlaylistMusic -controller not found");
            }


        }

        /// <summary>
        /// Sets language and both volumes from the options; Update_AudioListener then keeps the
        /// volumes in step every frame.
        /// </summary>
        public static void ApplyOptions()
        {
            if (GetInstance() == null)
                return;

            var o = _instance.Options;
            o.UpdateLanguage();
            PersistentAudioSettings.MixerVolume = o.AudioFXEnabled ? 1 : 0;
            PersistentAudioSettings.MusicVolume = o.MusicEnabled ? 1 : 0;

            SocialPlatform.InitNotifications();
        }

        private void Update()
        {
            if (!Loaded)
                return;

            Update_AudioListener();
        }

        private void Update_AudioListener()
        {
            // Both channels are silenced while an ad is visible or when their option is off; each
            // setting is written only when its value changes.
            float newMixVol = (Advertisement.IsAdVisible() || !Options.AudioFXEnabled) ? 0f : 1f;
            if (newMixVol != _mixerVol)
            {
                _mixerVol = newMixVol;
                PersistentAudioSettings.MixerVolume = _mixerVol;
            }

            float newMusicVol = (Advertisement.IsAdVisible() || !Options.MusicEnabled) ? 0f : 1f;
            if (newMusicVol != _musicVol)
            {
                _musicVol = newMusicVol;
                PersistentAudioSettings.MusicVolume = _musicVol;
            }
        }

        public void OnDataModelUpdate(Dictionary<string, string> values)
        {
            // Unsubscribes itself first, so one subscription handles exactly one server update;
            // IQLogic's error handler is removed along with it.
            IQLogic.GetInstance().IQF.dataModel.ChangedEvent -= OnDataModelUpdate;
            IQLogic.GetInstance().IQF.errorManager.ErrorEvent -= IQLogic.GetInstance().OnError;
            StartCoroutine(DataModelUpdateRoutine(values));
        }

        System.Collections.IEnumerator DataModelUpdateRoutine(Dictionary<string, string> values)
        {
            // Waits for the local profile so both copies exist before comparing.
            while (!Loaded)
                yield return null;

            var onlineAchievements = DataManager.LoadJsonFromDictToObject<AchievementStats>(values, "BRIRAVEL::ACHIEVEMENTS");
            var onlineInventory = DataManager.LoadJsonFromDictToObject<Inventory>(values, "BRIRAVEL::INVENTORY");
            var onlineWeaponProgress = DataManager.LoadJsonFromDictToObject<WeaponProgress>(values, "BRIRAVEL::WEAPONPROGRESS");
            var onlineCommonData = DataManager.LoadJsonFromDictToObject<CommonData>(values, "BRIRAVEL::COMMONDATA");

            // Only inventory and weapon progress decide whether the copies differ; achievements
            // follow whichever side is chosen, and common data is merged in every case.
            var onlineProfile = Tuple.Create(onlineInventory, onlineWeaponProgress);
            var localProfile = Tuple.Create(Inventory, WeaponProgress);

            if (IsDifferentProfile(onlineProfile, localProfile))
            {
                // A local profile equal to a fresh one has nothing to lose, so the server copy is
                // taken without asking.
                if (IsDefaultProfile(localProfile))
                {
                    NDF.Debug.Log("PROFILE SELECTOR: Local profile was default, autoselecting online profile.", NDF.Debug.cat.UI);

                    // The merge keeps flags, fly lists and the longer score list from both sides
                    // no matter which profile wins.
                    var common = CommonData.Merge(CommonData, onlineCommonData);
                    SetSelectedProfile(onlineProfile, onlineAchievements, common, false);
                }
                else if (IsDefaultProfile(onlineProfile))
                {
                    NDF.Debug.Log("PROFILE SELECTOR: Online profile was default, autoselecting local profile.", NDF.Debug.cat.UI);

                    var common = CommonData.Merge(CommonData, onlineCommonData);
                    SetSelectedProfile(localProfile, Achievements, common, false);
                    BlockerManager.Deactivate();
                    LoadingScreen.__DO_NOT_TOUCH_BLOCK = false;
                }
                else
                {
                    // Both copies hold progress, so the player chooses; the callback applies the
                    // answer and closes the popup.
                    PopUpGUIController.Instance.Open("profile_selector");
                    var psgui = PopUpGUIController.Instance.ContentRoot.GetComponentInChildren<ProfileSelectorGUI>(true);
                    NDF.Debug.Log("PROFILE SELECTOR: Displaying profile selector popup.", NDF.Debug.cat.UI);
                    psgui.Setup(localProfile, onlineProfile, (bool useOnline) =>
                    {
                        if (useOnline)
                        {
                            NDF.Debug.Log("PROFILE SELECTOR: Player selected online profile.", NDF.Debug.cat.UI);

                            var common = CommonData.Merge(CommonData, onlineCommonData);
                            SetSelectedProfile(onlineProfile, onlineAchievements, common, true);
                        }
                        else
                        {
                            NDF.Debug.Log("PROFILE SELECTOR: Player selected local profile.", NDF.Debug.cat.UI);

                            var common = CommonData.Merge(CommonData, onlineCommonData);
                            SetSelectedProfile(localProfile, Achievements, common, true);
                        }

                        PopUpGUIController.Instance.Close(false);
                    });
                }
            }
            else
            {
                NDF.Debug.Log("PROFILE SELECTOR: Profiles were similar.", NDF.Debug.cat.UI);

                var common = CommonData.Merge(CommonData, onlineCommonData);
                SetSelectedProfile(localProfile, Achievements, common, false);
                BlockerManager.Deactivate();
                LoadingScreen.__DO_NOT_TOUCH_BLOCK = false;
            }

            yield return 0;
        }

        /// <summary>
        /// True when either the inventories or the weapon progress differ, by each type's own
        /// IsDifferent check.
        /// </summary>
        private bool IsDifferentProfile(Tuple<Inventory, WeaponProgress> a, Tuple<Inventory, WeaponProgress> b)
        {
            return Inventory.IsDifferent(a._1, b._1) ||
                   WeaponProgress.IsDifferent(a._2, b._2);
        }

        /// <summary>
        /// A profile counts as default when it matches newly constructed sections.
        /// </summary>
        private bool IsDefaultProfile(Tuple<Inventory, WeaponProgress> a)
        {
            var profile = Tuple.Create(new Inventory(), new WeaponProgress());
            return !IsDifferentProfile(profile, a);
        }

        /// <summary>
        /// Replaces the sections, saves all of them and lifts the blockers. After a choice made in
        /// the popup, the loading block clears 0.5 seconds later instead of at once.
        /// </summary>
        private void SetSelectedProfile(Tuple<Inventory, WeaponProgress> profile, AchievementStats achievements, CommonData common, bool unblockDelay)
        {
            Achievements = achievements;
            Inventory = profile._1;
            WeaponProgress = profile._2;
            CommonData = common;

            // Fired with false and then true so currency listeners refresh for the newly selected
            // inventory.
            Inventory.TriggerCurrencyChangedEvent(false);
            Inventory.TriggerCurrencyChangedEvent(true);

            GetInstance().SaveProfile();
            BlockerManager.Deactivate();
            if (unblockDelay)
            {
                Loom.QueueOnMainThread(() =>
                {
                    LoadingScreen.__DO_NOT_TOUCH_BLOCK = false;
                }, 0.5f);
            }
            else
            {
                LoadingScreen.__DO_NOT_TOUCH_BLOCK = false;
            }
        }

        /// <summary>
        /// Whole seconds from DateTime ticks at the last focus loss; 0 means focus has not been
        /// lost yet.
        /// </summary>
        private long _timeWhenUnfocused = 0;

        /// <summary>
        /// Losing focus records the time and schedules local notifications. Regaining focus clears
        /// them again after 0.1 seconds and reloads the game after more than 600 seconds away.
        /// Nothing runs before the profile has loaded.
        /// </summary>
        void OnApplicationFocus(bool focused)
        {
            if (!Loaded)
                return;

            SocialPlatform.ConsumeNotifications();

            if (!focused)
            {
                PushNotificationRewards rewards = DataManager.GetSettings().PushRewards;
                _timeWhenUnfocused = DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond;

                if (Localizator.IsReady)
                {
                    // The crystal reminder needs a nonzero reward and a crystal balance at or
                    // below the configured limit.
                    if (rewards.CrystalAmount != 0 && GetInventory().Crystal <= rewards.CrystalAmountConstraint)
                    {
                        SocialPlatform.RegisterNotification(rewards.CrystalTimeConstraint,
                            Localizator.GetValueByKey("notification_free_crystals"),
                            new Dictionary<string, object>
                            {
                                { "func", "crystals"    },
                                { "crystal_amount", rewards.CrystalAmount.ToString() }
                            });
                    }

                    int boosterAmount = GetInventory().Items.Sum(x => x.Value);
                    // The booster reminder fires only when the summed item count equals the
                    // configured amount exactly; its payload lists the reward items with positive
                    // amounts.
                    if (boosterAmount == rewards.BoosterRewardItemAmountConstraint)
                    {
                        var dict = new Dictionary<string, object>();
                        dict.Add("func", "boosters");
                        foreach (var item in rewards.BoosterRewardData)
                        {
                            if (item.Value > 0)
                                dict.Add(item.Key.ToString(), item.Value.ToString());
                        }

                        SocialPlatform.RegisterNotification(rewards.BoosterRewardTimeConstraint,
                           Localizator.GetValueByKey("notification_free_boosters"),
                           dict);
                    }

                    if (DataManager.GetSettings().Features.LocalNotificationFourHours)
                    {
                        SocialPlatform.RegisterNotification(14400, Localizator.GetValueByKey("notification_four_hours"), null);
                    }
                    if (DataManager.GetSettings().Features.LocalNotificationOneDay)
                    {
                        SocialPlatform.RegisterNotification(24 * 60 * 60, Localizator.GetValueByKey("notification_one_day"), null);
                    }
                    if (DataManager.GetSettings().Features.LocalNotificationOneWeek)
                    {
                        SocialPlatform.RegisterNotification(605000, Localizator.GetValueByKey("notification_one_week"), null);
                    }
                    if (DataManager.GetSettings().Features.LocalNotificationTwoWeeks)
                    {
                        SocialPlatform.RegisterNotification(1200000, Localizator.GetValueByKey("notification_two_week"), null);
                    }
                    if (DataManager.GetSettings().Features.LocalNotificationOneMonth)
                    {
                        SocialPlatform.RegisterNotification(2600000, Localizator.GetValueByKey("notification_one_month"), null);
                    }
                    if (DataManager.GetSettings().Features.LocalNotificationTwoMonths)
                    {
                        // Twice the one-month delay, reusing the one-month text.
                        SocialPlatform.RegisterNotification(2 * 2600000, Localizator.GetValueByKey("notification_one_month"), null);
                    }

                    if (DataManager.GetSettings().Features.LocalNotificationBoostersRecharged)
                    {
                        int seconds = FreeBoosterManager.GetInstance().GetSecondsToWaitForAllBoosters();
                        // Skipped when no wait remains for the boosters.
                        if (seconds > 0)
                        {
                            SocialPlatform.RegisterNotification(seconds, Localizator.GetValueByKey("notification_free_boosters_available"), null);
                        }
                    }
                }
            }
            else
            {
                Loom.QueueOnMainThread(() =>
                {
                    SocialPlatform.ConsumeNotifications();
                }, 0.1f);

                // Left at 1000 s and back at 1700 s gives 700, which exceeds 600, so the game
                // reloads.
                if (_timeWhenUnfocused > 0 && (DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond - _timeWhenUnfocused) > 600)
                {
                    ReloadGame();
                }
            }
        }

        void OnApplicationQuit()
        {
            IsQuitting = true;
        }

        /// <summary>
        /// Polls each frame until loaded and until the saved offline round is set and differs from
        /// the current one. It then clears weekly data, stores the new online and offline round
        /// IDs, saves and reloads the game.
        /// </summary>
        private System.Collections.IEnumerator WeeklyResetRoutine()
        {
            while (!Loaded)
                yield return null;

            while (GetCommonData().WeeklyStats.OfflineRoundID < 0 || GetCommonData().WeeklyStats.OfflineRoundID == WeeklyChallengeHelper.GetOfflineRoundID())
                yield return null;

            WeeklyChallengeHelper.ResetSavedData();
            GetCommonData().WeeklyStats.RoundID = IQLogic.GetInstance().IQF.authenticationModel.RoundID;
            GetCommonData().WeeklyStats.OfflineRoundID = WeeklyChallengeHelper.GetOfflineRoundID();
            GetInstance().SaveProfile();
            ReloadGame();
        }
    }
}
