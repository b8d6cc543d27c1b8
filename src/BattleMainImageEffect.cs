/*
 * Copies each rendered camera frame to the output through the assigned material's shader.
 */
using UnityEngine;

public class BattleMainImageEffect : MonoBehaviour 
{
    public Material Material;

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, Material);
    }
}
