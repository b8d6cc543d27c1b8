using UnityEngine;

/// <summary>
/// AI module for advanding boss and other large enemies towards their maxium position.
/// </summary>
[RequireComponent(typeof(EntityBase))]
public class AIAdvancer : MonoBehaviour {

    private EntityBase _entityBase;

    private float _velocity;
    private float _advance;
    private float _overAdvance;
    private float _maxAdvanceTimer;

    private Vector3 _initialPosition;

    /// <summary>
    /// Own maximum advance, affected by Variance if given.
    /// </summary>
    private float _maxAdvance;

    /// <summary>
    /// Maximum distance for advance.
    /// </summary>
    public float MaxAdvanceDistance = 8.0f;

    /// <summary>
    /// Amount of advance maximum distance variance.
    /// May result lesser or greater maximum advantage if given.
    /// Default is 0.0f.
    /// </summary>
    public float MaxAdvanceVariance;

    /// <summary>
    /// If true, said enemy will move behind max advance point if Bees are lost and game has finished.
    /// This field can be used together with OveradvanceAfterDefeat, that handles over advance when game is completed. They do not exclude each other.
    /// Default is false.
    /// </summary>
    public bool OveradvanceIfBeesKilled;

    /// <summary>
    /// If true, will advance to negative position and beyond, if game has finished (completed or lost).
    /// Default is true.
    /// </summary>
    public bool OveradvanceAfterDefeat = true;

    /// <summary>
    /// If given amount of seconds have passed when max advance has been reached, said enemy
    /// will move beyond negative position.
    /// </summary>
    public float OveradvanceAfterDelay;

    /// <summary>
    /// Advance position of enemy, 'wherever they are'.
    /// </summary>
    public Vector3 AdvancePosition
    {
        // Over advance is added on top of the clamped advance, so it can carry the entity past the
        // clamp limits.
        get { return _initialPosition + new Vector3(_advance + _overAdvance, 0.0f, 0.0f); }
    }

    public bool IsAtMaxAdvance
    {
        // Exact float comparison works because the clamp in Update assigns -_maxAdvance itself once
        // the limit is reached.
        get { return _advance == -_maxAdvance; }
    }
    
    /// <summary>
    /// Sets the reverse direction on.
    /// </summary>
    public bool Fallback { get; set; }

    private void Awake()
    {
        _entityBase = GetComponent<EntityBase>();
    }

    public void Setup(float advanceVelocity)
    {
        _velocity = advanceVelocity;

        // Picks a per-instance limit spread evenly around MaxAdvanceDistance; for example,
        // distance 8 and variance 2 give a value from 7 to 9.
        _maxAdvance = MaxAdvanceDistance + MaxAdvanceVariance / 2.0f - Random.value * MaxAdvanceVariance;

        // Advance is measured from the position at Setup time, so Setup must run after the entity
        // has been placed.
        _initialPosition = _entityBase.Transform.position;

        _advance = 0.0f;
        _overAdvance = 0.0f;
        _maxAdvanceTimer = 0.0f;
    }

    private void Update()
    {
        // Handle advance.

        float position = _advance + (Fallback ? _velocity : -_velocity) * Time.deltaTime;
        _advance = Mathf.Min(0.0f, Mathf.Max(position, -_maxAdvance));

        // Counts only the time spent at the limit, and only Setup resets it, so leaving the limit
        // and returning keeps adding to the same total.
        if (IsAtMaxAdvance) _maxAdvanceTimer += Time.deltaTime;

        // Check over advance conditions.

        if (OveradvanceAfterDefeat && GameController.Instance.GameState == GameController.State.DEFEAT ||
            OveradvanceIfBeesKilled && GameController.Instance.Player.RealBeeCount == 0 || 
            OveradvanceAfterDelay > 0.0f && _maxAdvanceTimer > OveradvanceAfterDelay)
        {
            // This runs every frame while any condition holds, so over advance keeps growing and
            // never returns toward zero.
            OverAdvance();
        }
    }

    /// <summary>
    /// Method can be used to manually drive advance unit to and beyond negative position.
    /// </summary>
    public void OverAdvance()
    {
        _overAdvance -= _velocity * Time.deltaTime;
    }

}
