/*
 * Holds a received gift: its id, creation text, sender id, title, description and the products it
 * carries. Every field can be set.
 */
using System.Collections.Generic;

namespace IQ
{
    public class Gift
    {
        public Gift(int aID, string aCreated, int aFromID, string aTitle, string aDescription, IList<Product> aProducts)
        {
            this.id = aID;
            this.created = aCreated;
            this.fromID = aFromID;
            this.title = aTitle;
            this.description = aDescription;
            this.products = aProducts;
        }

        public int id { get; set; }
        public string created { get; set; }
        public int fromID { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public IList<Product> products { get; set; }
    }
}
