/*
 * Reapplies the tk2d anchor every LateUpdate; with DoOnce set, stops after one pass in play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CustomCameraAnchor : tk2dCameraAnchor
{
    public bool DoOnce = false;

    void LateUpdate ()
    {
        ForceUpdateTransform();
        if(DoOnce && Application.isPlaying) this.enabled = false;
    }
}
