using UnityEngine;

public class BeamSprite : tk2dTiledSprite
{
    void Start()
    {

    }

    /// <summary>
    /// Left empty so the base material update never runs.
    /// </summary>
    protected override void UpdateMaterial() // Overriden to alter the atlas and avoid the tile flicker on start.
    {

    }
}
