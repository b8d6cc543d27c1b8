/*
 * Draws a wire sphere of radius Size around this object in the Scene view.
 */
using UnityEngine;

public class Gizmo : MonoBehaviour
{
    public float Size = 1f;
    public Color Color = Color.red;

    void OnDrawGizmos()
    {
        Gizmos.color = Color;
        Gizmos.DrawWireSphere(transform.position, Size);
    }
}
