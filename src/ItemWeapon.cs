/*
 * Refills one of the player's weapons, picked by type in SetWeaponType, and switches the item's
 * sprite to that weapon. SetWeaponType must run before pickup or announcement, because both use
 * the stored weapon.
 */
using BriraVel;
using UnityEngine;

public class ItemWeapon : ItemBase
{
    /// <summary>
    /// Looked up from the game controller's player, not from the player that picks the item up.
    /// </summary>
    WeaponBase _weapon;

    public void SetWeaponType(WeaponType type)
    {
        _weapon = GameController.Instance.Player.WeaponController.GetWeaponByType(type);
        _sprite.SetSprite(_weapon.Stats.GetSpriteName());
    }

    protected override void OnPickUp(PlayerCore player)
    {
        _weapon.RoundsInClip = _weapon.MaxRoundsInClip;
        base.OnPickUp(player);
    }

    protected override void OnAnnounce(AnnouncementController announcer, string spriteName)
    {
        string keyName = "battle_item_announce_weapon";
        // The title is built from the localized prefix, a space, the weapon type's enum name used
        // as a second key, and "!".
        string title = Localizator.GetValueByKey(keyName, Localizator.FormattingStyle.NONE) + " " + Localizator.GetValueByKey(_weapon.Stats.GetWeaponType().ToString(), Localizator.FormattingStyle.NONE) + "!";
        announcer.Announce(title, string.Empty, null, null, __announceDuration);
    }
}
