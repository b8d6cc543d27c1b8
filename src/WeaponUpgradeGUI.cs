/*
 * Top-level weapon upgrade screen. Whenever the carousel focuses a weapon or a property row
 * finishes a purchase, UpdateGUI redraws the screen from one WeaponStats. It redraws the
 * instant-upgrade panel, the next-weapon preview, and either the melee panel or the three property
 * rows.
 */
using ui;
using BriraVel;
using NDF;
using UnityEngine;

public class WeaponUpgradeGUI : MonoBehaviour
{
    private const float _updateTextTime = 0.175f;

    private WeaponStats _stats;

    public static WeaponUpgradeGUI Instance;

    private int WeaponIndex
    {
        get { return (int)_stats.GetWeaponType(); }
    }

    [Header("Weapons")]
    public WeaponCarousel Carousel;
    public WeaponInfoUI NextWeaponInfo;
    public WeaponInstantUpgradeGUI InstantUpgrade;

    [Header("Melee weapon")]
    public GameObject MeleeUpgradeUIRoot;
    public MeleeWeaponInfoUI CurrentMeleeWeaponInfo;

    [Header("Other weapons")]
    public GameObject WeaponUpgradeUIRoot;
    public WeaponPropertyUpgradeUI Property1;
    public WeaponPropertyUpgradeUI Property2;
    public WeaponPropertyUpgradeUI Property3;

    void Awake () {
        // Static access point used by WeaponPropertyUpgradeUI after a purchase; the instance that
        // wakes last is the one that gets used.
        Instance = this;
    }

    void OnEnable()
    {
        if (Carousel != null)
        {
            // Subscribing on enable and unsubscribing on disable keeps a single handler attached
            // across repeated activations.
            Carousel.OnFocusChanged += OnWeaponChanged;
        }
    }

    void OnDisable()
    {
        if (Carousel != null)
        {
            Carousel.OnFocusChanged -= OnWeaponChanged;
        }
    }

    void OnWeaponChanged(GUICarouselItem item)
    {
        var wu_item = item as WeaponUpgradeCarouselItem;
        if (wu_item != null)
        {
            UpdateGUI(wu_item.Stats);
        }
    }
    
    public void UpdateGUI(WeaponStats stats)
    {
        _stats = stats;

        this.InstantUpgrade.UpdateGUI(stats);
        NextWeaponInfo.gameObject.SetActive(stats.IsUpgradeAvailable());
        if (NextWeaponInfo.gameObject.activeSelf)
        {
            // A locked weapon previews its own stats, and an unlocked one previews its next level.
            NextWeaponInfo.UpdateGUI(stats.Unlocked ? stats.GetNextLevelStats() : stats, 1f, 1f);
        }
        // Melee weapons use their own panel; all other weapons get the damage, reload and rounds
        // rows.
        if (_stats.GetWeaponType() == WeaponType.MELEE)
        {
            WeaponUpgradeUIRoot.SetActive(false);
            MeleeUpgradeUIRoot.SetActive(true);
            this.CurrentMeleeWeaponInfo.UpdateGUI(stats, 1f, 1f);
        }
		else
        {
            WeaponUpgradeUIRoot.SetActive(true);
            MeleeUpgradeUIRoot.SetActive(false);
            this.Property1.UpdateGUI(stats, WeaponPropertyUpgradeUI.PropertyType.Damage);
            this.Property2.UpdateGUI(stats, WeaponPropertyUpgradeUI.PropertyType.Reload);
            this.Property3.UpdateGUI(stats, WeaponPropertyUpgradeUI.PropertyType.Rounds);
        }
    }
}
