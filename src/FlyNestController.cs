using UnityEngine;
using System.Collections;

using BriraVel;

/// <summary>
/// FlyNest controller.
/// It gets destroyed when it passes the splat threshold on the player's screen,
/// or if its health drops 0.
/// If spawning is enabled and it has some prefabs to spawn,
/// it will do it whenever it is visible to player's camera eyes.
/// </summary>
[RequireComponent(typeof(Renderer))]
[RequireComponent(typeof(Health))]
public class FlyNestController : PropController
{

    private Renderer _renderer;
    
    public int Health = 200;

    /// <summary>
    /// X-coordinate where splat is happened.
    /// </summary>
    public float SplatTresholdX = 0.5f;

    /// <summary>
    /// Interval for every spawn.
    /// </summary>
    public float SpawnInterval = 1.0f;

    /// <summary>
    /// Prefab adress to use for spawning.
    /// To disable spawning, simply leave this empty.
    /// </summary>
    public string SpawnPrefab = string.Empty;
    
    /// <summary>
    /// Variable for a burst point for every spawn.
    /// If variance is non-zero, the velocity will differentiate every active spawn burst.
    /// </summary>
    public Vector3 BurstVelocity;

    /// <summary>
    /// Variance if given (assumes non-zero), will affect BurstVelocity with circular random area.
    /// </summary>
    public float BurstVelocityVariance;

    public string HurtEffect = "FX/BloodSplatterExtraTiny";
    public string DeathSplatterEffect = "FX/BloodSplatterMedium";

    public string[] DeathPieceSprites;
    public int DeathPieceSpawnCount = 0;
    public float DeathPieceFadeTime = 0.7f;

    /// <summary>
    /// Offset for spawn point.
    /// </summary>
    public Vector3 SpawnPointOffset;

    public Vector3 HealthBarOffset;

    private HealthBar _healthBar;

    /// <summary>
    /// Splats count is determined by given x and y-components.
    /// Only integer values are used here, so please only use whole numbers.
    /// </summary>
    public Vector2 SplatSpawnCount;

    private float _wiggleSeed;

    protected override void Awake()
    {
        base.Awake();

        _renderer = GetComponent<Renderer>();
        // A random phase in [0, π) keeps nests from wiggling in step.
        _wiggleSeed = Mathf.PI * Random.value;

        // The health bar is taken from the pool once, then shown and hidden by OnEnable and
        // OnDisable across pooled reuse.
        _healthBar = PoolingSystem.Instance.Get<HealthBar>("Battle/HealthBar");
        _healthBar.Setup(gameObject, HealthBarOffset, "gui_health_bar_enemy", 1.0f);
    }

    protected override void Update()
    {
        base.Update();
        // Vertical scale oscillates between 0.975 and 1.025.
        Sprite.scale = new Vector3(1.0f, 1.0f + Mathf.Sin((Time.time + _wiggleSeed) * 4.0f) * 0.025f, 1.0f);
        // Viewport x runs from 0 at the left edge to 1 at the right, so the default 0.5 splats the
        // nest as it passes mid-screen. This is suppressed once the game has finished.
        if (Camera.main.WorldToViewportPoint(Transform.position).x < SplatTresholdX && !GameController.Instance.HasFinished)
        {
            // Splat
            Splat();

            // The integer Random.Range excludes its maximum, so adding 1 makes y inclusive; for
            // example, (2, 4) yields 2, 3 or 4.
            int count = Random.Range((int)SplatSpawnCount.x, (int)SplatSpawnCount.y + 1);
            for (int i = 0; i < count; ++i)
            {
                // Splat has already released this object to the pool, but its position is still
                // read for the burst spawns.
                Spawn();
            }
        }
    }

    private void OnEnable()
    {
        if (_healthBar != null)
        {
            _healthBar.gameObject.SetActive(true);
        }

        // Health is reset on every enable so that reused nests start full. The spawner restarts
        // here because Splat stops it.
        GetComponent<Health>().Setup(Health, 0.0f, OnDeath, OnHurt);
        StartCoroutine(SpawnerRoutine());
    }

