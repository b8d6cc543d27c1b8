/*
 * Shop offers keyed by item, each with an amount and a price. GetData returns a new entry with
 * both at 0, not null, when the map or key is missing.
 */
using System.Collections.Generic;

namespace BriraVel
{
    public class InGameShopItemsData
    {
        public InGameShopItems MostPopular;
        public Dictionary<InGameShopItems, InGameShopItemData> Data;

        public InGameShopItemData GetData(InGameShopItems item)
        {
            if (Data != null && Data.ContainsKey(item))
            {
                return Data[item];
            }
            return new InGameShopItemData();
        }
    }

    public class InGameShopItemData
    {
        public int Amount;
        public int Price;
    }
}
