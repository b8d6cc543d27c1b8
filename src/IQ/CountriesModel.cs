/*
 * Keeps the list of Country objects as model state: empty after construction and after Reset,
 * otherwise the very list last passed to SetData.
 */
using System.Collections.Generic;

namespace IQ
{
    public class CountriesModel : Model
    {
        public IList<Country> countries { get; private set; }

        public CountriesModel(IQFront aIQ) : base(aIQ)
        {
            countries = new List<Country>();
        }

        public void SetData(IList<Country> aCountries)
        {
            countries = aCountries;
        }

        public override void Reset()
        {
            countries = new List<Country>();
        }
    }
}
