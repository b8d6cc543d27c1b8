/*
 * Request payload for joining the named zone; the constructor sets cmd to joinzone.
 */
using IQ;

namespace VELRATO
{
    public class AServJoinZoneRequest : AServData
    {
        public string zone;

        public AServJoinZoneRequest()
        {
            cmd = "joinzone";
        }
    }
}
