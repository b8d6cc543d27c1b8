/*
 * Requests the product list through IQFront. Each reply entry becomes a Product holding its
 * complimentary and bought amounts and its soft and hard prices, and the whole list is then handed
 * to the products model.
 */
using System.Collections.Generic;
using UnityEngine;

using IQ.JSON;

namespace IQ
{
    public class IQProductsController : ServerController
    {

        public IQProductsController(IQFront aIQ) : base( aIQ )
        {
        }

        public void RequestProducts()
        {
            IQProductsRequest lProductsRequest = new IQProductsRequest();
            IQ.MakeRequest( "products", lProductsRequest );
        }

        public override void DataReceived(Data aData)
        {
            IQProductsResponse lResponse = (IQProductsResponse)aData;

            IList<Product> lProducts = new List<Product>();
            foreach (IQProductsResponse.ProductInfo lProduct in lResponse.list) {
                Product lNewProduct = new Product( lProduct.product, lProduct.amount_complimentary, lProduct.amount_bought, lProduct.soft_price, lProduct.hard_price );
                lProducts.Add( lNewProduct );
            }
            // Bundle replies look up their products in this model, so they depend on this list
            // being set before they arrive.
            IQ.productsModel.SetProducts(lProducts);
        }

    }

}
