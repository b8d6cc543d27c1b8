/*
 * Gives this object a pooled trail: Awake prepares one pooled copy, and each enable takes a trail
 * at this position and makes it follow this transform. A pooled object without TrailBase is logged
 * and released at once.
 */
using UnityEngine;

public class TrailAttacher : MonoBehaviour
{
    public string Prefab;
    public bool ForcePoolPrepare = true;

    void Awake()
    {
        PoolingSystem.Instance.Prepare(Prefab, 1, ForcePoolPrepare);
    }

    void OnEnable()
    {
        var go = PoolingSystem.Instance.Get(Prefab, transform.position);
        var trail = go.GetComponent<TrailBase>();

        if (trail == null)
        {
            Debug.LogWarning(Prefab + " was missing TrailBase.");
            go.GetComponent<PoolAnchor>().Release();
            return;
        }

        trail.Setup(transform);
    }
}
