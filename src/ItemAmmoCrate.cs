/*
 * Refills every non-null weapon to a full clip on pickup, then runs the base release, and
 * announces with a localized title only.
 */
using UnityEngine;

public class ItemAmmoCrate : ItemBase
{
    protected override void OnPickUp(PlayerCore player)
    {
        // The weapons come from the game controller's player, not from the player argument.
        WeaponBase[] weapons = GameController.Instance.Player.WeaponController.Weapons;
        for (int i = 0; i < weapons.Length; ++i)
        {
            if (weapons[i] != null)
                weapons[i].RoundsInClip = weapons[i].MaxRoundsInClip;
        }

        base.OnPickUp(player);
    }

    protected override void OnAnnounce(AnnouncementController announcer, string spriteName)
    {
        string keyName = "battle_item_announce_ammo_crate";
        string title = Localizator.GetValueByKey(keyName, Localizator.FormattingStyle.NONE);
        announcer.Announce(title, string.Empty, null, null, __announceDuration);
    }
}
