/*
 * Keeps a Unix time value and notifies listeners whenever it is written or reset.
 */
using UnityEngine;
using NDF;

namespace IQ
{
    public class TimeModel : Model
    {
        public delegate void ChangedDelegate();
        public event ChangedDelegate ChangedEvent;
        private int _unixTime = 0;
        public int UnixTime
        {
            get { return _unixTime; }
            // Fires on every write, even when the value is unchanged.
            set
            {
                _unixTime = value;
                if(ChangedEvent != null)
                {
                    ChangedEvent();
                }
            }
        }

        public TimeModel(IQFront aIQ) : base(aIQ){}

		public override void Reset(){
            _unixTime = 0;
            if(ChangedEvent != null)
            {
                ChangedEvent();
            }
		}
	}
}
