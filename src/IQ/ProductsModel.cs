/*
 * Stores the product list given to SetProducts and indexes it by product name, so single products
 * and their amount counters can be looked up. ChangedEvent fires after each SetProducts call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IQ
{
    public class ProductsModel : Model
    {
        public delegate void ChangedDelegate();

        public event ChangedDelegate ChangedEvent;

        public IList<Product> products { get; private set; }
        /// <summary>
        /// Keyed by Product.name, and a later product with the same name replaces the earlier one.
        /// Entries from earlier SetProducts calls stay unless their name appears again.
        /// </summary>
        private IDictionary<string, Product> _productDictionary;

        public ProductsModel(IQFront aIQ)
            : base(aIQ)
        {
            _productDictionary = new Dictionary<string, Product>();
        }

        public void SetProducts(IList<Product> aProducts)
        {
            products = aProducts;

            foreach (Product product in products)
            {
                _productDictionary[product.name] = product;
            }

            if (ChangedEvent != null)
            {
                ChangedEvent();
            }
        }

        public Product GetProduct(string aProductID)
        {
            Product product = null;
            // An unknown name is logged as a warning and returns null.
            if (!_productDictionary.TryGetValue(aProductID, out product))
            {
                NDF.Debug.LogWarning(NDF.Debug.cat.General, "Invalid product ID: " + aProductID);
            }

            return product;
        }

        public int GetAmount(string aProductID)
        {
            // Returns 0 for an unknown id, so a caller cannot tell an unknown product from one
            // with amount 0. The other two amount getters work the same way.
            if (!_productDictionary.ContainsKey(aProductID))
            {
                return 0;
            }

            return _productDictionary[aProductID].amount;
        }

        public int GetAmountBought(string aProductID)
        {
            if (!_productDictionary.ContainsKey(aProductID))
            {
                return 0;
            }

            return _productDictionary[aProductID].amountBought;
        }

        public int GetAmountComplimentary(string aProductID)
        {
            if (!_productDictionary.ContainsKey(aProductID))
            {
                return 0;
            }

            return _productDictionary[aProductID].amountComplimentary;
        }
        public override void Reset()
        {
            // Only the name dictionary is cleared; the products property keeps its list.
            if (_productDictionary != null) _productDictionary.Clear();
        }
    }
}
