/*
 * Converts the countries reply into Country objects built from each entry's country, name and
 * score, then stores them in the current countries model, or in the previous one when the reply's
 * previous flag is set.
 */
using System.Collections.Generic;
using UnityEngine;

using IQ.JSON;

namespace IQ
{
    public class IQCountriesController : ServerController
    {

        public IQCountriesController(IQFront aIQ) : base( aIQ )
        {
        }

        public override void DataReceived(Data aData)
        {
            IQCountriesResponse lResponse = (IQCountriesResponse)aData;

            IList<Country> lCountries = new List<Country>();
            foreach (IQCountriesResponse.Country lCountry in lResponse.list) {
                Country lNewCountry = new Country( lCountry.country, lCountry.name, lCountry.score );
                lCountries.Add( lNewCountry );
            }

            // The model defaults to the current one; the flag only redirects the same list, so
            // just one model changes per reply.
            CountriesModel model = IQ.countriesModel;
            if (lResponse.previous) {
                model = IQ.previousCountriesModel;
            }
            model.SetData( lCountries );
        }

    }

}
