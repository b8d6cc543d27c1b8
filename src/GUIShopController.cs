/*
 * Opens the shared "shop" popup on either the currency or booster carousel, activating one and
 * hiding the other, then marks the matching tab. A coroutine applies tab colours and sorting
 * orders a frame later, based on which carousel is active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BriraVel.DataKeys;
using BriraVel.Scripting;
using DarkTonic.MasterAudio;

public class GUIShopController : MonoBehaviour
{
    public static GUIShopController Instance;

    public GUICarousel BoosterShopCarousel;
    public GUICarousel CurrencyShopCarousel;
    public GameObject ShopTabRoot;
    public tk2dSlicedSprite CurrencyShopTab;
    public tk2dSlicedSprite CurrencyShopTab2;
    public tk2dSlicedSprite BoosterShopTab;
    public tk2dSlicedSprite BoosterShopTab2;
    public bool HideAnother = false;

    void Awake()
    {
        // Static handle for other code; the last instance to wake replaces any earlier one.
        Instance = this;
    }

    public void OnClick_OpenCurrencyShop()
    {
        // The open sound plays only when no popup is already open, so switching tabs inside the
        // shop stays silent.
        if(!PopUpGUIController.Instance.IsOpen) MasterAudio.PlaySound("ShopOpen");
        CurrencyShopCarousel.gameObject.SetActive(true);
        BoosterShopCarousel.gameObject.SetActive(false);
        
        UpdateSelectedTab();
        PopUpGUIController.Instance.Open("shop");
    }

    public void OnClick_OpenBoosterShop()
    {
        NDF.Debug.Log("Activate booster shop");
        if(!PopUpGUIController.Instance.IsOpen) MasterAudio.PlaySound("ShopOpen");
        CurrencyShopCarousel.gameObject.SetActive(false);
        BoosterShopCarousel.gameObject.SetActive(true);
        
        UpdateSelectedTab();
		PopUpGUIController.Instance.Open("shop");
    }
    
    private void UpdateSelectedTab()
    {
        // With HideAnother set the tab row is hidden and no colours are updated.
        if(HideAnother){
            ShopTabRoot.SetActive(false);
            return;
        }else {
            ShopTabRoot.SetActive(true);
        }

        Loom.Current.StartCoroutine(UpdateTabColor());
    }

    private IEnumerator UpdateTabColor()
    {
        // Waits one frame before reading each carousel's active state.
        yield return 0;

        // The active tab gets the yellow colour and sorting order 1003, the other the muted colour
        // and 1002; only BoosterShopTab and CurrencyShopTab2 receive an order.
        BoosterShopTab.color = BoosterShopCarousel.gameObject.activeSelf ? new Color32(243, 233, 58, 255) : new Color32(212, 200, 158, 255);
        BoosterShopTab2.color = BoosterShopCarousel.gameObject.activeSelf ? new Color32(243, 233, 58, 255) : new Color32(212, 200, 158, 255);
        BoosterShopTab.SortingOrder = BoosterShopCarousel.gameObject.activeSelf ? 1003 : 1002;
        
        CurrencyShopTab.color = CurrencyShopCarousel.gameObject.activeSelf ? new Color32(243, 233, 58, 255) : new Color32(212, 200, 158, 255);
        CurrencyShopTab2.color = CurrencyShopCarousel.gameObject.activeSelf ? new Color32(243, 233, 58, 255) : new Color32(212, 200, 158, 255);
        CurrencyShopTab2.SortingOrder = CurrencyShopCarousel.gameObject.activeSelf ? 1003 : 1002;
    }
    
}
