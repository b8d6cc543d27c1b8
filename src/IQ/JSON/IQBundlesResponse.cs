/*
 * Reply data for method bundles: each BundleInfo has an id, title and description, a price with
 * currency and provider, and product amounts.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQBundlesResponse : IQData
    {
        public class BundleInfo
        {
            public class BundleProductInfo
            {
                public int amount;
                public string product;
            }

            public string id;
            public string title;
            public string description;
            public double price;
            public string currency;
            public string provider;
            /// <summary>
            /// Each entry pairs a product string with an integer amount.
            /// </summary>
            public IList<BundleProductInfo> products;
        }

        public IList<BundleInfo> list;
    }
}
