/*
 * Message envelope that pairs a type string with an AServData payload, stored in a field typed as
 * Data.
 */
using IQ;

namespace VELRATO
{
    public class AServMessage : Message
    {
        public string type;
        public Data data;

        public AServMessage(string aType, AServData aData) : base()
        {
            type = aType;
            data = aData;
        }
    }
}
