/*
 * Holds the current player and raises ChangedEvent with the key "player" whenever it is replaced.
 */
using UnityEngine;
using NDF;

namespace IQ
{
    public class UserModel : Model
    {
        public delegate void ChangedDelegate(string changedKey);

        public event ChangedDelegate ChangedEvent;
        
        private Player _player;
        public Player player
        {
            get
            {
                return _player;
            }
            set
            {
                _player = value;

                if(ChangedEvent != null)
				{
                    ChangedEvent("player");
				}
            }
        }

        public UserModel(IQFront aIQ) : base(aIQ){}

		/// <summary>
		/// Goes through the property setter, so listeners also get the "player" change event here.
		/// </summary>
		public override void Reset(){
			player = null;
		}
	}
}
