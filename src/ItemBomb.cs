/*
 * On pickup, explodes at the item's own position with Damage and KickForce through the required
 * AIExploder, then releases like any item.
 */
using UnityEngine;

[RequireComponent(typeof(AIExploder))]
public class ItemBomb : ItemBase
{
    public float Damage = 200;
    public float KickForce = 1;

    protected override void OnPickUp(PlayerCore player)
    {
        GetComponent<AIExploder>().CreateExplosion(this.transform, Damage, KickForce, null);
        base.OnPickUp(player);
    }
}
