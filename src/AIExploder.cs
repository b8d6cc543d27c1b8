/*
 * Spawns two effects and a circle of damage at a given transform, and on kills updates bee kill
 * stats according to DamageSource. The _exploded flag is cleared in OnEnable. With ExplodeOnce
 * set, CreateExplosion therefore fires at most once per enable, and the object can explode again
 * after being disabled and re-enabled. The editor gizmo draws the Range field when
 * DEBUGRangeForTransform is on.
 */
using UnityEngine;

/// <summary>
/// AI module for dummy explosions.
/// </summary>
public class AIExploder : MonoBehaviour
{

    /// <summary>
    /// Selects which kill counters the damage callback increments; UNDEFINED skips stat updates
    /// entirely.
    /// </summary>
    public enum Source
    {
        UNDEFINED,
        BEE_WEAPON,
        BEE_ABILITY
    }

    private bool _exploded;

    public bool ExplodeOnce = true;
    public float Range;
    public LayerMask TargetMask;

    public bool IgnoreOrigin;
    public float ScreenShake;

    public string SoundEffect;



    public bool DEBUGRangeForTransform;
    public bool ScaleWithTransformScale;

    public Source DamageSource;

    public void CreateExplosion(Transform origin, float damage, float kickforce = 1f, float? overrideRange = null)
    {
        // A non-null overrideRange, e.g. 3, replaces Range for this call only; null falls back to
        // the field.
        float range = overrideRange.HasValue ? overrideRange.Value : Range;

        // A range of zero or less aborts before any effect or damage, so a zero Range with no
        // override disables the explosion. _exploded is set before anything is spawned.
        if (range <= 0.0f || ExplodeOnce && _exploded)
        {
            return;
        }
        _exploded = true;

        Vector3 position = origin.position;

        BattleUtility.SpawnEffect(position,
                                  "Battle/AnnouncementBoom",
                                  null,
                                  string.Empty,
                                  0.0f,
                                  true,
                                  0.4f);

        // The explosion effect is scaled uniformly by range, so a range of 2 gives a scale of
        // (2,2,2). It also carries the configured sound and screen shake.
        BattleUtility.SpawnEffect(position,
                                  "FX/GenericExplosion",
                                  Vector3.one * range,
                                  SoundEffect,
                                  ScreenShake,
                                  true);

        // Damage and kick are passed as half-to-full ranges, e.g. damage 10 gives (5,10). With
        // ScaleWithTransformScale only the hurt radius is multiplied by the x scale; the effect
        // above keeps the unscaled range.
        BattleUtility.HurtCircle(position,
                                 ScaleWithTransformScale ? range * transform.localScale.x : range,
                                 TargetMask,
                                 new Vector2(damage * 0.5f, damage),
                                 new Vector2(kickforce * 0.5f, kickforce),
                                 null,
                                 (kills) =>
                                 {
                                     if (DamageSource == Source.UNDEFINED)
                                     {
                                         return;
                                     }
                                     // Only kills on the Fly layer count. BEE_ABILITY increments
                                     // both the general and the ability counters, while BEE_WEAPON
                                     // increments only the general one.
                                     for (int i = 0; i < kills.Count; ++i)
                                     {
                                         // Increase stats here.
                                         if (kills[i].layer == LayerMask.NameToLayer("Fly"))
                                         {
                                             switch (DamageSource)
                                             {
                                                 case Source.BEE_WEAPON:
                                                     GameController.Instance.Stats.BeeKills++;
                                                     break;
                                                 case Source.BEE_ABILITY:
                                                     GameController.Instance.Stats.BeeKills++;
                                                     GameController.Instance.Stats.BeeAbilityKills++;
                                                     break;
                                             }
                                         }
                                     }
                                 });

    }

    private void OnEnable()
    {
        _exploded = false;
    }

    private void OnDrawGizmos()
    {
        if (DEBUGRangeForTransform)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position, Range);
        }
    }

}
