/*
 * Static battle helpers spawn pooled visual effects, apply area damage in a circle and format
 * multiplier labels. HurtCircle collects Health components from a 2D overlap query, then starts
 * HurtRoutine on Loom.Current, which waits one frame before applying distance-scaled damage and
 * kickback and reporting kills.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using BriraVel;
using DarkTonic.MasterAudio;

public class BattleUtility
{
    private static BattleUtility _instance;

    /// <summary>
    /// The overlap query fills this shared buffer, so colliders beyond the first 128 are dropped.
    /// </summary>
    private static readonly Collider2D[] _resultCache = new Collider2D[128];
    private static readonly List<GameObject> _killCache = new List<GameObject>(128);

    /// <summary>
    /// The lazily created instance exists only so the instance coroutine HurtRoutine has an object
    /// to run on.
    /// </summary>
    private static BattleUtility Instance
    {
        get
        {
            if (_instance == null)
                _instance = new BattleUtility();
            return _instance;
        }
    }

    public static void SpawnSparkles(Vector3 position, int count = 20, float maxVelocity = 5f)
    {
        for (int i = 0; i < count; i++)
        {
            var rand = Utility.RandomRotation();
            var sparkle = PoolingSystem.Instance.Get("FX/CommonSparkle", position, rand);
            var mover = sparkle.GetComponent<TransformMover>();
            if (mover != null)
            {
                // Scaling a random point inside the unit circle gives each sparkle a speed
                // anywhere from zero up to maxVelocity, with zero z.
                var dir = (Vector3) UnityEngine.Random.insideUnitCircle * maxVelocity;
                mover.Direction = dir;
            }
        }
    }

    public static void SpawnEffect(Vector3 position, string prefab, Vector3? scale = null, string soundEffect = "", float screenShake = 0f, bool useRandomRotation = true, float rate = 1f)
    {
        // The rate is a spawn chance: with rate 0.25, about three calls in four return here, and
        // any rate of 1 or more always spawns.
        if (rate < 1f)
        {
            if (UnityEngine.Random.value > rate) return;
        }
        var fx = PoolingSystem.Instance.Get<Transform>(prefab, position, useRandomRotation ? Utility.RandomRotation() : Quaternion.identity);
        if (scale != null)
        {
            fx.localScale = scale.Value;
        }
        if (!String.IsNullOrEmpty(soundEffect))
        {
            MasterAudio.PlaySound(soundEffect);
        }
        if (screenShake > 0f)
        {
            GameController.SafeShakeCamera(screenShake);
        }
    }

    /// <summary>
    /// The list handed to this callback is the shared kill cache, which the next HurtRoutine
    /// clears, so copy it to keep it.
    /// </summary>
    public delegate void KillDelegate (List<GameObject> kills);

    public static bool HurtCircle(Vector3 position, float radius, LayerMask mask, Vector2 damageRange, Vector2 kickbackRange, List<GameObject> blacklist = null, KillDelegate onKills = null)
    {
        if (radius <= 0f)
        {
            return false;
        }
        var hitSomething = false;
        var resultCount = Physics2D.OverlapCircleNonAlloc(position, radius, _resultCache, mask);
        var hits = new List<Health>(resultCount);
        for (var i = 0; i < resultCount; i++)
        {
            var hit = _resultCache[i].gameObject;
            // Every collider seen is added to the blacklist, even one without Health, so reusing
            // the list across calls hits each object once, and a second collider on the same
            // object is skipped.
            if (blacklist != null)
            {
                if (blacklist.Contains(hit))
                {
                    continue;
                }
                else
                {
                    blacklist.Add(hit);
                }
            }

            var health = hit.GetComponent<Health>();
            if (health != null)
            {
                hits.Add(health);
                // This only means a Health was found, since damage is applied a frame later and
                // may kill nothing.
                hitSomething = true;
            }
        }

        if (hits.Count > 0)
        {
            Loom.Current.StartCoroutine(Instance.HurtRoutine(hits, position, radius, damageRange, kickbackRange, onKills));
        }

        return hitSomething;
    }

    IEnumerator HurtRoutine (List<Health> hits, Vector3 position, float radius, Vector2 damageRange, Vector2 kickbackRange, KillDelegate onKills = null)
    {
        yield return null; // kickoff 1 frame delay
        _killCache.Clear();

        for (var i = 0; i < hits.Count; i++)
        {
            var damage = damageRange.x;
            var kickforce = kickbackRange.x;
            var kickback = Vector3.zero;

            var toHit = position - hits[i].transform.position;
            var toHitMag = toHit.magnitude;
            // The factor is 1 at the center and 0 at the edge: at radius 4 and distance 1 it is
            // 0.75, so damageRange (10, 30) gives 10 + 20 × 0.75 = 25; Lerp clamps it, so a target
            // farther than the radius gets the x value.
            var rangeFactor = 1 - toHitMag / radius;

            if (damageRange.x != damageRange.y)
            {
                damage = Mathf.Lerp(damageRange.x, damageRange.y, rangeFactor);
            }

            if (kickbackRange.x != kickbackRange.y)
            {
                kickforce = Mathf.Lerp(kickbackRange.x, kickbackRange.y, rangeFactor);
            }

            // The direction runs from the target toward the center, and a zero distance is skipped
            // to avoid dividing by zero.
            if (kickforce > 0 && toHitMag > 0)
            {
                var toHitNorm = toHit / toHitMag;
                kickback = toHitNorm * kickforce;
            }

            if (hits[i].Hurt(damage, null, (Vector2) kickback, DamageType.PIERCE))
            {
                _killCache.Add(hits[i].gameObject);
            }
        }

        if (_killCache.Count > 0 && onKills != null)
        {
            onKills.Invoke(_killCache);
        }
    }

    /// <summary>
    /// Equal x and y skip the interpolation, so every target in range takes the full damage and
    /// kickback.
    /// </summary>
    public static bool HurtCircle(Vector3 position, float radius, LayerMask mask, float damage, float kickback, List<GameObject> blacklist = null, KillDelegate onKills = null)
    {
        return HurtCircle(position, radius, mask, Vector2.one * damage, Vector2.one * kickback, blacklist, onKills);
    }

    public static string FormatMultiplier (float value)
    {
        // A value with at most one significant decimal gets one place, so 1.5 becomes "1.5x" and 2
        // becomes "2.0x", while 1.234 rounds to 123 and becomes "1.23x".
        if (Mathf.RoundToInt(value * 100f) % 10 == 0 )
        {
            return string.Format("{0:0.0}x", value);
        }
        else
        {
            return string.Format("{0:0.00}x", value);
        }
    }
}
