/*
 * Tells the player how much honey or crystal they lack and sends them where they can get more.
 * SetPovertyRate fills the localized message and records whether the button should open the
 * crystal mini-shop popup. Otherwise the button goes to the Treasure shop: it switches in place
 * and closes the popup when the Shop scene is active, or loads the shop from any other scene.
 */
using UnityEngine;
using BriraVel;

public class PovertyPopUp : MonoBehaviour
{
    public static PovertyPopUp Instance;

    [Space(10)]
    public GameObject Poverty;
    public tk2dTextMesh PovertyRateText;
    private bool _showMiniShop;

    private void Awake()
    {
        // Each new instance replaces the static reference, so Instance points to the most recently
        // awakened popup.
        Instance = this;
    }

    public void SetPovertyRate(int moneyRequired, bool crystal, bool showMiniShop = false)
    {
        // Kept for OnClick_OpenShop; a call that omits the flag resets it to false.
        _showMiniShop = showMiniShop;

        if (crystal) // crystal
        {
            PovertyRateText.text = Localizator.GetValueByKey("crystal_required_poverty_rate", Localizator.FormattingStyle.NONE, moneyRequired);
        }
        else // honey
        {
            PovertyRateText.text = Localizator.GetValueByKey("honey_required_poverty_rate", Localizator.FormattingStyle.NONE, moneyRequired);
        }

        PovertyRateText.Commit();
    }
    
    private void OnClick_OpenShop()
    {
        if (_showMiniShop)
        {
            PopUpGUIController.Instance.Open("crystal_shop");
        }
        else
        {
            string scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
            if (scene == SceneDefinitions.Shop.ToString())
            {
                ShopSceneController.Instance.SwitchShops(ShopSceneController.TargetShopType.Treasure);
                PopUpGUIController.Instance.Close();
            }
            else
            {
                Profile.LoadShop(ShopSceneController.TargetShopType.Treasure);
            }
        }
    }
}
