/*
 * Draws one upgradeable weapon property (damage, reload or rounds) as a row: an icon, the current
 * value, a level bar of six segments, the percentage change of the next level and its price.
 * WeaponUpgradeGUI calls UpdateGUI on its three rows with the same WeaponStats. The buy handler
 * pays for a level and raises it on that shared WeaponStats. It then reports analytics and asks
 * WeaponUpgradeGUI.Instance to redraw every row before saving the profile.
 */
using ui;
using BriraVel;
using UnityEngine;

public class WeaponPropertyUpgradeUI : MonoBehaviour
{
    public enum PropertyType
    {
        Damage,
        Reload,
        Rounds
	}

    /// <summary>
    /// Duration passed to TextUtilities.IncrementNumbers for each count-up of the total, next and
    /// price texts.
    /// </summary>
    private const float _updateTextTime = 0.175f;

    private WeaponPropertyUpgradeUI.PropertyType _propertyType;

    public tk2dBaseSprite PropertyIcon;
    public tk2dTextMesh Total;
    public tk2dTextMesh Next;
    public tk2dTextMesh Price;

    public GameObject PriceButton;

    public GUIUpgradeObject[] UpgradeObjects;

    private WeaponStats _stats;

    public void UpdateGUI(WeaponStats stats, WeaponPropertyUpgradeUI.PropertyType type)
    {
        // Computed before _stats is replaced, so the bar effect plays only when the same weapon
        // type is redrawn, as after a purchase, and not when switching weapons.
        bool sameWeapon = this._stats != null && this._stats.GetWeaponType() == stats.GetWeaponType();
        this._stats = stats;
        this._propertyType = type;
        switch (this._propertyType)
        {
            case WeaponPropertyUpgradeUI.PropertyType.Damage:
                this.InitDamage(sameWeapon);
                break;
            case WeaponPropertyUpgradeUI.PropertyType.Reload:
                this.InitReload(sameWeapon);
                break;
            case WeaponPropertyUpgradeUI.PropertyType.Rounds:
                this.InitRounds(sameWeapon);
                break;
        }
    }

    private void InitDamage(bool showEffect)
    {
        this.PropertyIcon.SetSprite("weapon_dps_icon");
        // A locked weapon shows level 0. The bar's maximum is one less than the number of damage
        // entries, so six entries give five reachable levels.
        this.UpdateBar((!this._stats.Unlocked) ? 0 : this._stats.DamageLevel, this._stats.GetWeaponData(0).Damage.Length - 1, showEffect);
        this.SetTotalAmount(this._stats.GetDamage(0), "0.0");
        if (!this._stats.IsDamagePropertyAtMax())
        {
            // Gain of the next level relative to the current one; damage 10 going to 12 gives (1.2
            // - 1) * 100 = 20, shown as "+20%".
            this.SetNextPercentage((this._stats.GetDamage(1) / this._stats.GetDamage(0) - 1f) * 100f, "+");
            this.SetPrice(this._stats.GetDamageUpgradePrice(0));
        }
        else
        {
            this.HideNextInfo();
        }
    }

    private void InitReload(bool showEffect)
    {
        this.PropertyIcon.SetSprite("weapon_reload_icon");
        this.UpdateBar((!this._stats.Unlocked) ? 0 : this._stats.ReloadLevel, this._stats.GetWeaponData(0).Reload.Length - 1, showEffect);
        this.SetTotalAmount(this._stats.GetReload(0), "0.0");
        if (!this._stats.IsReloadPropertyAtMax())
        {
            // An empty prefix leaves the sign to the number format. With 2.0 now and 1.6 next, 1 -
            // 2.0/1.6 = -0.25, shown as "-25%".
            this.SetNextPercentage((1f - this._stats.GetReload(0) / this._stats.GetReload(1)) * 100f, string.Empty);
            this.SetPrice(this._stats.GetReloadUpgradePrice(0));
        }
        else
        {
            this.HideNextInfo();
        }
    }

