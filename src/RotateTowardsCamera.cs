/*
 * Each LateUpdate turns the object in 2D toward the world point at CameraCenter's viewport
 * position, then applies AngleOffset.
 */
using UnityEngine;

public class RotateTowardsCamera : MonoBehaviour
{
    public Camera Camera;
    public Vector2 CameraCenter = new Vector2(0.5f,0.5f);
    public float AngleOffset;

    void LateUpdate ()
    {
        Vector3 cameraPosition = Camera.ViewportToWorldPoint(CameraCenter);
        
        transform.LookAt2D(cameraPosition);
        transform.Rotate2D(AngleOffset);
    }
}
