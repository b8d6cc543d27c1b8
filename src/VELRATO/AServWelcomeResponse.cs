/*
 * Welcome payload carrying a version number, a server date string and an integer key.
 */
using IQ;

namespace VELRATO
{
    public class AServWelcomeResponse : AServData
    {
        public int scversion;
        public string serverdate;
        public int cryptkey;
    }
}
