/// <summary>
/// Adds no effect of its own: pickup only runs the base release, and nothing is announced.
/// </summary>
public class ItemLightningStorm : ItemBase
{
    protected override void OnPickUp(PlayerCore player)
    {
        base.OnPickUp(player);
    }
}
