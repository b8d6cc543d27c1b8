using VELRATO.JSON;

namespace VELRATO
{
    /// <summary>
    /// Result of a setenv request; false by default.
    /// </summary>
    public class AServSetEnvResponse : AServData
    {
        public bool success;
    }
}
