/*
 * Always builds a ProductManagerUnity for the given front, whatever the platform it runs on.
 */
using NDF;


namespace IQ
{
    public class ProductManagerFactory
    {
        public ProductManagerFactory()
        {
        }

        public static IProductManager Create(IQFront aIQ)
        {
            return new ProductManagerUnity(aIQ);
        }
    }
}
