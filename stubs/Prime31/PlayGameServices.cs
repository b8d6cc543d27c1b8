// Stand-in for Prime31's Google Play Game Services plug-in (Prime31 GPGManager/PlayGameServices): the silent sign-in succeeds, a signed-in score submission succeeds.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public class GPGPlayerInfo
	{
		internal string playerId;
	}

	public class GPGAchievementMetadata { }
	public class GPGLeaderboardMetadata { }
	public class GPGScore { }
	public enum GPGLeaderboardTimeScope { }

	public static class GPGManager
	{
		public static event Action<string> authenticationSucceededEvent;
		public static event Action<string> authenticationFailedEvent;
		public static event Action<string> reloadDataForKeySucceededEvent;
		public static event Action<string> reloadDataForKeyFailedEvent;
		public static event Action<GPGPlayerInfo, string> loadPlayerCompletedEvent;
		public static event Action<string, bool> unlockAchievementSucceededEvent;
		public static event Action<string, string> unlockAchievementFailedEvent;
		public static event Action<string, bool> incrementAchievementSucceededEvent;
		public static event Action<string, string> incrementAchievementFailedEvent;
		public static event Action<string> revealAchievementSucceededEvent;
		public static event Action<string, string> revealAchievementFailedEvent;
		public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
		public static event Action<string, string> submitScoreFailedEvent;
		public static event Action<List<GPGScore>> loadScoresSucceededEvent;
		public static event Action<string, string> loadScoresFailedEvent;

		internal static void SignedIn(GPGPlayerInfo player)
		{
			if (authenticationSucceededEvent != null)
				authenticationSucceededEvent(player.playerId);
			if (loadPlayerCompletedEvent != null)
				loadPlayerCompletedEvent(player, null);
		}

		internal static void ScoreSubmitted(string leaderboardId, Dictionary<string, object> extra)
		{
			if (submitScoreSucceededEvent != null)
				submitScoreSucceededEvent(leaderboardId, extra);
		}

		internal static void ScoreFailed(string leaderboardId, string error)
		{
			if (submitScoreFailedEvent != null)
				submitScoreFailedEvent(leaderboardId, error);
		}
	}

	public static class PlayGameServices
	{
		private static GPGPlayerInfo _player;

		public static bool isSignedIn()
		{
			return _player != null;
		}

		/// <summary>The device's account is signed in to Play Games, so the silent attempt succeeds.</summary>
		public static void attemptSilentAuthentication()
		{
			// Silent sign-in always succeeds here, with a fixed player id and no account or
			// network check. The plug-in fails it when no account is signed in.
			_player = new GPGPlayerInfo { playerId = "standin-player" };
			GPGManager.SignedIn(_player);
		}

		public static void submitScore(string leaderboardId, long score, string scoreTag)
		{
			if (!isSignedIn())
			{
				GPGManager.ScoreFailed(leaderboardId, "Not signed in");
				return;
			}
			// Succeeds at once without sending the score anywhere.
			GPGManager.ScoreSubmitted(leaderboardId, new Dictionary<string, object> { { "score", score }, { "tag", scoreTag } });
		}
	}
}
