/*
 * Battle screen button handlers: one toggles pause through GameController, the other opens the
 * treasure shop.
 */
using BriraVel;
using UnityEngine;

public class BattleGUIController : GUIControllerBase
{
    public void PausePressed()
    {
        GameController.Instance.TogglePause();
    }

    public void OnClick_OpenCurrencyShop()
    {
        Profile.LoadShop(ShopSceneController.TargetShopType.Treasure);
    }

}
