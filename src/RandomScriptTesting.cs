/*
 * Logs, for one fixed date, a weekly round number counted from _iqEpoch and the seconds until that
 * round ends.
 */
using UnityEngine;


public class RandomScriptTesting : MonoBehaviour {
	void Start ()
	{
        int unix = DateTimeExtensions.ConvertToUnix(new System.DateTime(2016, 6, 27, 5, 5, 0));
        Debug.Log(unix);
        Debug.Log(OfflineRoundID(unix));
        Debug.Log(OfflineWeeklyResetIn(unix));
	    
	}
	private const double _secondsInWeek = 604800d;
    private static long _iqEpoch = DateTimeExtensions.ConvertToUnix(new System.DateTime(1970, 1, 5, 5, 0, 0));
    
    public int OfflineRoundID(long unixTime)
    {
            return (int)((unixTime - _iqEpoch) / _secondsInWeek);
    }
    
    public int OfflineWeeklyResetIn(long unixTime)
    {
        // Example: ten days after _iqEpoch, 864000 / 604800 truncates to round 1, so the reset is
        // in 1209600 - 864000 = 345600 seconds.
        return (int)(((OfflineRoundID(unixTime) + 1) * _secondsInWeek) - (unixTime - _iqEpoch));
    }
}
