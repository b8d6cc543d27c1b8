/*
 * Fills one shop entry's sprite, amount and localized price once the shop manager and profile are
 * ready, and buys the item on click.
 */
using UnityEngine;
using System.Collections;
using BriraVel.Scripting;

namespace BriraVel
{
    public class InGameShopItemUI : MonoBehaviour {
        public InGameShopItems Type;
        public tk2dBaseSprite Sprite;
        public tk2dTextMesh Amount;
        public tk2dTextMesh Price;
        
        private void OnEnable()
        {
            // Stopping everything first keeps a re-enable from running two refreshes; the
            // name-based start lets OnDisable stop it by name.
            StopAllCoroutines();
            StartCoroutine("UpdateData");
        }

        void OnDisable()
        {
            StopCoroutine("UpdateData");
        }
        
        IEnumerator UpdateData()
        {
            // Wait for profile to initialize
            while(InGameShopManager.Instance == null || !Profile.Loaded)
            {
                yield return 0;
            }
            
            // Update sprite, amount and cost
            Sprite.SetSprite(InGameShopManager.GetSpriteNameByType(Type));
            Amount.text = InGameShopManager.GetAmountForShopItem(Type).ToString();
            // Takes the second element of the returned pair as the displayed price text.
            Price.text = InGameShopManager.GetLocalizedPrice(Type)._2;
            
            // Hook for subclasses, started only after the fields above are set.
            StartCoroutine("ExtraInit");
        }
        
        protected virtual IEnumerator ExtraInit()
        {
            yield break;
        }
        
        public void OnClick_Buy()
        {
            InGameShopManager.Instance.Buy(Type);
        }
    }
}
