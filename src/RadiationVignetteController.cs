/*
 * Fades a screen vignette and a looping radiation sound with a damage counter between 0 and 1.
 * Hurt damage raises the counter, and LateUpdate lowers it steadily. The sound starts only after
 * the game is initialized, at a near-silent volume, and each frame its volume follows the counter.
 */
using UnityEngine;
using System.Collections;
using BriraVel;
using DarkTonic.MasterAudio;

public class RadiationVignetteController : MonoBehaviour
{
    [SoundGroupAttribute]
    public string RadiationSound;

    private tk2dSprite[] _sprites;
    private float _damageCounter;

    private float _lastAlpha = -1;

    private PlaySoundResult _radiationSoundResult;

    private void Awake()
    {
        _sprites = gameObject.GetComponentsInChildren<tk2dSprite>();
    }

    private IEnumerator Start()
    {
        while (!GameController.Instance.IsInitialized) yield return 0;

        if (!string.IsNullOrEmpty(RadiationSound))
        {
            _radiationSoundResult = MasterAudio.PlaySound(RadiationSound, 0.001f);
        }
    }

    private void LateUpdate()
    {
        if (!Profile.Loaded)
        {
            return;
        }

        float alpha;
        if (_sprites != null)
        {
            alpha = Mathf.Clamp01(_damageCounter);
            // The counter decays by 0.4 per second, so a full vignette fades out in 2.5 seconds.
            _damageCounter = Mathf.Max(0, _damageCounter - Time.deltaTime * 0.4f);

            // Sprites are recoloured only when the alpha changes; _lastAlpha starts at −1 so the
            // first frame always applies.
            if (!Utility.Approximately(alpha, _lastAlpha))
            {
                foreach (var item in _sprites)
                {
                    item.color = Utility.CopyColor(item.color, a: alpha);
                }

                _lastAlpha = alpha;
            }
        }

        if (_radiationSoundResult != null && _radiationSoundResult.ActingVariation != null)
        {
            // The volume is twice the counter, clamped to 0.001–1, so it is full at a counter of
            // 0.5 and drops to 0 when effects audio is off.
            float volume = BriraVel.Profile.GetOptions().AudioFXEnabled ? Mathf.Clamp(_damageCounter * 2, 0.001f, 1f) : 0;
            _radiationSoundResult.ActingVariation.FadeToVolume(volume, 0);
        }
    }

    private float OnPlayerHurt(float damage, Vector2? hitLocation, Vector2? kickback, DamageType hitType)
    {
        if (GameController.Instance.HasFinished)
        {
            return damage;
        }

        // Each point of damage adds 0.04, so 25 damage fills the counter; no counting happens once
        // the game has finished.
        _damageCounter = Mathf.Clamp01(_damageCounter + damage * 0.04f);
        return damage;
    }
}
