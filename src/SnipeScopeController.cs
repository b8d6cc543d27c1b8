/*
 * Scales the outer ring and the ticks together to 1.5 plus four per unit of zoom left; for
 * example, max 2 and camera 1.5 give 3.5.
 */
using UnityEngine;

public class SnipeScopeController : MonoBehaviour {
    public Transform OuterRoot;
    public Transform TickRoot;
    public Transform Center;

    public void Setup(float maxZoomFactor, float cameraZoomFactor) {
        float s = 1.5f + (maxZoomFactor - cameraZoomFactor) * 4;
        OuterRoot.localScale = Vector3.one * s;
        TickRoot.localScale = Vector3.one * s;
    }
}
