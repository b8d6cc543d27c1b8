/*
 * Pickup runs only the base release. The announcement formats the localized title with
 * RadiationReduction as a whole percent, so 0.2 gives 20.
 */
using BriraVel;
using UnityEngine;

public class ItemRadiation : ItemBase
{
    public float RadiationReduction = 0.2f;

    protected override void OnPickUp(PlayerCore player)
    {
        base.OnPickUp(player);
    }

    protected override void OnAnnounce(AnnouncementController announcer, string spriteName)
    {
        string keyName = "battle_item_announce_radiation";
        string title = Localizator.GetValueByKey(keyName, Localizator.FormattingStyle.NONE);
        string text = string.Format(title, Mathf.RoundToInt(RadiationReduction * 100.0f));
        announcer.Announce(text, string.Empty, spriteName, null, __announceDuration);
    }
}
