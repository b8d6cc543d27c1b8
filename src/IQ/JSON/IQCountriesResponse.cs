/*
 * Reply data for method countries: entries with country and name strings and a score, plus the
 * previous flag.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQCountriesResponse : IQData
    {
        public class Country
        {
            public string country;
            public string name;
            public int score;
        }

        public bool previous;
        public IList<Country> list;
    }
}
