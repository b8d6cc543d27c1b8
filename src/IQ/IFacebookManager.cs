/*
 * Contract for the Facebook layer: init with an app id and callback, log in and out, Graph calls,
 * app requests by context and feed posts, plus reads of login state, access token, granted
 * permissions and app link data.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;

namespace IQ
{
    public interface IFacebookManager
    {
        bool IsInitialized { get; }
        bool IsLoggedIn { get; }
        string AccessToken { get; }
        IEnumerable<string> Permissions { get; }
        IDictionary<string, string> AppLink { get; }

        void Init(string aAppId, InitDelegate aInitCallback);
        void Login(Action aLoginCallback);
        void Logout();
        void API(string aPath, string method = "get", IDictionary<string, string> aParameters = null, FacebookDelegate<IGraphResult> aCallback = null);
        void ApprequestByContext(string aContext, FacebookDelegate<IAppRequestResult> aCallback = null, List<string> aTo = null);
        void PublishFeed(string aContext, List<int> aTo = null);
    }
}
