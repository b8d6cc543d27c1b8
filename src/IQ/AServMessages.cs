using System.Collections.Generic;
using IQ.JSON;
using VELRATO;


namespace IQ
{
    /// <summary>
    /// The cmd field names the backend command a message carries.
    /// </summary>
    public class AServData:Data
    {
        public string cmd = null;
    }

    public class AServErrorResponse:AServData
    {
        public int code = 0;
        public string reason = null;
    }

    public class AServBundleBoughtRequest : AServData
    {
        public AServBundleBoughtRequest()
        {
            cmd = "bundlebought";
        }

    }

    public class AServBundleBoughtResponse : AServData
    { }

    public class AServDisconnectResponse : AServData
    {
        public int code = 0;
        public string reason = null;
        public string message = null;
        public bool disconnect;
    }

    public class AServIQResponse : AServData
    {
        public string iqcmd;
        public object json;
    }

    public class AServAuthenticationManager : AuthenticationManager
    {
        public AServAuthenticationManager(IQFront aIQ) : base(aIQ) { }

        public override void RequestAuth(bool aIsRefresh = false, IList<IQSingleMessage> aInclude = null)
        {
            AServLoginRequest aData = new AServLoginRequest();
            aData.accesstoken = IQ.facebookManager.AccessToken;
            // int.Parse throws if Config.CLIENT_VERSION is not a plain integer, which aborts the
            // login request.
            aData.clientversion = int.Parse(Config.CLIENT_VERSION);

            // Canvas parameters can be absent, so the ticket is sent as an empty string rather
            // than null.
            if (IQ.canvasParameters == null)
            {
                aData.ticket = string.Empty;
            }
            else if (!IQ.canvasParameters.TryGetValue("ticket", out aData.ticket))
            {
                aData.ticket = string.Empty;
            }
            aData.referrer = IQ.facebookManager.AppLink;
            // The preload list is always sent empty; the aInclude argument is not used.
            aData.multidataload = new List<string>();

            AServMessage aMessage = new AServMessage("user", aData);


            IQ.MakeRequest(aMessage);
        }

    }
}
