using VELRATO.JSON;

namespace VELRATO
{
    /// <summary>
    /// Error reply from the server carrying the wrapped error details.
    /// </summary>
    public class AServIQErrorResponse : AServData
    {
        public IQErrorResponse layerreply;
    }
}
