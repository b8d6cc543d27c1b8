/*
 * On pickup, extends the player's loot bonus time by the battle settings' boost duration, stacking
 * with any time left. Announces a localized title with the item's sprite.
 */
using BriraVel;
using UnityEngine;

public class ItemLootBonus : ItemBase
{
    protected override void OnPickUp(PlayerCore player)
    {
        player.LootBonusDuration += DataManager.GetBattleSettings().BoostItemDuration;
        base.OnPickUp(player);
    }

    protected override void OnAnnounce(AnnouncementController announcer, string spriteName)
    {
        string keyName = "battle_item_announce_loot_bonus";
        string title = Localizator.GetValueByKey(keyName, Localizator.FormattingStyle.NONE);
        announcer.Announce(title, string.Empty, spriteName, null, __announceDuration);
    }
}
