/*
 * Asks for product data by ID list and buys a Bundle, with an optional source string.
 */
using System.Collections.Generic;

namespace IQ
{
    public interface IProductManager
    {
        void RequestProductData(IList<string> aProductIDs = null);

        void PurchaseProduct(Bundle aBundle, string aSource = null);
    }
}
