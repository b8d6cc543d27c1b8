/*
 * Adds extra setup to a currency shop tile. It marks the tile that matches the configured
 * most-popular item, and for the crystal video item it starts a loop that runs every frame. While
 * an ad is available, the tile can be bought and shows the video icon. Otherwise the button is
 * disabled and the price text shows a minutes:seconds value worked out from a stored timestamp and
 * the ad settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using BriraVel;

public class CurrencyShopItem : InGameShopItemUI
{
    public GameObject MostPopular;
    public GameObject VideoIcon;
    public GameObject Clock;
    public Collider BuyButtonCollider;

    protected override IEnumerator ExtraInit()
    {
        if (MostPopular != null)
            MostPopular.SetActive(Type == DataManager.GetInGameShopItemsData().MostPopular);

        if (Type != InGameShopItems.crystals_video) yield break;

        while (true)
        {
            if (Advertisement.IsAdAvailable(true))
            {
                Price.text = string.Empty;
                BuyButtonCollider.enabled = true;
                VideoIcon.SetActive(true);
                if(Clock != null) Clock.SetActive(false);
            }
            else
            {
                int adLimit = DataManager.GetSettings().CrystalAdLimit;
                int adRechargeTime = DataManager.GetSettings().CrystalAdRechargeTime;
                int currentTime = DateTime.Now.ConvertToUnix();
                int time = PlayerPrefs.GetInt("BriraVel::Advertisement::CrystalAdTime", currentTime) - (currentTime + adRechargeTime*(adLimit-1));

                TimeSpan timeLeft = TimeSpan.FromSeconds(time);

                // Whole minutes, then seconds padded to two digits; for example, 125 seconds shows
                // as 2:05.
                Price.text = string.Format("{0}:{1:00}", Mathf.FloorToInt((float)timeLeft.TotalMinutes), timeLeft.Seconds);
                BuyButtonCollider.enabled = false;
                VideoIcon.SetActive(false);

                if(Clock != null) Clock.SetActive(true);
            }
            // The loop has no exit, so it checks again every frame until the coroutine is stopped.
            yield return 0;
        }
    }
}
