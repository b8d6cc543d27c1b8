/*
 * Holds a country's id and name, which are fixed at construction, and its average IQ and global
 * rank, which can be changed later.
 */
namespace IQ
{
    public class Country
    {
        public Country(string aId, string aName, int aAverageIQ)
        {
            this.id = aId;
            this.name = aName;
            this.iq = aAverageIQ;
        }

        public string id { get; private set; }

        public string name { get; private set; }
        public int iq { get; set; }
        public int globalrank { get; set; }
    }
}
