/*
 * Adds honey to the player on pickup and announces the amount actually added, next to the honey
 * currency icon.
 */
using BriraVel;
using UnityEngine;

public class ItemHoneyLoot : ItemBase
{
    /// <summary>
    /// Holds what AddHoney returned, for OnAnnounce, which runs right after pickup.
    /// </summary>
    private float _lastBonus;

    public int HoneyBonus
    {
        get
        {
            int honey = DataManager.GetBattleSettings().ItemHoneyBase;
            float multiplier = 0;
            // Divides by 50, multiplies back, and takes at least 1 step, giving a multiple of 50
            // no lower than 50; with multiplier 0, as here, the result is 50.
            return Mathf.Max(1, Mathf.CeilToInt(honey * multiplier) / 50) * 50;
        }
    }

    protected override void OnPickUp(PlayerCore player)
    {
        _lastBonus = player.AddHoney(HoneyBonus);
        base.OnPickUp(player);
    }

    protected override void OnAnnounce(AnnouncementController announcer, string spriteName)
    {
        string keyName = "battle_item_announce_honey_loot";
        string title = Localizator.GetValueByKey(keyName, Localizator.FormattingStyle.NONE);
        string text = string.Format("+{0}", _lastBonus);
        announcer.Announce(title, text, spriteName, "gui_currency_icon_honey", __announceDuration);
    }
}
