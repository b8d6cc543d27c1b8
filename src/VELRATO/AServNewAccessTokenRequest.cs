/*
 * Request payload with cmd set to newaccesstoken, carrying the replacement token in newtoken.
 */
using IQ;

namespace VELRATO
{
    public class AServNewAccessTokenRequest : AServData
    {
        public string newtoken;

        public AServNewAccessTokenRequest()
        {
            cmd = "newaccesstoken";
        }
    }
}
