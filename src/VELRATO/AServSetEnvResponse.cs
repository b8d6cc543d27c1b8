/*
 * Response payload for an environment change, holding only a success flag.
 */
using VELRATO.JSON;
using IQ;

namespace VELRATO
{
    public class AServSetEnvResponse : AServData
    {
        public bool success;
    }
}