    private void InitRounds(bool showEffect)
    {
        this.PropertyIcon.SetSprite("weapon_ammo_icon");
        this.UpdateBar((!this._stats.Unlocked) ? 0 : this._stats.RoundsLevel, this._stats.GetWeaponData(0).Rounds.Length - 1, showEffect);
        this.SetTotalAmount(this._stats.GetRounds(0), "0");
        if (!this._stats.IsRoundsPropertyAtMax())
        {
            // Both values are cast to float because integer division would turn 12/10 into 1 and
            // show 0%; with the cast it shows "+20%".
            this.SetNextPercentage(((float)this._stats.GetRounds(1) / (float)this._stats.GetRounds(0) - 1f) * 100f, "+");
            this.SetPrice(this._stats.GetRoundsUpgradePrice(0));
        }
        else
        {
            this.HideNextInfo();
        }
    }

    private void HideNextInfo()
    {
        // Cancelled first so that a count-up started earlier on this text does not later write
        // over the value set here.
        TextUtilities.CancelIncrementNumbers(this.Next);
        // A locked weapon at its maximum shows an empty text instead of MAX.
        this.Next.text = (this._stats.Unlocked ? " MAX" : string.Empty);
        this.PriceButton.SetActive(false);
    }

    private void UpdateBar(int currentLevel, int maxLevel, bool showEffect)
    {
        // Assumes UpgradeObjects holds at least six entries. With currentLevel 2 and maxLevel 5,
        // segments 0 and 1 are filled, segments 0 to 4 are reachable and segment 5 is not. Each
        // segment receives its predecessor, and the first receives null.
        for (int i = 0; i < 6; i++)
        {
            this.UpgradeObjects[i].Setup(this._stats.Unlocked && i < currentLevel, (i == 0) ? null : this.UpgradeObjects[i - 1], i < maxLevel, showEffect);
        }
    }

    private void SetTotalAmount(float target, string format)
    {
        TextUtilities.IncrementNumbers(this.Total, target, _updateTextTime, string.Empty, format, string.Empty);
    }

    private void SetPrice(int price)
    {
        this.PriceButton.SetActive(true);
        TextUtilities.IncrementNumbers(this.Price, price, _updateTextTime, string.Empty, "0", string.Empty);
    }

    private void SetNextPercentage(float percentage, string prefix)
    {
        TextUtilities.IncrementNumbers(this.Next, percentage, _updateTextTime, prefix, "0", "%");
    }

    /// <summary>
    /// Returns the same price that SetPrice displayed; a property type outside the three listed
    /// costs 0.
    /// </summary>
    private int GetUpgradePrice()
    {
        switch (this._propertyType)
        {
            case WeaponPropertyUpgradeUI.PropertyType.Damage:
                return this._stats.GetDamageUpgradePrice(0);
            case WeaponPropertyUpgradeUI.PropertyType.Reload:
                return this._stats.GetReloadUpgradePrice(0);
            case WeaponPropertyUpgradeUI.PropertyType.Rounds:
                return this._stats.GetRoundsUpgradePrice(0);
            default:
                return 0;
        }
    }

    /// <summary>
    /// Buying takes the currency first and raises the level only if that succeeded. Afterwards the
    /// whole screen is redrawn from the same stats and the profile is saved. On failure the missing
    /// amount, poverty, is passed to the shortage popup.
    /// </summary>
    public void OnClick_UpgradeProperty()
    {
        int upgradePrice = this.GetUpgradePrice();
        int poverty;
        if (Profile.GetInventory().UseCurrency(upgradePrice, out poverty, false))
        {
            switch (this._propertyType)
            {
                case WeaponPropertyUpgradeUI.PropertyType.Damage:
                    this.UpgradeDamage(upgradePrice);
                    break;
                case WeaponPropertyUpgradeUI.PropertyType.Reload:
                    this.UpgradeReload(upgradePrice);
                    break;
                case WeaponPropertyUpgradeUI.PropertyType.Rounds:
                    this.UpgradeRounds(upgradePrice);
                    break;
            }
            // The redraw covers every row and panel, since they all read the levels that were just
            // raised on the shared stats.
            WeaponUpgradeGUI.Instance.UpdateGUI(this._stats);
            Profile.GetInstance().SaveProfile(true, true, true, true);
        }
        else
        {
            PopUpGUIController.Instance.Open("below_poverty_rate");
            PovertyPopUp.Instance.SetPovertyRate(poverty, false, false);
        }
    }

