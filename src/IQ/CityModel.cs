/*
 * Keeps the list of City objects as model state; it is empty after construction and again after
 * Reset.
 */
using System.Collections.Generic;

namespace IQ
{
    public class CityModel : Model
    {
        public IList<City> cities { get; private set; }

        public CityModel(IQFront aIQ) : base(aIQ)
        {
            cities = new List<City>();
        }

        public void SetData(List<City> aCities)
        {
            // Keeps the caller's list itself rather than a copy, so later changes to it show here;
            // null is not rejected.
            cities = aCities;
        }

        public override void Reset()
        {
            cities = new List<City>();
        }
    }
}
