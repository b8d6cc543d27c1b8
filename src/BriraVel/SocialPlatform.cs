/*
 * Connects the game to Play Game Services through the Prime31 plugin and schedules Android local
 * notifications through a Java class. Authenticate subscribes static handlers to GPGManager events
 * and then attempts a silent sign-in. The loaded-player handler stores its result in the static
 * Player property. Score, achievement and sign-in queries all gate on IsAuthenticated.
 * RegisterNotification uses a counter kept in PlayerPrefs as each notification's id, and
 * ClearNotifications later cancels ids 1 through that counter and deletes it, so the two must
 * share the same key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

namespace BriraVel
{
	public static class SocialPlatform {
		#region Event Callbacks
		
		static private System.Action rs;
		
		/// <summary>
		/// Java class loaded by name in both RegisterNotification and ClearNotifications; its
		/// static SetNotification and CancelNotification methods are called through JNI.
		/// </summary>
		static string fullClassName = "net.agasper.unitynotification.UnityNotificationManager";
		/// <summary>
		/// Passed as the final SetNotification argument.
		/// </summary>
		static string mainActivityClassName = "com.unity3d.player.UnityPlayerActivity";
		
		private static void gpg_PlayerAuthenticationSucceededEvent( string user_id )
		{
		}
		
		private static void gpg_PlayerAuthenticationFailedEvent( string user_id ) { }
		
		private static void gpg_ReloadDataForKeyFailedEvent( string id ) { }
		
		private static void gpp_ReloadDataForKeySucceededEvent( string id )
		{
		}
		
		private static void gc_AchievementsMetadataLoadedEvent( List<GPGAchievementMetadata> achievementsMetadata )
		{
			AchievementsMetadata = achievementsMetadata;
		}
		
		private static void gc_LeaderboardsLoadedEvent( List<GPGLeaderboardMetadata> leaderboards )
		{
			Leaderboards = leaderboards;
		}
		
		/// <summary>
		/// The error argument is not inspected, so Player takes whatever player value the event
		/// delivers, failed or not.
		/// </summary>
		private static void gpg_LoadPlayerCompletedEvent(GPGPlayerInfo player, string error)
		{
			Player = player;
		}
		
		public static void gpg_UnlockAchievementFailedEvent(string achID, string error)
		{
		}
		
		public static void gpg_UnlockAchievementSucceededEvent(string achID, bool newlyUnlocked)
		{
		}
		
		private static void gpg_IncrementAchievementFailedEvent(string achID, string error)
		{
		}
		
		private static void gpg_IncrementAchievementSucceededEvent(string achID, bool unlocked)
		{
		}
		
		private static void gpg_RevealAchievementFailedEvent(string achID, string error)
		{
		}
		private static void gpg_RevealAchievementSucceededEvent(string achID)
		{
		}
		
		private static void gpg_SubmitScoreFailedEvent(string leaderboardID, string error)
		{
		}
		
		private static void gpg_SubmitScoreSucceededEvent(string leaderboardID, Dictionary<string, object> extra)
		{
		}
		
		private static void gpg_LoadScoresFailedEvent(string leaderboardID, string error)
		{
		}
		
		private static void gpg_LoadScoresSucceededEvent(List<GPGScore> scores)
		{
		}
		
		#endregion
		
		
		
		#region Social Platform Members
		/// <summary>
		/// These properties are set only by the handlers above and stay null until the matching
		/// event is raised.
		/// </summary>
		public static List<GPGLeaderboardMetadata> Leaderboards { get; private set; }
		public static List<GPGAchievementMetadata> AchievementsMetadata { get; private set; }
		public static GPGPlayerInfo Player { get; private set; }
		
		
		public static GPGLeaderboardTimeScope GetLeaderboard( string leaderboardID )
		{
			return default(GPGLeaderboardTimeScope);
		}
		
		/// <summary>
		/// The early return means handlers are added only on calls made while signed out. Each such
		/// call adds another copy of every handler, because += does not reject duplicates.
		/// </summary>
		public static void Authenticate() {
			if (IsAuthenticated()) {
				return;
			}
			
			GPGManager.authenticationSucceededEvent += new System.Action<string> (
				gpg_PlayerAuthenticationSucceededEvent);
			GPGManager.authenticationFailedEvent += new System.Action<string> (
				gpg_PlayerAuthenticationFailedEvent);
			GPGManager.reloadDataForKeySucceededEvent +=
				new System.Action<string> (
				gpp_ReloadDataForKeySucceededEvent);
			GPGManager.reloadDataForKeyFailedEvent +=
				new System.Action<string> (gpg_ReloadDataForKeyFailedEvent);
			GPGManager.loadPlayerCompletedEvent +=
				new System.Action<GPGPlayerInfo, string> (
					gpg_LoadPlayerCompletedEvent);
			GPGManager.unlockAchievementSucceededEvent +=
				new System.Action<string, bool> (
					gpg_UnlockAchievementSucceededEvent);
			GPGManager.unlockAchievementFailedEvent +=
				new System.Action<string, string> (
					gpg_UnlockAchievementFailedEvent);
			GPGManager.incrementAchievementSucceededEvent +=
				new System.Action<string, bool> (
					gpg_IncrementAchievementSucceededEvent);
			GPGManager.incrementAchievementFailedEvent +=
				new System.Action<string, string> (
					gpg_IncrementAchievementFailedEvent);
			GPGManager.revealAchievementSucceededEvent +=
				new System.Action<string> (gpg_RevealAchievementSucceededEvent);
			GPGManager.revealAchievementFailedEvent +=
				new System.Action<string, string> (
					gpg_RevealAchievementFailedEvent);
			GPGManager.submitScoreSucceededEvent +=
				new System.Action<string, Dictionary<string, object>> (
					gpg_SubmitScoreSucceededEvent);
			GPGManager.submitScoreFailedEvent +=
				new System.Action<string, string> (
					gpg_SubmitScoreFailedEvent);
			GPGManager.loadScoresSucceededEvent +=
				new System.Action<List<GPGScore>> (gpg_LoadScoresSucceededEvent);
			GPGManager.loadScoresFailedEvent +=
				new System.Action<string, string> (gpg_LoadScoresFailedEvent);
			// Subscriptions come first so that events raised by this sign-in attempt reach the
			// handlers.
			PlayGameServices.attemptSilentAuthentication();
		}
		
		/// <summary>
		/// When not signed in, the score is dropped and nothing queues it for later. An empty
		/// string is passed as the third argument.
		/// </summary>
		public static void ReportScore(string leaderboardID, long score) {
			if (!IsAuthenticated()) {
				return;
			}
			PlayGameServices.submitScore( leaderboardID, score, string.Empty );
		}

		public static void AddAchievementProgress(string achievementID, float percentageToAdd) {
			if (!IsAuthenticated()) {
				return;
			}
		}

		public static void ReportAchievementProgress(string identifier, float percentage) {
			if (!IsAuthenticated())
				return;

		}

		/// <summary>
		/// Returns false in every case, signed in or not.
		/// </summary>
		public static bool IsAchievementComplete(string identifier) {
			if (!IsAuthenticated())
				return false;
			
			return false;
		}


		/// <summary>
		/// Every gated method in this class depends on this single check.
		/// </summary>
		public static bool IsAuthenticated() {
			return PlayGameServices.isSignedIn();
		}


		public enum NotificationExecuteMode {
			Inexact,
			Exact,
			ExactAndAllowWhileIdle
		}

		public static void InitNotifications() {
		}

		public static void RegisterNotification(int delayInSeconds, string message,
			System.Collections.IDictionary userInfo = null) {

			AndroidJavaClass notificationManager = new AndroidJavaClass (fullClassName);
			if (notificationManager != null) {
			
				// The value returned by adding 1 to the stored counter becomes this notification's
				// id. ClearNotifications relies on ids running from 1 up to the stored value.
				int id = PlayerPrefsPlus.AddInt("AndroidNotificationSent", 1);
				// Converts seconds to milliseconds, casting to long before multiplying. For
				// example, 3,000,000 seconds gives 3,000,000,000 ms, which would overflow int
				// arithmetic.
				long delay = (long)(delayInSeconds) * 1000L;
				
				// Arguments are positional and must match the Java method's parameter order; the
				// message is passed twice.
				notificationManager.CallStatic ("SetNotification",
					id, delay, "BriraVel", message, message,
					1, 0, 0, "notify_icon_big", "notify_icon_small", 0, 0, 
					mainActivityClassName);
				
			}

		}


		public static void ConsumeNotifications() {
			ClearNotifications();
		}

		static void ClearNotifications() {
			// The work is queued through Loom onto the main thread, with 0.1f passed as its second
			// argument.
			Loom.QueueOnMainThread(() => {
				AndroidJavaClass notificationManager = new AndroidJavaClass (fullClassName);
				if (notificationManager != null) {
					// The default of -1 means no counter is stored, so the cancel loop is skipped.
					int id = PlayerPrefs.GetInt("AndroidNotificationSent", -1);
					if (id != -1) {
						// Ids start at 1 and the bound is inclusive. For example, a stored counter
						// of 3 cancels ids 1, 2 and 3.
						for (int i = 1; i <= id; i++) {
							notificationManager.CallStatic ("CancelNotification", i);
						}
					}
					
					// Removing the counter means later clears cover only notifications registered
					// after this point.
					PlayerPrefs.DeleteKey ("AndroidNotificationSent");
				}
			}, 0.1f);
		}
		#endregion
	}
}
