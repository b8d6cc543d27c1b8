/*
 * Each time the object is enabled, plays an optional sound and eases its uniform scale from
 * EaseRange.x toward EaseRange.y over EaseDuration. Disabling stops the animation.
 */
using UnityEngine;
using System.Collections;

using DarkTonic.MasterAudio;

/// <summary>
/// Gameplay announcement.
/// </summary>
public class Announcement : MonoBehaviour
{

    private Transform _transform;

    public EaseType Easer;
    public Vector2 EaseRange;
    public float EaseDuration;

    [SoundGroup]
    public string SoundEffect;

    private void OnEnable()
    {
        StartCoroutine(EaseRoutine());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator EaseRoutine()
    {
        // Skips everything while a game controller exists and the game is not running; with no
        // controller the announcement still plays.
        if (GameController.Instance != null && GameController.Instance.GameState != GameController.State.RUNNING)
        {
            yield break;
        }

        // Play sound effect.
        if (!string.IsNullOrEmpty(SoundEffect))
        {
            DarkTonic.MasterAudio.MasterAudio.PlaySound(SoundEffect, 1.0f);
        }

        if (_transform == null)
        {
            _transform = GetComponent<Transform>();
        }
        
        Interpolate.Function easeFunc = Interpolate.Ease(Easer);
        
        float _timer = 0.0f;
        // Scale is applied before the timer advances, so the last value applied comes from a timer
        // just under EaseDuration.
        while (_timer < EaseDuration)
        {          
            _transform.localScale = Vector3.one * easeFunc(EaseRange.x, EaseRange.y, _timer, EaseDuration);
            _timer += Time.deltaTime;
            yield return null;
        }
    }

}
