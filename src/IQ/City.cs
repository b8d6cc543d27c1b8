/*
 * Holds a city with its IQ value and image, and splits a "name, country" id into its display and
 * country names.
 */
using System;

namespace IQ
{
    public class City
    {
        public int globalRank;

        public City(string aID, int aIQ, string aImage)
		{
			id = aID;
			iq = aIQ;
            image = aImage;

            // The split happens only when a comma appears after the first character; otherwise
            // displayName and countryName stay null. Example: "Paris, France" gives "Paris" and
            // "France", with the space trimmed.
            if (!String.IsNullOrEmpty(id) && id.IndexOf(",") > 0) {
                int i = id.IndexOf(",");

                displayName = id.Substring(0, i);
                countryName = id.Substring(i + 1).Trim();
            }
		}

        public string id { get; private set; }
        public string displayName { get; private set; }
        public string countryName { get ; private set;}
		public int iq { get; private set; }
        public string image { get; private set; }

		public void SetIQ(int aIQ)
		{
			iq = aIQ;
		}

        public string fullName
        {
            get
            {
                // Returns the unsplit id.
                return id;
            }
        }

	}
}
