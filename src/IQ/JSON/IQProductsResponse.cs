/*
 * Reply data for method products: per product, the amounts given free and bought, and the soft and
 * hard prices.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQProductsResponse : IQData
    {
        public class ProductInfo
        {
            public string product;
            public int amount_complimentary;
            public int amount_bought;
            public int soft_price;
            public int hard_price;
        }

        public IList<ProductInfo> list;
    }
}
