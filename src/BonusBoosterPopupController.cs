/*
 * Grants the boosters queued in a shared static dictionary and shows them in a carousel. Other
 * code fills ClaimableBoosters. TryToClaimBoosters clears it without effect when no entry has a
 * positive total. Otherwise it runs Claim, which adds each positive entry to the inventory, logs
 * it and builds a pooled display item, then saves the profile once and centres the carousel. The
 * dictionary is cleared in both cases, so each queued grant is claimed once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BonusBoosterPopupController : MonoBehaviour
{
    public GUICarousel carousel;

    public static readonly Dictionary<UsableItemType, int> ClaimableBoosters = new Dictionary<UsableItemType, int>();

    public bool TryToClaimBoosters()
    {
        if (ClaimableBoosters.Count == 0 || ClaimableBoosters.Sum(x => x.Value) == 0)
        {
            ClaimableBoosters.Clear();
            return false;
        }

        Claim();
        ClaimableBoosters.Clear();
        return true;
    }

    private void Claim()
    {
        List<GUICarouselItem> boosters = new List<GUICarouselItem>();
        foreach (var claimableBooster in ClaimableBoosters)
        {
            // Zero or negative entries are skipped, so {A: 2, B: 0} grants only A and shows one
            // item.
            if (claimableBooster.Value <= 0) continue;
            BriraVel.Profile.GetInventory().AddItem(claimableBooster.Key, claimableBooster.Value);
            BriraVel.AnalyticsWrapper.BoosterGain(claimableBooster.Key, claimableBooster.Value, "FreeBooster_Given");
            BonusBoosterItem boosterItem = PoolingSystem.Instance.Get<BonusBoosterItem>("Meta/BonusBoosterItem");
            boosterItem.SetupItem(claimableBooster.Key, claimableBooster.Value);
            boosters.Add(boosterItem.GetComponent<GUICarouselItem>());
        }
        BriraVel.Profile.GetInstance().SaveProfile(false, false, true, false);

        carousel.InitCarousel(boosters.ToArray());
        carousel.CarouselItemRoot.localPosition = carousel.MaxPosition * 0.5f;
        if (boosters.Count <= 3)
        {
            carousel.enabled = false;
        }
    }
}
