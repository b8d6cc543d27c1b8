/*
 * Converts the cities reply into City objects carrying name and score, then stores them in one of
 * two models: the current city model, or the previous city model when the reply's previous flag is
 * set.
 */
using System.Collections.Generic;
using UnityEngine;

using IQ.JSON;

namespace IQ
{
    public class IQCitiesController : ServerController
    {

        public IQCitiesController(IQFront aIQ) : base( aIQ )
        {
        }

        public override void DataReceived(Data aData)
        {
            IQCitiesResponse lResponse = (IQCitiesResponse)aData;

            List<City> lCities = new List<City>();
            foreach (IQCitiesResponse.City lCity in lResponse.list) {
                City lNewCity = new City( lCity.name, lCity.score, string.Empty );
                lCities.Add( lNewCity );
            }

            CityModel model = IQ.cityModel;
            // The same list goes to only one model, so a reply with previous set to true leaves
            // cityModel untouched.
            if (lResponse.previous) {
                model = IQ.previousCityModel;
            }
            model.SetData( lCities );
        }
    }

}
