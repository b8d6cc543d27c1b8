/*
 * Holds AServ message payload classes, each tagged by a cmd string, and an authentication manager
 * that sends login. RequestAuth fills a login request from the Facebook manager's token and app
 * link, the configured client version and an optional canvas ticket, then wraps it as a "user"
 * message for IQ.MakeRequest.
 */
using System.Collections.Generic;
using IQ.JSON;
using VELRATO;


namespace IQ
{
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
            AServLoginRequest data = new AServLoginRequest();
            data.accesstoken = IQ.facebookManager.AccessToken;
            // int.Parse throws a FormatException if the configured version string is not a whole
            // number.
            data.clientversion = int.Parse(Config.CLIENT_VERSION);

            // A missing parameter table or a missing "ticket" key both end in an empty string.
            // TryGetValue leaves the out field null when the key is absent, so it has to be reset.
            if (IQ.canvasParameters == null)
            {
                data.ticket = string.Empty;
            }
            else if (!IQ.canvasParameters.TryGetValue("ticket", out data.ticket))
            {
                data.ticket = string.Empty;
            }
            data.referrer = IQ.facebookManager.AppLink;
            data.multidataload = new List<string>();

            AServMessage message = new AServMessage("user", data);


            IQ.MakeRequest(message);
        }

    }
}
