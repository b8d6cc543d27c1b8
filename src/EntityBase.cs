/*
 * Abstract base for sprite entities with health. It caches the components it requires and keeps a
 * per-entity Timer and random Seed. Both feed Utility.NoiseVector, so each entity gets its own
 * noise pattern over time.
 */
using BriraVel;
using UnityEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(Health))]
[RequireComponent(typeof(tk2dSprite))]
[RequireComponent(typeof(Renderer))]
public abstract class EntityBase : MonoBehaviour
{
    protected tk2dSprite _sprite;
    protected Renderer _renderer;
    protected Vector3 _velocity;

    public Transform Transform { get; private set; }

    public Health Health { get; private set; }

    public float Seed { get; private set; }

    public float Timer { get; private set; }

    protected virtual void Awake()
    {
        _sprite = GetComponent<tk2dSprite>();
        _renderer = GetComponent<Renderer>();
        Transform = GetComponent<Transform>();
        Health = GetComponent<Health>();
    }

    protected virtual void Update()
    {
        // Subclasses override TimeScaleModifier to make Timer, and so the noise, run slower or
        // faster than game time.
        Timer += TimeScaleModifier() * Time.deltaTime;
    }

    protected virtual float TimeScaleModifier()
    {
        return 1f;
    }

    protected void Reset()
    {
        _velocity = Vector3.zero;
        Timer = 0f;
        // Seed lies in 0..1000, giving each reset entity a different noise offset.
        Seed = Random.value * 1000f;
    }

    protected void FaceToVelocity()
    {
        // Multiplying by the sign of the sprite's x scale aims the opposite way when the sprite is
        // mirrored.
        Transform.LookAt2D(Transform.position + _velocity * Mathf.Sign(_sprite.scale.x));
    }

    public Vector3 NoiseVector(float xScale, float yScale, float timerScale = 1f)
    {
        return Utility.NoiseVector(Seed, Timer, xScale, yScale, timerScale);
    }
}
