// The Meta scene (the lobby): MetaMasterGUIController with its bees, leaderboard tabs and buttons,
// and the popups it and its buttons open.
using UnityEngine;
using Popup = Common.Popup;

public static class Meta
{
	static readonly HighScoreType[] _scopes = { HighScoreType.FRIENDS, HighScoreType.CITY, HighScoreType.COUNTRY, HighScoreType.WORLD };

	/// <summary>
	/// Builds the lobby in order: camera and managers, then the MetaMaster root and its children,
	/// then the popups, and MetaMasterGUIController last, because it is given controllers found
	/// inside the popups.
	/// </summary>
	public static void Make()
	{
		Common.MainCamera(Vector3.zero);
		Common.Managers();

		GameObject lobby = Build.Root("MetaMaster");
		var bees = new BeeSpriteController[3];
		for (int i = 0; i < bees.Length; i++)
			bees[i] = Build.Child<BeeSpriteController>(lobby, "Bee" + (i + 1));

		var board = Build.Child<WeeklyChallengeScoreDisplayController>(lobby, "Leaderboard");
		var tabs = Tabs<HighscoreSelectableTabController>(lobby, "ScoreTabs", board);

		Build.Child<SceneLoadButton>(lobby, "PlayButton", b => b.TargetScene = SceneDefinitions.Battle);
		Build.Child<SceneLoadButton>(lobby, "ShopButton", b => b.TargetScene = SceneDefinitions.Shop);
		Build.Button(lobby, "SettingsButton", lobby, "OnClick_OpenSettings");
		var achievements = Build.Button(lobby, "AchievementsButton", lobby, "OnClick_ShowAchievements");
		Build.Add<AchievementsButton>(achievements.gameObject);
		Build.Child<FacebookLoginButton>(lobby, "FacebookLoginButton");
		Build.Child<WeeklyChallengeResetTimer>(lobby, "ResetTimer");
		// Friends the player has outscored this week, each challenged with a tap.
		GameObject challenge = Build.Child(lobby, "ChallengeFriends");
		var friends = new BriraVel.ChallengeIQFriend[2];
		for (int i = 0; i < friends.Length; i++)
		{
			friends[i] = Build.Child<BriraVel.ChallengeIQFriend>(challenge, "ChallengeFriend" + (i + 1));
			// Each friend is clickable on its own object and gets OnClick_ChallengeIQFriend there.
			// The controller receives the array holding both.
			Build.Clickable(friends[i].gameObject, friends[i].gameObject, "OnClick_ChallengeIQFriend");
		}
		Build.Add<BriraVel.ChallengeIQFriendController>(challenge, c => c.Friends = friends);

		PopUpGUIController popups = Common.PopUps(new Vector3(0, 0, -5),
			Popups.Quit(),
			Popups.ProfileSelector(),
			Popups.Shop(),
			new Popup("settings", go =>
			{
				Build.Add<SettingsGUI>(go);
				Build.Clickable(go.GetComponent<SettingsGUI>().FBDisconnectButton, go, "OnClick_FBDisconnect");
				Build.Button(go, "LanguageButton", go, "OnClick_LanguageSelect");
			}),
			new Popup("achievements", go => Build.Add<AchievementsGUI>(go)),
			new Popup("royal_status", go =>
			{
				Build.Add<WeeklyChallengeRoyalStatusController>(go);
				Build.Button(go, "RoyalCloseButton", go, "OnClick_Close");
			}),
			new Popup("facebook_motivational", go =>
			{
				Build.Add<FacebookMotivationalPopup>(go);
				Build.Child<FacebookLoginButton>(go, "MotivationalLoginButton");
			}),
			new Popup("rate_our_game", go =>
			{
				Build.Add<RateGamePopup>(go);
				Build.Button(go, "RateButton", go, "OnClick_Rate");
				Build.Button(go, "LaterButton", go, "OnClick_Later");
				Build.Button(go, "NeverButton", go, "OnClick_Never");
			}),
			new Popup("bonus_booster", go =>
			{
				Build.Add<BonusBoosterPopupController>(go);
				Build.Button(go, "ClaimButton", go, "Claim");
			}),
			new Popup("daily_reward", go => Build.Add<DailyRewardController>(go)),
			new Popup("facebook_challenge_reward", go =>
			{
				Build.Add<FBChallengePopup>(go);
				Build.Button(go, "ChallengeRewardButton", go, "OnClick_RewardAndClose");
			}),
			new Popup("language_select", go =>
			{
				Build.Add<LanguageSelectPopup>(go);
				Build.Button(go, "EN", go, "OnClick_Language");
				Build.Button(go, "DE", go, "OnClick_Language");
			}),
			new Popup("disconnect_confirm", go =>
			{
				Build.Add<DisconnectConfirmPopup>(go);
				Build.Button(go, "ConfirmDisconnectButton", go, "OnClick_Confirm");
				Build.Button(go, "CancelDisconnectButton", go, "OnClick_Cancel");
			}),
			Popups.Plain("no_internet"));

		Build.Add<MetaMasterGUIController>(lobby, m =>
		{
			m.Bees = bees;
			m.ScoreTabController = tabs;
			// Passing true to GetComponentInChildren also searches inactive objects, so popups
			// that are hidden are still found.
			m.RoyalStatus = popups.ContentRoot.GetComponentInChildren<WeeklyChallengeRoyalStatusController>(true);
			m.BonusBoosters = popups.ContentRoot.GetComponentInChildren<BonusBoosterPopupController>(true);
			m.DailyReward = popups.ContentRoot.GetComponentInChildren<DailyRewardController>(true);
		});
	}

	/// <summary>Leaderboard scope tabs (friends, city, country, world) over one board, with next/previous buttons.</summary>
	public static T Tabs<T>(GameObject parent, string name, WeeklyChallengeScoreDisplayController board) where T : SelectableTabController
	{
		// One tab per entry in _scopes, four in all, each named 'Tab' plus the scope, e.g.
		// 'TabFRIENDS'.
		GameObject go = Build.Child(parent, name);
		var tabs = new SelectableTab[_scopes.Length];
		// Declared before Add so the tab lambdas below can capture it. They are built in the loop
		// after Add has returned and set it.
		T controller = null;
		controller = Build.Add<T>(go, c =>
		{
			// The controller gets the array while it is still empty. The loop fills that same
			// array, so the controller ends up seeing every tab.
			c.Tabs = tabs;
			c.NextButton = Arrow(go, "NextButton", "OnClick_SelectNext");
			c.PreviousButton = Arrow(go, "PreviousButton", "OnClick_SelectPrevious");
		});
		for (int i = 0; i < _scopes.Length; i++)
		{
			// Copied to a local so each tab's lambda keeps its own scope, even if it runs later.
			HighScoreType scope = _scopes[i];
			var tab = Build.Child<SelectableHighscoreTab>(go, "Tab" + scope, t =>
			{
				t.Controller = controller;
				t.WeeklyChallengeScoreDisplayController = board;
				t.HighScoreType = scope;
			});
			Build.Clickable(tab.gameObject, tab.gameObject, "OnClick_Select");
			tabs[i] = tab;
		}
		return controller;
	}

	static tk2dSprite Arrow(GameObject parent, string name, string method)
	{
		tk2dUIItem item = Build.Button(parent, name, parent, method);
		// The sprite goes on the button's own object and is what the controller's arrow fields
		// hold.
		return Build.Add<tk2dSprite>(item.gameObject);
	}
}
