/*
 * A homing missile that explodes on its lifetime running out, on touching anything in the target
 * mask, or on losing its 1 health. Setup may rotate it randomly and records that heading as a bias
 * direction. Update then blends the flight from the bias direction toward a living target, faces
 * along the velocity and moves it.
 */
using UnityEngine;

[RequireComponent(typeof(AIExploder))]
public class ProjectileMissile : EntityBase
{
    private AIExploder _exploder;
    private EntityBase _target;
    private LayerMask _targetMask;
    private CircleCollider2D _collider;
    private float _damage;
    private Vector3 _biasVector;

    private float _lifeTime = -1;

    public float Velocity = 4;

    protected override void Awake()
    {
        base.Awake();

        _collider = GetComponent<CircleCollider2D>();
        _exploder = GetComponent<AIExploder>();
    }

    public void Setup(EntityBase target, LayerMask targetMask, float damage, float biasVariance, float lifeTime = -1, bool isHostile = true)
    {
        Reset();

        // A negative lifetime means the missile never times out.
        _lifeTime = lifeTime < 0 ? float.MaxValue : lifeTime;

        _target = target;
        _targetMask = targetMask;
        _velocity = Transform.right * Velocity;
        _damage = damage;

        if (biasVariance > 0.0f)
        {
            // The random turn is up to biasVariance degrees either way about the forward axis.
            Transform.Rotate(Vector3.forward, UnityEngine.Random.Range(-biasVariance, biasVariance));
        }

        _biasVector = Transform.right;

        Health.Setup(1, 0, Explode);

        if (isHostile) GameController.Instance.FlySpawner.AddEntityToList(this);
    }

    protected override void Update()
    {
        base.Update();

        // The lifetime is scaled by the profile's aspect ratio factor before it is compared with
        // Timer.
        if (Timer > _lifeTime * BriraVel.Profile.AspectRatioFactor)
        {
            Explode();
        }

        // The overlap radius comes from the collider, with 0.1 used when there is no
        // CircleCollider2D.
        Collider2D collider = Physics2D.OverlapCircle(Transform.position, _collider != null ? _collider.radius : 0.1f, _targetMask);

        if (collider != null)
        {
            Explode();
        }

        if (_target != null && _target.Health.IsAlive)
        {
            Vector3 towardTarg = (_target.Transform.position - Transform.position);
            float length = towardTarg.magnitude;

            // When the missile sits on its target, the direction cannot be normalised, so the
            // frame ends without turning or moving.
            if (BriraVel.Utility.Approximately(length, 0))
            {
                return;
            }

            towardTarg /= length;

            // The heading blends from the bias direction to the target direction as Timer rises
            // from 0 to 2; from then on Lerp clamps at 1, and the missile flies straight at the
            // target.
            _velocity = Vector3.Lerp(_biasVector, towardTarg, Timer / 2f) * Velocity;
        }

        FaceToVelocity();

        Transform.position += _velocity * Time.deltaTime;
    }

    private void Explode()
    {
        _exploder.CreateExplosion(Transform, _damage, 1);

        PoolingSystem.Release(gameObject);
    }
}
