/*
 * Stores the latest IQ comparison figures and the smartest woman and man. It raises ChangedEvent
 * after SetStats and after Reset, so listeners see both updates and clears.
 */
using UnityEngine;
using NDF;

namespace IQ
{
    public class StatsModel : Model
    {
        public delegate void ChangedDelegate();
        public event ChangedDelegate ChangedEvent;

        // User
        public int peerIQ {get; private set;}
        public int womenIQ {get; private set;}
        public int menIQ {get; private set;}
        public Player smartestWoman {get; private set;}
        public Player smartestMan {get; private set;}

        public StatsModel(IQFront aIQ) : base(aIQ){}

        public void SetStats(int aPeerIQ, int aWomenIQ, int aMenIQ, Player aSmartestWoman, Player aSmartestMan)
        {
            peerIQ = aPeerIQ;
            menIQ = aMenIQ;
            womenIQ = aWomenIQ;
            smartestWoman = aSmartestWoman;
            smartestMan = aSmartestMan;

            if(ChangedEvent != null)
            {
                ChangedEvent();
            }
        }

		/// <summary>
		/// Zeroes the figures and nulls both players, then notifies listeners just as SetStats
		/// does.
		/// </summary>
		public override void Reset(){
            peerIQ = 0;
            menIQ = 0;
            womenIQ = 0;
            smartestWoman = null;
            smartestMan = null;
			
            if(ChangedEvent != null)
            {
                ChangedEvent();
            }
		}
	}
}
