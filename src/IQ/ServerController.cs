/*
 * Defines the base for controllers that receive server response data. The two-argument
 * DataReceived forwards to the one-argument form. The one-argument form only logs a warning unless
 * a subclass overrides it.
 */
using UnityEngine;

namespace IQ
{
    public interface IServerController
    {
        void DataReceived(Data aCommand);
        void DataReceived(Data aCommand, Message message);
    }

    public abstract class ServerController : IServerController
    {
        protected IQFront _iq;

        /// <summary>
        /// This constructor leaves _iq null, so IQ returns null until a subclass sets it.
        /// </summary>
        public ServerController() {}
        public ServerController(IQFront aIQ)
        {
            _iq = aIQ;
        }

        public IQFront IQ { get { return _iq; } }
        
        public virtual void DataReceived(Data aCommand)
        {
            Debug.LogWarning("No implementation");
        }

        public virtual void DataReceived(Data aCommand, Message message)
        {
            // Drops the original message; subclasses that need it must override this overload.
            DataReceived(aCommand);
        }
    }
}
