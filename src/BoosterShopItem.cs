/*
 * Fills a shop tile for one booster type with its localized name, description and sprite once at
 * Start. After that, every frame it shows the owned count from the profile inventory and colours
 * it by how many are held. When none are owned and a FreeBoosterItem sits on the same object, it
 * also refreshes that component's countdown text.
 */
using UnityEngine;
using BriraVel;

public class BoosterShopItem : MonoBehaviour
{
    public UsableItemType BoosterType;

    public tk2dTextMesh OwnedCount;

    [Space(10)]
    public tk2dBaseSprite BoosterLogo;

    [Space(10)]
    public tk2dTextMesh BoosterName;
    public tk2dTextMesh BoosterDescription;

    private FreeBoosterItem _freeBoosterItem;

    private void Start()
    {
        BoosterName.text = Localizator.GetValueByKey(BoosterType.ToString(), Localizator.FormattingStyle.UPPERCASE);
        BoosterDescription.text = Localizator.GetValueByKey(BoosterType.ToString().ToLower() + "_description", Localizator.FormattingStyle.UPPERCASE);
        string spriteName = DataManager.GetUsableItemSpriteName(BoosterType, true);
        this.BoosterLogo.SetSprite(spriteName);
        _freeBoosterItem = GetComponent<FreeBoosterItem>();
    }

    private void Update()
    {
        // Nothing is drawn or counted until the profile has loaded.
        if (!Profile.Loaded) return;

        int partyRequired = 8;
        int boosterCount = Profile.GetInventory().GetItemCount(BoosterType);
        OwnedCount.text = boosterCount.ToString();

        // Red at 0, yellow from 1 to 7, white at 8 or more; for example, 5 owned shows yellow.
        OwnedCount.color = boosterCount == 0 ? Color.red : boosterCount < partyRequired ? Color.yellow : Color.white;

        if (boosterCount == 0 && _freeBoosterItem != null)
        {
            _freeBoosterItem.UpdateTimeLeftText();
        }
    }
}
