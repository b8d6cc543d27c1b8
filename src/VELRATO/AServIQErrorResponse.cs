/*
 * Response payload that carries an IQErrorResponse in its layerreply field.
 */
using VELRATO.JSON;
using IQ;
using IQ.JSON;

namespace VELRATO
{
    public class AServIQErrorResponse : AServData
    {
        public IQErrorResponse layerreply;
    }
}
