/*
 * Moves the object once from MinPosition to MaxPosition along Curve over a given time, then hides
 * it; calling Play again restarts the flight from the beginning.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using UnityEngine;

public class BattleManualFlyBy : MonoBehaviour
{
    private Transform _transform;

    public Vector3 MinPosition;
    public Vector3 MaxPosition;
    public AnimationCurve Curve;

    private void Awake()
    {
        _transform = GetComponent<Transform>();
        _transform.position = MinPosition;
    }

    public void Play(float duration)
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(PlayRoutine(duration));
    }

    private IEnumerator PlayRoutine(float duration)
    {
        var timer = 0f;
        // Negative durations become 0, which skips the loop and jumps straight to MaxPosition.
        duration = Mathf.Max(0f, duration);
        while (timer < duration)
        {
            // Curve maps normalized time to the blend factor; Lerp clamps that factor to 0..1, so
            // curve overshoot does not pass the endpoints.
            var t = timer / duration;
            _transform.position = Vector3.Lerp(MinPosition, MaxPosition, Curve.Evaluate(t));
            timer += Time.deltaTime;
            yield return 0;
        }
        _transform.position = MaxPosition;
        gameObject.SetActive(false);
    }
}
