/*
 * Carries a pooled bomb attached in Setup and flies left until it reaches DestinationOffsetX from
 * the player. From there it activates the bomb and only wanders while the game is running and the
 * player has bees. On death the bomb is detached with the fly's current velocity plus a push left.
 * On reaching the player the bomb is released to the pool together with the fly.
 */
using UnityEngine;

[RequireComponent(typeof(AIWanderer))]
public class FlyBomber : FlyBase 
{
    private AIWanderer _wanderer;
    private ProjectileBomb _bomb;
    
    public string BombPrefab;
    public Vector3 BombAttachOffset;
    [Space(10)]
    public Vector3 BombTargetVector;
    public float DestinationOffsetX;
    public LayerMask BombingMask;

    public bool HasBomb
    {
        get { return _bomb != null; }
    }

    public bool AtDestination
    {
        get
        {
	        float destinationX = GameController.Instance.Player.Transform.position.x + DestinationOffsetX;

            // The fly has arrived when it is at or left of the player's x plus the offset.
            return Transform.position.x <= destinationX;
        }
    }

    protected override void OnAwake()
    {
        _wanderer = GetComponent<AIWanderer>();
    }

    protected override void OnSetup()
    {
        _wanderer.WanderFactor = Vector2.one * Data.WanderingModifier;

        _bomb = PoolingSystem.Instance.Get<ProjectileBomb>(BombPrefab);
        _bomb.Setup(this, BombAttachOffset, Data.SecondaryDamage);
    }

    protected override void OnAliveUpdate()
    {
        //Movement
        if (HasBomb && AtDestination &&
            GameController.Instance.GameState == GameController.State.RUNNING && GameController.Instance.Player.RealBeeCount > 0)
        {
            // Called on every frame the conditions hold, because _bomb is only cleared on death or
            // player hit.
            _bomb.Activate();
            // With no forward term, the fly holds position while bombing.
            _velocity = _wanderer.WanderPosition;
        }
        else
        {
            _velocity = Vector3.right * Velocity * DifficultyModifier + _wanderer.WanderPosition;
        }

        base.OnAliveUpdate();
    }

    protected override void OnDeath()
    {
        // Detached before base.OnDeath adds the burst into _velocity, so the bomb inherits the
        // velocity from before the death.
        DetachBomb();

        base.OnDeath();
    }

    protected override void OnPlayerHit(PlayerCore player)
    {
        if (_bomb != null && _bomb.gameObject != null)
        {
            PoolingSystem.Release(_bomb.gameObject);
        }
        _bomb = null;

        base.OnPlayerHit(player);
    }

    private void DetachBomb()
    {
        if (HasBomb)
        {
            // Adds a leftward push of 2 to the fly's velocity.
            _bomb.Detach(_velocity + Vector3.left * 2);
            _bomb = null;
        }
    }

    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();

        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position, transform.position + BombTargetVector);
    }
}
