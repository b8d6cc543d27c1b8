namespace IQ.JSON
{
    /// <summary>
    /// A sent Facebook app request, so the server can match it when a recipient arrives.
    /// </summary>
    public class IQLogFacebookApprequestData : AbstractLogData
    {
        public ulong request_id;
        public ulong[] to;
        public string message;

        public IQLogFacebookApprequestData(ulong aRequestID, ulong[] aTo, string aMessage)
        {
            request_id = aRequestID;
            to = aTo;
            message = aMessage;
        }

        public override string ToString()
        {
            return string.Format("{0} (request: {1})", string.Join(",", to), request_id);
        }
    }
}
