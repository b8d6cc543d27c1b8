/*
 * On pickup, adds the battle settings' boost duration to the player's damage bonus time, so repeat
 * pickups stack. Announces a localized title with the item's sprite.
 */
using BriraVel;
using UnityEngine;

public class ItemDamage : ItemBase
{
    protected override void OnPickUp(PlayerCore player)
    {
        player.DamageBonusDuration += DataManager.GetBattleSettings().BoostItemDuration;
        base.OnPickUp(player);
    }

    protected override void OnAnnounce(AnnouncementController announcer, string spriteName)
    {
        string keyName = "battle_item_announce_damage";
        string title = Localizator.GetValueByKey(keyName, Localizator.FormattingStyle.NONE);
        announcer.Announce(title, string.Empty, spriteName, null, __announceDuration);
    }
}
