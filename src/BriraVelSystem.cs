/*
 * Runs one battle-wide meter that fills from gameplay, becomes available when full, and, once
 * launched, drains over a set duration while custom music plays. The state moves from UNAVAILABLE
 * to AVAILABLE through IncrementBriraVel or FillBriraVel, to ACTIVE through ActivateBriraVel's
 * coroutine, and back when that coroutine ends or Stop is called. The static accessors read the
 * one live instance and report UNAVAILABLE when none exists. Update only mirrors the state into
 * the UI.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using System.Collections;
using BriraVel;

public class BriraVelSystem : MonoBehaviour
{
    public enum State
    {
        UNAVAILABLE,
        AVAILABLE,
        ACTIVE
    }

    private const string _bbMusicTrack = "beemania";

    private static BriraVelSystem _instance;
    private State _bbState;
    /// <summary>
    /// A latch so the sound, announcement and analytics event fire once each time the state becomes
    /// AVAILABLE; it is cleared in any other state.
    /// </summary>
    private bool _beemaniaBecameAvailable;

    /// <summary>
    /// Static, so the value survives when this component is destroyed and a new one awakes.
    /// </summary>
    public static float BBProgress;

    public GameObject BBUIRoot;

    public tk2dClippedSprite BBBarForeground;
    public GameObject BBBarBackground;

    public GameObject LaunchBBButton;

    public static State BBState   { get { return _instance == null ? State.UNAVAILABLE : _instance._bbState; } }
    public static bool BBActive   { get { return _instance == null ? false : _instance._bbState == State.ACTIVE; } }
    public static bool Hide { get; set; }

    private void Awake()
    {
        _instance = this;

        // Progress carried over full makes the buzz available right away.
        if (BBProgress == 1.0f)
        {
            _bbState = State.AVAILABLE;
        }
    }

    private void OnDestroy()
    {
        _instance = null;
    }

    private void Update()
    {
        // Developer BB Activation
        if (Input.GetKeyDown(KeyCode.U))
        {
            FillBriraVel();

            if (Input.GetKey(KeyCode.LeftShift))
            {
                ActivateBriraVel();
            }
        }

        // In tower tutorials the BB bar is not shown.
        if (Hide)
        {
            BBUIRoot.SetActive(false);
            return;
        }

        BBUIRoot.SetActive(true);

        if (_bbState == State.AVAILABLE)
        {
            LaunchBBButton.SetActive(true);
            BBBarForeground.gameObject.SetActive(false);
            BBBarBackground.gameObject.SetActive(false);

            if(!_beemaniaBecameAvailable)
            {
                MasterAudio.PlaySound("BriraVelButton");
                GameController.Instance.Announcer.Announce(Localizator.GetValueByKey("battle_announce_briravel_available"), string.Empty);
                BriraVel.AnalyticsWrapper.Custom("BriraVelGained", false, BriraVel.AnalyticsWrapper.Param("level_id", GameController.Instance.Stats.CurrentWave), BriraVel.AnalyticsWrapper.Param("level_id_string", "level_"+GameController.Instance.Stats.CurrentWave.ToString()));
                _beemaniaBecameAvailable = true;
            }
        }
        else
        {
            LaunchBBButton.SetActive(false);
            BBBarForeground.gameObject.SetActive(true);
            BBBarBackground.gameObject.SetActive(true);

            // In ACTIVE this shows the draining meter; in UNAVAILABLE it shows the filling one.
            BBBarForeground.SetHeight(BBProgress);
            _beemaniaBecameAvailable = false;
        }
    }

    public void ActivateBriraVel()
    {
        if (GameController.Instance.GameState != GameController.State.RUNNING)
        {
            Debug.LogWarning("BriraVel can only be activated while the game is running.");
            return;
        }

        // The coroutine runs on the live instance, which sets ACTIVE and counts the use in the
        // battle stats.
        _instance.StartCoroutine(_instance.EnrageRoutine());
    }

    public static void IncrementBriraVel(float delta)
    {
        // Delta is scaled by total heat: with heat 2 and a speedup of 0.25 per level it grows by
        // 1.5 times.
        BattleSettings battleSettings = DataManager.GetBattleSettings();

        // Account for heat levels.
        delta *= 1.0f + GameController.Instance.Player.TotalHeatLevel * battleSettings.BriraVel.ActivationSpeedupPerHeatLevel;

        // Progress grows only while UNAVAILABLE; an available or active meter ignores increments.
        if (_instance == null || BBState != State.UNAVAILABLE)
        {
            return;
        }

        float briraVelActivationTime = DataManager.GetBattleSettings().BriraVel.ActivationTime;
        // Each unit of scaled delta adds 1/ActivationTime, so with ActivationTime 60 a delta of 3
        // adds 0.05; a non-positive ActivationTime adds nothing.
        BBProgress += (briraVelActivationTime > 0) ? (delta / briraVelActivationTime) : 0;

        if (BBProgress >= 1.0f)
        {
            // Overshoot is clamped to exactly 1 so that Awake's full check can carry the ready
            // state into a new instance.
            BBProgress = 1.0f;
            _instance._bbState = State.AVAILABLE;
        }
    }

    public static void FillBriraVel()
    {
        if (_instance == null)
        {
            return;
        }

        _instance._bbState = State.AVAILABLE;
        BBProgress = 1;
    }

    public static void NotifyHeatAdvance()
    {
        if (_instance == null)
        {
            return;
        }
    }

    public static void Stop()
    {
        // Does nothing when no instance exists or it is disabled, leaving coroutines and music as
        // they are.
        if (_instance == null || !_instance.isActiveAndEnabled)
        {
            return;
        }

        // Only an active buzz is reset, its meter emptied; an AVAILABLE one stays ready.
        if (_instance._bbState == State.ACTIVE)
        {
            BBProgress = 0;
            _instance._bbState = State.UNAVAILABLE;
        }

        // Stopping all coroutines ends a running EnrageRoutine before its own reset, which is why
        // ACTIVE is reset above.
        _instance.StopAllCoroutines();
        GameController.Instance.BGController.CancelCustomMusic(_bbMusicTrack);
    }

    private IEnumerator EnrageRoutine()
    {
        _bbState = State.ACTIVE;
        GameController.Instance.Stats.BriraVelesUsed++;
		
		BriraVel.AnalyticsWrapper.Custom("BriraVelUsed", false, BriraVel.AnalyticsWrapper.Param("level_id", GameController.Instance.Stats.CurrentWave), BriraVel.AnalyticsWrapper.Param("level_id_string", "level_"+GameController.Instance.Stats.CurrentWave.ToString()));

        PoolingSystem.Instance.Get("Battle/AnnouncementBriraVel");

        GameController.Instance.BGController.PlayCustomMusic(_bbMusicTrack);
        BattleSettings bs = DataManager.GetBattleSettings();

        float timer = 0;
        while (timer < bs.BriraVel.Duration)
        {
            // Progress falls linearly from 1 toward 0: with Duration 10 and timer 2.5 it is 0.75.
            BBProgress = Mathf.Clamp01((bs.BriraVel.Duration - timer)/ bs.BriraVel.Duration);

            timer += Time.deltaTime;
            yield return 0;
        }

        GameController.Instance.BGController.CancelCustomMusic(_bbMusicTrack);

        BBProgress = 0;
        _bbState = State.UNAVAILABLE;
    }
}
