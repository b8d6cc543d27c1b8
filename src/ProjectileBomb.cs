/*
 * A bomb that rides on a carrier entity at a fixed offset until Detach lets it fall under gravity
 * with sideways damping. After Activate, a light blinks while a countdown runs. The bomb explodes
 * when the countdown reaches ExplodeTimer, when it drops to ground level, when it touches a bee,
 * or when its 400 health runs out. Explode kills the carrier if the bomb is still attached,
 * creates the explosion and releases the bomb to the pool.
 */
using UnityEngine;

[RequireComponent(typeof(AIExploder))]
[RequireComponent(typeof(PoolAnchor))]
public class ProjectileBomb : EntityBase
{
    private HealthBar _healthBar;
    private AIExploder _exploder;
    private int _damage;
    private EntityBase _attachEntity;
    private Vector3 _attachOffset;
    private bool _activated;
    private float _activationTimer;

    public tk2dSprite SpriteLight;
    public float ExplodeTimer;
    public float FallAcceleration;
    public Vector3 HealthBarOffset;

    protected override void Awake()
    {
        base.Awake();

        _exploder = GetComponent<AIExploder>();
    }

    public void Setup(EntityBase attachEntity, Vector3 attachOffset, int damage)
    {
        Reset();

        _velocity = Vector3.zero;
        _damage = damage;
        // Explode is the death callback, so destroying the bomb by damage also sets it off.
        Health.Setup(400, 0, Explode);
        _attachEntity = attachEntity;
        _attachOffset = attachOffset;
        _activated = false;
        _activationTimer = 0;

        // A pooled bomb keeps the bar it got on its first Setup; OnEnable and OnDisable toggle it.
        if (!_healthBar)
        {
            _healthBar = PoolingSystem.Instance.Get<HealthBar>("Battle/HealthBar");
        }
        _healthBar.Setup(gameObject, HealthBarOffset, "gui_health_bar_enemy", 1);

        // The light starts fully transparent and shows only once Activate starts the blinking.
        SpriteLight.color = new Color(1, 1, 1, 0);

        GameController.Instance.FlySpawner.AddEntityToList(this);
    }

    protected override void Update()
    {
        base.Update();

        // The countdown advances only while the bomb is activated, and the ground check applies
        // whether or not it is.
        if (_activationTimer >= ExplodeTimer || Transform.position.y <= GameController.Instance.GroundLevel)
        {
            Explode();
        }
        else if (_activated)
        {
            // The light blinks with period 2/frequency: two flashes a second normally, and six a
            // second in the final second.
            float frequency = ExplodeTimer - _activationTimer < 1 ? 12 : 4;
            float alpha = (1 + Mathf.Sin(_activationTimer * Mathf.PI * frequency)) / 2;
            SpriteLight.color = new Color(1, 1, 1, alpha);
            _activationTimer += Time.deltaTime;
        }
    }

    void LateUpdate()
    {
        if (_attachEntity != null)
        {
            Transform.position = _attachEntity.Transform.position + _attachOffset;
        }
        else
        {
            _velocity += Vector3.down * FallAcceleration * Time.deltaTime;
            // Each frame the bomb keeps 98% of its sideways speed, all of its vertical speed and
            // none of its z speed, so the drift fades while the fall continues.
            _velocity.Scale(new Vector3(0.98f, 1f, 0f));
            // The sprite is turned to face away from the direction of motion.
            Transform.LookAt2D(Transform.position - _velocity);
            Transform.Translate(_velocity * Time.deltaTime);
        }
    }

    public void Activate()
    {
        _activated = true;
    }

    public void Detach(Vector3 initialVelocity)
    {
        _attachEntity = null;
        _velocity = initialVelocity;
    }

    public void Explode()
    {
        if (_attachEntity != null)
        {
            _attachEntity.Health.Kill(true);
        }

        _exploder.CreateExplosion(Transform, _damage, 3);

        PoolingSystem.Release(gameObject);
    }

	void OnTriggerEnter2D(Collider2D collider)
	{
        BeeBase bee = collider.GetComponent<BeeBase>();
        if (bee != null)
        {
            Explode();
        }
	}

    void OnEnable()
    {
        if (_healthBar)
        {
            _healthBar.gameObject.SetActive(true);
        }
    }

    void OnDisable()
    {
        if (_healthBar)
        {
            _healthBar.gameObject.SetActive(false);
        }

        // Dropping the carrier here means a disabled bomb neither follows nor kills its old
        // carrier.
        _attachEntity = null;
    }
}