    private void UpgradeDamage(int price)
    {
        // The level is raised before the id is built, so 2 becoming 3 yields an id ending in
        // "_damage_3".
        this._stats.DamageLevel++;
        string targetId = string.Format("weapon_upgrade_{0}_level_{1}_damage_{2}", this._stats.GetWeaponType(), this._stats.GetFixedLevel(), this._stats.DamageLevel);
        // The currency spend goes to Mixpanel as well; the upgrade event below is sent to Unity
        // Analytics only.
        AnalyticsWrapper.HoneyUsed(price, targetId);
        AnalyticsWrapper.Custom("WeaponUpgrade_DamageUpgrade", false,
            AnalyticsWrapper.Param("weapon_type", this._stats.GetWeaponType().ToString()),
            AnalyticsWrapper.Param("weapon_level", this._stats.GetFixedLevel()),
            AnalyticsWrapper.Param("weapon_level_string", "weapon_level_" + this._stats.GetFixedLevel()),
            AnalyticsWrapper.Param("weapon_damage_level", this._stats.DamageLevel),
            AnalyticsWrapper.Param("weapon_damage_level_string", "weapon_damage_level_" + this._stats.DamageLevel),
            AnalyticsWrapper.Param("price_amount", price));
    }

    private void UpgradeReload(int price)
    {
        // Raised before the id is built, so the id and the event both carry the new reload level.
        this._stats.ReloadLevel++;
        string targetId = string.Format("weapon_upgrade_{0}_level_{1}_reload_{2}", this._stats.GetWeaponType(), this._stats.GetFixedLevel(), this._stats.ReloadLevel);
        AnalyticsWrapper.HoneyUsed(price, targetId);
        AnalyticsWrapper.Custom("WeaponUpgrade_ReloadUpgrade", false,
            AnalyticsWrapper.Param("weapon_type", this._stats.GetWeaponType().ToString()),
            AnalyticsWrapper.Param("weapon_level", this._stats.GetFixedLevel()),
            AnalyticsWrapper.Param("weapon_level_string", "weapon_level_" + this._stats.GetFixedLevel()),
            AnalyticsWrapper.Param("weapon_reload_level", this._stats.ReloadLevel),
            AnalyticsWrapper.Param("weapon_reload_level_string", "weapon_reload_level_" + this._stats.ReloadLevel),
            AnalyticsWrapper.Param("price_amount", price));
    }

    private void UpgradeRounds(int price)
    {
        // Raised before the id is built, so the id and the event both carry the new rounds level,
        // reported under "ammo" keys.
        this._stats.RoundsLevel++;
        string targetId = string.Format("weapon_upgrade_{0}_level_{1}_rounds_{2}", this._stats.GetWeaponType(), this._stats.GetFixedLevel(), this._stats.RoundsLevel);
        AnalyticsWrapper.HoneyUsed(price, targetId);
        AnalyticsWrapper.Custom("WeaponUpgrade_AmmoUpgrade", false,
            AnalyticsWrapper.Param("weapon_type", this._stats.GetWeaponType().ToString()),
            AnalyticsWrapper.Param("weapon_level", this._stats.GetFixedLevel()),
            AnalyticsWrapper.Param("weapon_level_string", "weapon_level_" + this._stats.GetFixedLevel()),
            AnalyticsWrapper.Param("weapon_ammo_level", this._stats.RoundsLevel),
            AnalyticsWrapper.Param("weapon_ammo_level_string", "weapon_ammo_level_" + this._stats.RoundsLevel),
            AnalyticsWrapper.Param("price_amount", price));
    }
}
