/*
 * Response payload for a zone join, holding only a success flag.
 */
using IQ;

namespace VELRATO
{
    public class AServJoinZoneResponse : AServData
    {
        public bool success;
    }
}
