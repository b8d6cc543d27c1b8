/*
 * Tracks a kill combo through static members backed by one instance that Awake registers. AddKill
 * pays base score at once, adds combo value that picks a tier by threshold, and restarts the timer
 * at that tier's timeout. Update counts the timer down. When it runs out with kills recorded,
 * ExpireCombo pays the tier reward, shows the tier's announcement and sound, raises OnComboExpire
 * and clears the combo.
 */
using System;
using UnityEngine;
using BriraVel;
using DarkTonic.MasterAudio;


public class ComboSystem : MonoBehaviour {
    private static ComboSystem _instance;

    /// <summary>
    /// Raised only when an expiring combo pays a positive reward.
    /// </summary>
    public static Action OnComboExpire;


    public static float Timer { get; private set; }
    public static int KillCount { get; private set; }
    public static int ScoreValue {
        get {
            return _instance == null ? 0 : _instance.GetComboInfo()._1.Reward;
        }
    }

    /// <summary>
    /// Falls from 1 to 0 as the timer runs; timeout 3 with 1.5 left gives 0.5. A timeout of zero or
    /// less gives 0.
    /// </summary>
    public float TimeoutProgress {
        get {
            float timeout = GetComboInfo()._1.Timeout;
            return timeout <= 0f ? 0f : 1 - Mathf.Clamp01(Timer / timeout);
        }
    }


    private float _totalComboValue;
    private float _scoreValue;


    private void Awake() {
        _instance = this;
    }


    private void OnDestroy() {
        _instance = null;
        Timer = 0f;
    }


    private void Update() {
        // Timer can go below zero; the combo expires on the first frame it is at or below zero
        // with kills recorded.
        if(Timer <= 0f) {
            if(KillCount != 0) {
                ExpireCombo();
            }
        }
        else {
            Timer -= Time.deltaTime;
        }
    }


    public static void AddKill(float comboValue, int scoreValue, Vector3 position) {
        // Kills are dropped when there is no instance or it is disabled.
        if(_instance != null && _instance.isActiveAndEnabled) {
            var settings = DataManager.GetBattleSettings();

            ++KillCount;
            _instance._scoreValue += scoreValue * settings.Combo.ComboBonusMultiplier;
            _instance.AddComboValue(comboValue);
            // Base score is paid for every kill; the tier reward is added separately on expiry.
            GameController.Instance.Player.AddScore(scoreValue * settings.Combo.BaseScoreMultiplier);
        }
    }


    public static void ExpireCombo(bool disableAnnouncement = false) {
        if(_instance == null) return;

        var comboInfo = _instance.GetComboInfo();

        // The tier reward is paid only when it is positive, and only then do the announcement,
        // sound and event follow.
        if(comboInfo._1.Reward > 0) {
            int reward = comboInfo._1.Reward;
            GameController.Instance.Player.AddScore(reward);

            if(!GameController.Instance.HasFinished && !disableAnnouncement) {
                // Tiers without an announcement or sound have null entries in GetComboInfo, so
                // nothing is shown for them.
                if(comboInfo._2 != null) {
                    var announcment =
                        PoolingSystem.Instance.Get<KillAnnouncementController>(
                        "Battle/AnnouncementKill",
                        new Vector3(0f, 4f, 0f));

                    announcment.Setup(reward, comboInfo._2);
                }

                if(comboInfo._3 != null) {
                    MasterAudio.PlaySound(comboInfo._3);
                }
            }

            if(OnComboExpire != null) {
                OnComboExpire();
            }
        }

        // The combo is cleared whether or not a reward was paid.
        KillCount = 0;
        _instance._scoreValue = 0f;
        _instance._totalComboValue = 0f;
    }


    private void AddComboValue(float value) {
        _totalComboValue += value;
        // The timer restarts with the timeout of the tier reached after adding the value, so
        // moving up a tier can change the time left.
        Timer = GetComboInfo()._1.Timeout;
    }


    /// <summary>
    /// Each tier runs until the next tier's threshold. With thresholds 3, 6, 10 and 15, a value of
    /// 7 is MegaKill and 15 or more is MonsterKill.
    /// </summary>
    private Tuple<ComboSettings.Level, string, string> GetComboInfo() {
        var settings = DataManager.GetBattleSettings().Combo;
        if(_totalComboValue < settings.MultiKill.ValueTreshold) {
            return new Tuple<ComboSettings.Level, string, string>(settings.Base, null, null);
        }
        else if(_totalComboValue < settings.MegaKill.ValueTreshold) {
            return new Tuple<ComboSettings.Level, string, string>(settings.MultiKill, "announcement_multikill", "QueenMultikill");
        }
        else if(_totalComboValue < settings.UltraKill.ValueTreshold) {
            return new Tuple<ComboSettings.Level, string, string>(settings.MegaKill, "announcement_megakill", "QueenMegakill");
        }
        else if(_totalComboValue < settings.MonsterKill.ValueTreshold) {
            return new Tuple<ComboSettings.Level, string, string>(settings.UltraKill, "announcement_ultrakill", "QueenUltrakill"); ;
        }
        else {
            return new Tuple<ComboSettings.Level, string, string>(settings.MonsterKill, "announcement_monsterkill", "QueenMonsterkill");
        }
    }
}
