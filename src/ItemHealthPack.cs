/*
 * On pickup, heals each of the player's bees by the BeeHeal fraction, then announces the heal as a
 * percentage.
 */
using BriraVel;
using UnityEngine;

public class ItemHealthPack : ItemBase
{
    public float BeeHeal = 0.25f;

    protected override void OnPickUp(PlayerCore player)
    {
        for (int i = 0; i < player.Bees.Count; ++i)
            player.Bees[i].Health.HealFraction(BeeHeal, false);
		
		base.OnPickUp(player);
    }

    protected override void OnAnnounce(AnnouncementController announcer, string spriteName)
    {
        string keyName = "battle_item_announce_health_pack";
        string title = Localizator.GetValueByKey(keyName, Localizator.FormattingStyle.NONE);
        // The localized title is a format string filled with a whole percent; BeeHeal 0.25 gives
        // 25.
        string text = string.Format(title, Mathf.RoundToInt(BeeHeal * 100.0f));
        announcer.Announce(text, string.Empty, spriteName, null, __announceDuration);
    }
}
