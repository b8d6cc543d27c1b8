/*
 * Outlines a box of Area width and height, one unit deep, centred on this object in the Scene
 * view.
 */
using UnityEngine;

public class GizmoArea : MonoBehaviour
{
    public Vector2 Area;
    public Color Color = Color.red;

    void OnDrawGizmos()
    {
        Gizmos.color = Color;
        Gizmos.DrawWireCube(transform.position, new Vector3(Area.x, Area.y, 1f));
    }
}
