/*
 * Describes an owned product with complimentary and bought amounts and soft and hard costs, and
 * maps known names to display names.
 */
using UnityEngine;

namespace IQ
{
    public class Product
    {
        public Product(string aName, int aAmountComplimentary, int aAmountBought, int aSoftCost, int aHardCost)
        {
            this.name = aName;
            this.amountComplimentary = aAmountComplimentary;
            this.amountBought = aAmountBought;
            this.softCost = aSoftCost;
            this.hardCost = aHardCost;
        }

        public string name { get; set; }
		public int amountComplimentary { get; set; }
		public int amountBought { get; set; }
		public int softCost { get; set; }
		public int hardCost { get; set; }

        public int amount
        {

            get
            {
                // Example: 2 complimentary plus 3 bought gives 5.
                return this.amountComplimentary + this.amountBought;
            }

        }

        public string friendlyName
        {
            get
            {
                switch (this.name)
                {

                    case "aimer":
                        return "Aimer";

                    case "color":
                        return "Color";

                    case "undo":
                        return "Undo";

                    case "balls":
                        return "Bubble Pack";

                    case "atom":
                        return "Atom Bubble";

                    // Any name not listed, including null, shows as "??".
                    default:
                        return "??";

                }
            }
        }
    }
}
