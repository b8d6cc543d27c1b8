/*
 * Displays one granted booster, showing the sprite for its item type and the granted count as
 * text.
 */
using UnityEngine;

public class BonusBoosterItem : MonoBehaviour
{
    public tk2dSprite Sprite;
    public tk2dTextMesh Amount;

    public void SetupItem(UsableItemType type, int amount)
    {
        Sprite.SetSprite(BriraVel.DataManager.GetUsableItemSpriteName(type, true));
        Amount.text = amount.ToString();
    }
}
