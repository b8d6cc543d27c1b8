/*
 * A fast fly that starts with a randomized heading and flies straight in world space. On reaching
 * the edge of the spawner's band it levels off to purely horizontal flight. On death it explodes
 * through AIExploder with its secondary damage; on hitting a bee it kills itself and goes back to
 * the pool.
 */
using BriraVel;
using DarkTonic.MasterAudio;
using UnityEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(AIExploder))]
public class FlySpeeder : FlyBase
{
    private AIExploder _exploder;

    public GameObject TrailObject;
    public float VelocityVariance = 0.1f;
    public float AngelVariance = 1.5f;

    protected override void OnAwake()
    {
        _exploder = GetComponent<AIExploder>();
    }

    protected override void OnSetup()
    {
        RandomizeFacing();
        TrailObject.SetActive(true);
    }

    protected override void OnAliveUpdate()
    {
        if (_velocity.y != 0f)
        {
            var spawner = GameController.Instance.FlySpawner;
            // Once the fly is VerticalScale or more above or below the spawner, vertical speed is
            // zeroed for good; later frames skip this check because y is 0.
            if (Mathf.Abs(Transform.position.y - spawner.Transform.position.y) >= spawner.VerticalScale)
            {
                var v = _velocity;
                v.y = 0f;
                _velocity = v;
                FaceToVelocity();
            }
        }
        // Speed scales with the difficulty modifier the spawner passed to Setup.
        Transform.Translate(_velocity * DifficultyModifier * Time.deltaTime, Space.World);
    }

    protected override void OnDeath()
    {
        TrailObject.SetActive(false);
        Explode();
        base.OnDeath();
    }

    protected override void OnOverkill()
    {
        // Runs only when overkill splats are on and death splats are off. The fly goes back to the
        // pool with a splat sound, splats and pieces, and the base handler is not called.
        if (SplatOnOverkill && !SplatOnDeath)
        {
            PoolingSystem.Release(gameObject);
            MasterAudio.PlaySound("Splats");
            SpawnMultiSplat(SplatRadius, SplatCount);
            SpawnPieces(true);
        }
    }

    protected override void OnBeeHit(BeeBase bee)
    {
        Health.Kill();
        PoolingSystem.Release(gameObject);
    }

    private void RandomizeFacing()
    {
        // With VelocityVariance 0.1 the x speed is Velocity plus a value in -0.1..0.1. The y speed
        // is (0.5 - random) times WanderingModifier and AngelVariance, so up or down with equal
        // odds.
        var velX = VelocityVariance - Random.value * VelocityVariance * 2f;
        var velY = (0.5f - Random.value) * Data.WanderingModifier * AngelVariance;
        _velocity = new Vector3(Velocity + velX, velY, 0f);
        FaceToVelocity();
    }

    private void Explode()
    {
        _exploder.CreateExplosion(Transform, Data.SecondaryDamage);
    }
}
