/*
 * Login request payload whose constructor sets cmd to login; its fields carry the token, client
 * version, ticket, load list and referrer map.
 */
using System.Collections.Generic;
using IQ;

namespace VELRATO
{
    public class AServLoginRequest : AServData
    {
        public string accesstoken;
        public int clientversion;
        public string ticket;
        public List<string> multidataload;
        public IDictionary<string, string> referrer;

        public AServLoginRequest()
        {
            cmd = "login";
        }
    }
}
