/*
 * Base for bee entities: it requires an AIWanderer, attaches a pooled health bar in Awake, and
 * shows or hides that bar along with the bee's own enabled state.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

[RequireComponent(typeof(AIWanderer))]
public abstract class BeeBase : EntityBase
{
    private HealthBar _healthBar;

    protected AIWanderer _wanderer;
    public Vector3 HealthBarOffset;

    public int HeatLevel { get; protected set; }

    protected override void Awake()
    {
        base.Awake();

        _wanderer = GetComponent<AIWanderer>();

        _healthBar = PoolingSystem.Instance.Get<HealthBar>("Battle/HealthBar");
        _healthBar.Setup(this.gameObject, HealthBarOffset, "gui_health_bar_bee");
    }

    public virtual bool CanDoAction(bool ignoreGameState = false)
    {
        // By default a bee allows no action and returns true for every click; subclasses override
        // these.
        return false;
    }

    public virtual bool OnClick(Vector2 clickPosition)
    {
        return true;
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
    }
}
