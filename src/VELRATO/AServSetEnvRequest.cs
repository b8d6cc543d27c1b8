/*
 * Request payload whose constructor sets cmd to setenv and stores the given environment.
 */
using IQ;

namespace VELRATO
{
    public class AServSetEnvRequest : AServData
    {
        public string env;

        public AServSetEnvRequest(string aEnv)
        {
            cmd = "setenv";
            env = aEnv;
        }
    }
}
