/*
 * Holds one achievement's ID, per-platform store IDs, title and info text keys, and target and
 * claim values. GetPlatformID always returns the androidID array.
 */
using UnityEngine;
using SimpleJSON;

using IQ;

public class AchievementData
{
    public string AchievementID;
	public string[] androidID;  // Play Store ID
    public string[] TitleKeys;
    public string[] InfoKeys;
    public int[] TargetValues;
    public int[] ClaimValues;

    public string[] GetPlatformID()
    {
        return androidID;
    }
}
