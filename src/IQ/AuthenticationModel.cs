using UnityEngine;

namespace IQ
{
    /// <summary>
    /// Sign-in state from the last "auth" reply. WeeklyResetIn counts down from the value the
    /// server sent and goes negative once the week is over; it stays 0 until a reply sets it.
    /// </summary>
    public class AuthenticationModel : Model
    {
        public delegate void AuthenticatedDelegate(bool aAuthenticated);
        public event AuthenticatedDelegate AuthenticatedEvent;

        public delegate void DisconnectedDelegate(int aCode, string aReason, string aMessage, bool aDisconnected);
        public event DisconnectedDelegate DisconnectedEvent;

        private bool _authenticated;
        private int _weeklyResetIn;
        private float? _weeklyResetSetAt;

        public AuthenticationModel(IQFront aIQ) : base(aIQ) { }

        /// <summary>
        /// Every assignment raises AuthenticatedEvent with the new value.
        /// </summary>
        public bool Authenticated
        {
            get { return _authenticated; }
            set
            {
                _authenticated = value;
                if (AuthenticatedEvent != null)
                {
                    AuthenticatedEvent(value);
                }
            }
        }

        public bool Created { get; set; }

        public int RoundID { get; set; }

        public string Salt { get; set; }

        public int WeeklyResetIn
        {
            get
            {
                if (!_weeklyResetSetAt.HasValue)
                {
                    return _weeklyResetIn;
                }
                return _weeklyResetIn - (int)(Time.realtimeSinceStartup - _weeklyResetSetAt.Value);
            }
            set
            {
                _weeklyResetIn = value;
                _weeklyResetSetAt = Time.realtimeSinceStartup;
            }
        }
    }
}
