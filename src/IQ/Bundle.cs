/*
 * Describes a purchasable bundle: its price text, currency, provider and the products it contains,
 * each with a quantity.
 */
using System;
using System.Collections.Generic;

namespace IQ
{
    public class Bundle
    {
        public string id;
        public string title;
        public string description;
        public string price;
        public string currency;
        public IList<BundleProductInfo> products;
        public string provider;

        public String FormattedPrice
        {
            get
            {
                // Joins price and currency with a space, e.g. "4.99" and "USD" give "4.99 USD";
                // both are kept as strings and nothing is parsed.
                return String.Format("{0} {1}", this.price, this.currency);
            }
        }

        public Bundle(string aID, string aTitle, string aDescription, string aPrice, string aCurrency, IList<BundleProductInfo> aProducts, string aProvider)
        {
            id = aID;
            title = aTitle;
            description = aDescription;
            price = aPrice;
            currency = aCurrency;
            products = aProducts;
            provider = aProvider;
        }

        public override string ToString()
        {
            return string.Format("[Bundle: ID: {0}, Title: {1}, FormattedPrice={2}]", id, title, FormattedPrice);
        }

        /// <summary>
        /// Pairs a product with how many units of it the bundle grants.
        /// </summary>
        public class BundleProductInfo
        {
            public int amount;
            public Product product;

            public BundleProductInfo(int aAmount, Product aProduct)
            {
                amount = aAmount;
                product = aProduct;
            }
        }
    }
}
