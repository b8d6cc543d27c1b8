/*
 * Request data holding the integer ids in to, the bundle_id and a type string, all set by the
 * constructor.
 */
namespace IQ.JSON
{
    public class IQSendGiftRequest : IQData
    {
        public int[] to;
        public string bundle_id;
        public string type;

        public IQSendGiftRequest(int[] aTo, string aBundleID, string aType)
        {
            to = aTo;
            bundle_id = aBundleID;
            type = aType;
        }
    }
}
