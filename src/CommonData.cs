/*
 * Holds the profile data kept beside inventory and weapons: the rate popup flag, introduced fly
 * types and weekly challenge state. Merge combines the local and server copies whenever the
 * profile is reconciled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriraVel;

public class CommonData
{
	public bool IsFirstRatePopUpShown = false;
	/// <summary>
	/// New profiles start with one fly type already introduced.
	/// </summary>
	public List<string> IntroducedFlies = new List<string> { "fly_baby" };
	public WeeklyChallengeSavedStats WeeklyStats = new WeeklyChallengeSavedStats();
	
	public CommonData() {}

	public CommonData(CommonData prevData)
	{
		
	}
	
	/// <summary>
	/// Merges the local and server CommonDatas, keeping the longer of the two round score lists.
	/// </summary>
	/// <returns>The merged data.</returns>
	/// <param name="local">Local CommonData </param>
	/// <param name="online">Server CommonData</param>
	public static CommonData Merge(CommonData local, CommonData online)
	{
		var localScores = local.WeeklyStats.RoundScores;
		var serverScores = online.WeeklyStats.RoundScores;
		// On a tie the server list wins: with 3 scores on each side, the server's are kept.
		var longScores = (localScores.Count > serverScores.Count) ? localScores : serverScores;
		// Round IDs are not merged but taken from the current login and the current offline round.
		return new CommonData
		{
			IsFirstRatePopUpShown = local.IsFirstRatePopUpShown || online.IsFirstRatePopUpShown,
			IntroducedFlies = local.IntroducedFlies.Union(online.IntroducedFlies).ToList(),
			WeeklyStats = new WeeklyChallengeSavedStats
			{
				ConsecutiveDaysLoggedIn = Math.Max (local.WeeklyStats.ConsecutiveDaysLoggedIn, online.WeeklyStats.ConsecutiveDaysLoggedIn),
				RoundID = IQLogic.GetInstance().IQF.authenticationModel.RoundID,
				OfflineRoundID = WeeklyChallengeHelper.GetOfflineRoundID(),
				RoundScores = longScores,
			}
		};
	}
}

public class WeeklyChallengeSavedStats
{
	public int ConsecutiveDaysLoggedIn;
	public Dictionary<int, int> RoundScores = new Dictionary<int, int>();
	/// <summary>
	/// -1 marks an unset round; WeeklyResetRoutine waits while OfflineRoundID is negative.
	/// </summary>
	public int RoundID = -1;
	public int OfflineRoundID = -1;
	
	public void ClearData()
	{
		this.RoundID = -1;
		this.OfflineRoundID = -1;
		this.RoundScores = new Dictionary<int, int>();
	}
	
	public int GetHighestCompletedWave()
	{
		// Otherwise the largest key is returned: keys {3, 7, 5} give 7.
		if (this.RoundScores.Count == 0)
			return 0;
		return this.RoundScores.Keys.Max();
	}

		
}
