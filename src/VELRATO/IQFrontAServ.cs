/*
 * Wraps IQ messages as HTTP request objects that add the access token, game name, environment and
 * a timestamp, and provides the IQFront subclass that sends every request through a WebSocket
 * server object. The MakeRequest overloads pass to one another in turn: a bare payload gets the
 * type "user", a type and payload are wrapped in an AServMessage, and that message goes to
 * server.MakeRequest. Payloads must be AServData, because both casts throw InvalidCastException
 * otherwise. Disconnect marks the model unauthenticated before it closes the connection.
 */
using System;
using UnityEngine;

using NDF.JSON.Lib;
using NDF.JSON;
using NDF;
using VELRATO;
using VELRATO.JSON;
using IQ;
using IQ.JSON;

namespace VELRATO
{
    public class IQSingleMessageWrapper : IQSingleMessageHTTPRequest
    {
        public string access_token;

        public string app = Config.GAME_NAME;

        public string env = Config.ENV;

        public IQSingleMessageWrapper(IQFront aIQ, IQSingleMessage aMessage) : base(aMessage.method, aMessage.data)
        {
            // The include setting is copied only when the message is already an HTTP request;
            // otherwise the base default stays.
            if (aMessage is IQSingleMessageHTTPRequest)
            {
                include = ((IQSingleMessageHTTPRequest)aMessage).include;
            }
            access_token = aIQ.facebookManager.AccessToken;
        }

        public int ts
        {
            get
            {
                // Seconds since the Unix epoch, recomputed on every read and truncated to int.
                return (int)(DateTime.UtcNow.Subtract(new DateTime(1970, 01, 01))).TotalSeconds;
            }
        }
    }

    public class IQListMessageWrapper<T> : IQListMessageHTTPRequest<T>
    {
        public string access_token;

        public string app = Config.GAME_NAME;

        public string env = Config.ENV;

        public IQListMessageWrapper(IQFront aIQ, IQListMessage<T> aMessage) : base(aMessage.method, aMessage.data)
        {
            if (aMessage is IQListMessageHTTPRequest<T>)
            {
                include = ((IQListMessageHTTPRequest<T>)aMessage).include;
            }
            access_token = aIQ.facebookManager.AccessToken;
        }

        public int ts
        {
            get
            {
                return (int)(DateTime.UtcNow.Subtract(new DateTime(1970, 01, 01))).TotalSeconds;
            }
        }
    }

    public class IQFrontAServ : IQFront
	{
        public AServActionController aservActionController { get; private set; }

        public IQFrontAServ() : base()
        {
            server = new WebSocketServerIOUnityEditor(this);
            authenticationManager = new AServAuthenticationManager(this);
        }

        public void SetActionController(AServActionController aAServActionController)
        {
            aservActionController = aAServActionController;
        }

        public override void MakeRequest(Data aData)
        {
            // A payload sent without a type defaults to the user type.
            MakeRequest("user", (AServData)aData);
        }

        public override void MakeRequest(string aType, Data aData)
        {
            MakeRequest(new AServMessage(aType, (AServData)aData));
        }

        public override void MakeRequest(Message aMessage)
        {
            server.MakeRequest(aMessage);
        }

        public override void Disconnect()
        {
            NDF.Debug.LogWarning("Closing connection", NDF.Debug.cat.Network, null);
            authenticationModel.Authenticated = false;
            server.CloseConnection();
        }
    }
}
