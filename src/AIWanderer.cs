/*
 * Produces a noise-driven wander offset whose amplitude eases in over the entity's first two
 * seconds of Timer. With Constraint on, a running sum of the returned offsets pulls each new
 * result back toward zero.
 */
using UnityEngine;

/// <summary>
/// Wanderer module for stationary enemies.
/// </summary>
[RequireComponent(typeof(EntityBase))]
public class AIWanderer : MonoBehaviour {

    private EntityBase _entityBase;

    public float WanderSpeed = 0.05f;
    public Vector2 WanderArea = new Vector2(6.0f, 6.0f);
    public bool Constraint = true;
    [HideInInspector]
    public Vector2 WanderFactor = Vector2.one;
    private Vector3 _sum;

    private void Awake()
    {
        _entityBase = GetComponent<EntityBase>();
    }

    private void OnEnable()
    {
        _sum = Vector3.zero;
    }

    /// <summary>
    /// Returns the calculated next wander position.
    /// </summary>
    public Vector3 WanderPosition
    {
        get
        {
            Vector2 area = WanderArea;
            area.Scale(WanderFactor);

            // SmoothStep of Timer/2 gives 0 of the area at Timer 0 and the full area from Timer 2
            // on.
            Vector2 over = Mathf.SmoothStep(0.0f, 1.0f, _entityBase.Timer / 2.0f) * area;

            Vector3 vec = _entityBase.NoiseVector(over.x, over.y, WanderSpeed);
            
            if (Constraint)
            {
                // Reading the property changes _sum, so each read affects the next; a tenth of the
                // accumulated sum is subtracted to damp drift.
                Vector3 res = -_sum * 0.1f + vec;
                _sum += res;
                return res;
            }
            else return vec;
        }
    }

}
