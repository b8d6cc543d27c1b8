/*
 * Builds a row of Count ray sprites from RootRay plus pooled copies spaced Interval apart, copying
 * the root's layer, sorting order and colour. Each frame it slides the rays horizontally and wraps
 * them within Count*Interval of this object, while Perlin noise varies each ray's alpha. The gizmo
 * draws the wrap span.
 */
using UnityEngine;

using System.Collections.Generic;

using BriraVel;

public class LightRayMagic : MonoBehaviour
{

    private List<tk2dSprite> _rays = new List<tk2dSprite>();

    private Transform _transform;

    public tk2dSprite RootRay;
    public int Count = 60;
    public float Interval = 0.75f;
    public float Speed = -1.0f;
    public float TimeModifier = 1.0f;
    public float Amplifier = 1.0f;

    [Range(0.0001f, 0.2f)]
    public float Tolerance = 0.035f;

    private void Start()
    {
        _transform = GetComponent<Transform>();

        _rays.Add(RootRay);

        // The loop starts at 1 because RootRay is index 0. With Count 60 and Interval 0.75 the row
        // spans 45 units.
        for (int i = 1; i < Count; ++i)
        {
            Vector3 position = RootRay.transform.position + new Vector3(i * Interval, 0.0f, 0.0f);
            Transform t = PoolingSystem.Instance.Get<Transform>("LightRay", position, RootRay.transform.rotation);
            // Passing true keeps the computed world position after parenting.
            t.SetParent(_transform, true);
            t.gameObject.layer = RootRay.gameObject.layer;

            tk2dSprite sprite = t.GetComponent<tk2dSprite>();
            sprite.SortingOrder = RootRay.SortingOrder;

            sprite.SetColor(RootRay.color);

            _rays.Add(sprite);
        }
    }
    
    private void Update()
    {
        if (_rays == null || _rays.Count == 0)
        {
            return;
        }

        float time = Time.time * TimeModifier;

        for (int i = 0; i < _rays.Count; ++i)
        {
            tk2dSprite sprite = _rays[i];
            
            // Speed factor
            if (!Utility.Approximately(Speed, 0.0f, 1e-05f))
            {
                Transform t = sprite.transform;
                float followRange = Count * Interval; // Amount of distance for items to wrap.
                t.position += new Vector3(Speed * Time.deltaTime, 0.0f, 0.0f); // Velocity

                // Go to opposite direction if wanted.
                if (Speed < 0.0f && t.position.x < _transform.position.x)
                {
                    t.position += Vector3.right * followRange;
                }else if (t.position.x > _transform.position.x + followRange) // Go to opposite direction.
                {
                    t.position += Vector3.left * followRange;
                }
            }

            // Transparency factor
            Color color = sprite.color;
            // Each ray samples noise along its own row i*PI, so the rays flicker independently.
            // Amplifier scales the result, and Clamp01 keeps alpha in 0..1.
            color.a = Mathf.PerlinNoise(i * Mathf.PI, time);
            color.a = Mathf.Clamp01(color.a * Amplifier);

            // The colour is written only when alpha differs by more than Tolerance, so smaller
            // changes are skipped.
            if (!Utility.Approximately(sprite.color.a, color.a, Tolerance))
            {
                sprite.color = color;
            }
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(transform.position, transform.position + Vector3.right * Count * Interval);
    }

}
