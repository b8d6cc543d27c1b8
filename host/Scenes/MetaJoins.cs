// What the lobby's and shop's prefabs and scene hold beyond host/Prefabs.cs and host/Scenes/Shop.cs
// (written apart while those were being written; to be joined into them): the carousel entries'
// GUICarouselItem, the achievement's claim button, the shop's weapon carousel entries, its
// property rows' level bars and its crystals-for-video offer.
using UnityEngine;

public static class MetaJoins
{
	/// <summary>After Prefabs.RegisterAll and Scenes.RegisterAll.</summary>
	public static void RegisterAll()
	{
		foreach (string path in new[] { "Meta/DailyReward", "Meta/BonusBoosterItem" })
		{
			var entry = (GameObject)Resources.Load(path);
			EngineHost.MakeAsset(() => Build.Add<GUICarouselItem>(entry));
		}
		var achievement = (GameObject)Resources.Load("WorldMap/GUIAchievementItem");
		EngineHost.MakeAsset(() => Build.Clickable(achievement.GetComponent<AchievementGUIItem>().ClaimButton, achievement, "ClaimAchievement"));

		EngineHost.RegisterScene("Shop", () =>
		{
			Shop.Make();
			Build.Add<MetaShopJoin>(Build.Root("MetaShopJoin"));
			Build.ActivateRoots();
		});
	}
}

/// <summary>
/// Wakes after the shop's own objects and adds to them what the shop scene held: one carousel
/// entry per weapon, and the crystals-for-video offer beside the other crystal packs.
/// </summary>
public class MetaShopJoin : MonoBehaviour
{
	static readonly WeaponType[] _weapons = { WeaponType.MELEE, WeaponType.AUTOMATIC, WeaponType.PENETRATING, WeaponType.EXPLOSIVE };

	void Awake()
	{
		WeaponUpgradeGUI gui = FindObjectOfType<WeaponUpgradeGUI>();
		// The melee panel and the property rows are shown and hidden with their roots.
		gui.CurrentMeleeWeaponInfo.transform.SetParent(gui.MeleeUpgradeUIRoot.transform, false);
		foreach (WeaponPropertyUpgradeUI property in new[] { gui.Property1, gui.Property2, gui.Property3 })
			property.transform.SetParent(gui.WeaponUpgradeUIRoot.transform, false);
		// Each property row's level bar has six slots.
		foreach (WeaponPropertyUpgradeUI property in new[] { gui.Property1, gui.Property2, gui.Property3 })
		{
			property.UpgradeObjects = new GUIUpgradeObject[6];
			for (int i = 0; i < 6; i++)
				property.UpgradeObjects[i] = Build.Child<GUIUpgradeObject>(property.gameObject, "Level" + (i + 1));
		}

		WeaponCarousel carousel = gui.Carousel;
		for (int i = 0; i < _weapons.Length; i++)
		{
			WeaponType type = _weapons[i];
			Build.Child<WeaponUpgradeCarouselItem>(carousel.CarouselItemRoot.gameObject, type.ToString(), w => w.Type = type);
		}

		GameObject video = Build.Child(ShopSceneController.Instance.CurrencyUI.gameObject, "crystals_video", new Vector3(6, -5, 0));
		video.SetActive(false);
		var item = Build.Add<CurrencyShopItem>(video, c => c.Type = InGameShopItems.crystals_video);
		item.BuyButtonCollider = Build.Clickable(video, video, "OnClick_Buy").GetComponent<BoxCollider>();
		video.SetActive(true);
	}
}
