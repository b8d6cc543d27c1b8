/*
 * Turns the server's bundle list into Bundle objects for the bundle model. RequestBundles sends a
 * "bundles" request through IQFront. On the reply, each bundle's product entries are resolved
 * through the products model's GetProduct, so what each bundle holds depends on what that model
 * contains when the reply arrives.
 */
using System.Collections.Generic;
using UnityEngine;

using IQ.JSON;

namespace IQ
{
    public class IQBundlesController : ServerController
    {

        public IQBundlesController(IQFront aIQ) : base( aIQ )
        {
        }

        public override void DataReceived(Data aData)
        {
            IQBundlesResponse lResponse = (IQBundlesResponse)aData;

            IList<Bundle> lBundles = new List<Bundle>();
            foreach (IQBundlesResponse.BundleInfo lBundleInfo in lResponse.list) {
                List<Bundle.BundleProductInfo> lProducts = new List<Bundle.BundleProductInfo>();
                foreach (IQBundlesResponse.BundleInfo.BundleProductInfo lBundleProductInfo in lBundleInfo.products) {
                    // Each amount is paired with the Product that the products model returns for
                    // that entry.
                    Bundle.BundleProductInfo lProductInfo = new Bundle.BundleProductInfo( lBundleProductInfo.amount, IQ.productsModel.GetProduct( lBundleProductInfo.product ) );
                    lProducts.Add( lProductInfo );
                }
                // The price is turned into text with exactly two decimals in the current culture,
                // so for example 4.5 becomes "4.50".
                Bundle lBundle = new Bundle( lBundleInfo.id, lBundleInfo.title, lBundleInfo.description, lBundleInfo.price.ToString( "F2" ), lBundleInfo.currency, lProducts, lBundleInfo.provider );
                lBundles.Add( lBundle );
            }
            // The list is handed over only after every bundle in the reply has been built.
            IQ.bundleModel.SetBundles( lBundles );
        }

        public void RequestBundles()
        {
            IQBundlesRequest lBundlesRequest = new IQBundlesRequest();
            IQ.MakeRequest( "bundles", lBundlesRequest );
        }

    }

}
