/*
 * Reply data for method cities: named cities with scores, plus the previous flag.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQCitiesResponse : IQData
    {
        public class City
        {
            public string name;
            public int score;
        }

        public bool previous;
        public IList<City> list;
    }
}