    private void OnDisable()
    {
        if (_healthBar != null)
        {
            _healthBar.gameObject.SetActive(false);
        }
    }

    private void OnDeath()
    {
        Splat();
    }

    /// <summary>
    /// Damage passes through unchanged; only effects are added here.
    /// </summary>
    private float OnHurt(float damage, Vector2? hitLocation, Vector2? kickback, DamageType hitType)
    {
        switch (hitType)
        {
            case DamageType.BLUNT:
                DarkTonic.MasterAudio.MasterAudio.PlaySound("Splats");
                break;
        }

        Vector2 position = hitLocation.HasValue ? hitLocation.Value : (Vector2)Transform.position;
        position += Random.insideUnitCircle * 0.25f;

        PoolingSystem.Instance.Get(HurtEffect, position, Utility.RandomRotation());
        return damage;
    }

    private void Splat()
    {
        // Stops the spawner before release so that a pooled nest does not keep spawning.
        StopAllCoroutines();

        for (int i = 0; i < 5; ++i)
        {
            // Five splatters land within 1.2 of a point 1.2 above the nest. They are sorted one
            // above the nest sprite, and pieces two above.
            Vector3 position = transform.position + Vector3.up * 1.2f;
            position += (Vector3)Random.insideUnitCircle * 1.2f;

            tk2dSprite sprite = PoolingSystem.Instance.Get<tk2dSprite>(DeathSplatterEffect, position, Utility.RandomRotation());

            if (sprite != null)
            {
                sprite.SortingOrder = Sprite.SortingOrder + 1;
            }
        }

        if (DeathPieceSprites.Length > 0)
        {
            for (int i = 0; i < DeathPieceSpawnCount; ++i)
            {
                Vector3 position = transform.position + (Vector3)Random.insideUnitCircle * 0.5f;

                Particle p = PoolingSystem.Instance.Get<Particle>("Enemies/FlyPiece", position, Utility.RandomRotation());
                // Lifetime is 0.5 to 1.5 times DeathPieceFadeTime (0.7 gives 0.35 to 1.05), and
                // the fade spans the whole lifetime.
                float lifetime = Random.Range(DeathPieceFadeTime * 0.5f, DeathPieceFadeTime * 1.5f);
                float fadeTime = lifetime;
                // An upward 10 plus up to 7 in a random direction.
                Vector3 velocity = (Vector3)Random.insideUnitCircle * 7.0f + Vector3.up * 10.0f;
                p.Setup(velocity, lifetime, fadeTime, string.Empty, 0.0f);
                p.Sprite.SetSprite(DeathPieceSprites.ArrayGetRandom());
                p.Sprite.SortingOrder = Sprite.SortingOrder + 2;
            }
        }

        PoolingSystem.Release(gameObject);
    }

    /// <summary>
    /// Manages spawns for every SpawnInterval.
    /// </summary>
    private IEnumerator SpawnerRoutine()
    {
        // The first spawn check happens no earlier than the end of the enabling frame.
        yield return new WaitForEndOfFrame();

        while(true)
        {
            if (GameController.Instance.HasFinished)
            {
                yield break;
            }

            // Do not spawn if spawn prefab is empty,
            // this Object is not visible to player camera's eyes
            // or if level is at moment not actively on the run.
            if (!_renderer.isVisible || string.IsNullOrEmpty(SpawnPrefab) || GameController.Instance.GameState != GameController.State.RUNNING)
            {
                // Waits a single frame; SpawnInterval is only waited after an actual spawn.
                yield return 0;
                continue;
            }

            Spawn();

            yield return new WaitForSeconds(SpawnInterval);
        }

    }

    private void Spawn()
    {
        FlyBase fly = GameController.Instance.FlySpawner.Spawn(SpawnPrefab, Transform.position + SpawnPointOffset, false);
        
        Vector3 burst = BurstVelocity + (Vector3)Random.insideUnitCircle * BurstVelocityVariance;
        // Halves the horizontal burst and scales it by the aspect ratio factor.
        burst.x *= 0.5f * Profile.AspectRatioFactor;
        fly.BurstVelocity = burst;
    }

}
