/*
 * Each frame, finds colliders on HitMask layers within Radius and kills each one's Health, passing
 * Overkill.
 */
using UnityEngine;

public class KillOnTouch : MonoBehaviour
{
    public float           Radius;
    public bool            Overkill = true;
    public LayerMask       HitMask;

    /// <summary>
    /// Fixed buffer; colliders beyond 64 in one frame are not processed.
    /// </summary>
    private Collider2D[] _colliderCache = new Collider2D[64];

    private void Update()
    {
        int hits = Physics2D.OverlapCircleNonAlloc(transform.position, Radius, _colliderCache, HitMask);
        for (int i = 0; i < hits; ++i)
            Kill(_colliderCache[i].gameObject);
    }

    private void Kill(GameObject go)
    {
        var health = go.GetComponent<Health>();
        if (health != null)
            health.Kill(Overkill);
    }

    /// <summary>
    /// The editor draws the kill radius as a wire sphere.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, Radius);
    }
}
