/*
 * Draws a bee weapon's ammo or reload state as a clipped bar once Setup has run, and hides the bar
 * for weapons whose reload time is 0.1 s or less.
 */
using UnityEngine;

public class BeeAmmoBarController : MonoBehaviour
{
    private BeeWeaponBase _weapon;

    public Color AmmoColor;
    public Color ReloadColor;
    public tk2dSprite Background;
    public tk2dClippedSprite Foreground;

    public void Setup(BeeWeaponBase weapon)
    {
        Background.color = Color.clear;
        Foreground.color = Color.clear;

        if (weapon == null)
        {
            this.enabled = false;
            return;
        }

        _weapon = weapon;
    }

    void Update()
    {
        if (_weapon.WeaponData.ReloadTime <= 0.1f)
        {
            // Deactivating the whole GameObject also stops further Update calls.
            this.gameObject.SetActive(false);
        }
        else if (_weapon.IsReloading)
        {
            Background.color = Color.white;
            Foreground.color = ReloadColor;
            // Height is the complement of ReloadFactor, so a factor of 0.25 gives a height of
            // 0.75.
            Foreground.SetHeight(1 - _weapon.ReloadFactor, 0.02f);
        }
        else
        {
            // Alpha follows the time since the last shot: above 1 until 0.75 s, then down to 0 at
            // 1 s.
            float opacity = (10.0f - _weapon.TimeSinceFire * 10.0f) / 2.5f;
            Background.color = new Color(1, 1, 1, opacity);

            AmmoColor.a = opacity;
            Foreground.color = AmmoColor;

            Foreground.SetHeight(_weapon.AmmoFactor, 0.02f);
        }
    }
}
