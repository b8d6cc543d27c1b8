/*
 * A wandering fly whose volatile state is toggled by a coroutine started in each Setup. It starts
 * after a random 0 to 2 second delay, then flips every 1.5 to 3 seconds. While volatile, it shows
 * an effect sprite and plays a pulse sound. Dying while volatile triggers an explosion of
 * SecondaryDamage through AIExploder instead of the normal death, which counts toward
 * BoomFliesExploded. Overkill always releases the fly, but it only announces the splat when the
 * fly is not volatile. Evasion works as in the basic fly.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using UnityEngine;

[RequireComponent(typeof(AIWanderer))]
[RequireComponent(typeof(AIExploder))]
public class FlyBoom : FlyBase
{
    private AIWanderer _wanderer;
    private AIExploder _exploder;

    private PlaySoundResult _pulseSound = null;

    public tk2dSprite VolatilityEffectSprite;

    public bool IsVolatile
    {
        get;
        private set;
    }

    protected override void OnAwake()
    {
        _wanderer = GetComponent<AIWanderer>();
        _exploder = GetComponent<AIExploder>();
    }

    protected override void OnSetup()
    {
        _wanderer.WanderFactor = Vector2.one * Data.WanderingModifier;

        StartCoroutine(VolatilityRoutine());
    }

    protected override void OnAliveUpdate()
    {
        //Movement
        _velocity = Vector3.right * Velocity * DifficultyModifier + _wanderer.WanderPosition;
        
        //Visual and sound fx
        if (IsVolatile)
        {
            VolatilityEffectSprite.gameObject.SetActive(true);

            if (_pulseSound == null)
            {
                // The pulse plays once per volatile spell. Clearing _pulseSound when the fly turns
                // stable lets the next spell play it again.
                _pulseSound = MasterAudio.PlaySound("BoomFly_Pulse");
            }
        }
        else
        {
            VolatilityEffectSprite.gameObject.SetActive(false);
            _pulseSound = null;
        }

        //Evasive mechanism
        if (_damageCounter > Health.Maximum * Data.EvasionTreshold)
        {
            _damageCounter = 0;
            Evade();
        }

        base.OnAliveUpdate();
    }

    protected override void OnDeath()
    {
        if (IsVolatile)
        {
            AddScore();
            HandleDeathSounds();

            //we need to make sure we retain the splatter radius here...
            if (Data.SecondaryDamageRange > 0)
            {
                // The exploder range is overwritten only when the data gives a positive range.
                _exploder.Range = Data.SecondaryDamageRange;
            }

            _exploder.CreateExplosion(Transform, Data.SecondaryDamage);
            // Uses Health.Kill(true) instead of base.OnDeath, so no falling corpse, death splats
            // or pieces are set up here.
            Health.Kill(true);

            MasterAudio.PlaySound("BoomFlyDeathExplosion");

            GameController.Instance.Stats.BoomFliesExploded ++;
        }
        else
        {
            base.OnDeath();
        }
    }

    protected override void OnOverkill()
    {
        if (SplatOnOverkill && !SplatOnDeath)
        {
            PoolingSystem.Release(gameObject);

            if (!IsVolatile)
            {
                MasterAudio.PlaySound("Splats");

                BattleUtility.SpawnEffect(Transform.position, "Battle/AnnouncementSplats");
            }

            SpawnMultiSplat(SplatRadius, SplatCount, false);

            SpawnPieces(true);
        }
    }

    private IEnumerator VolatilityRoutine()
    {
        bool first = true;
		yield return new WaitForSeconds(Random.Range(0F, 2F));

		while (true)
		{
			// first never changes, so every pass flips IsVolatile.
			IsVolatile ^= first;
			yield return new WaitForSeconds(Random.Range(1.5F, 3F));
		}
    }
}
