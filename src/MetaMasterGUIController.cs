/*
 * Drives the meta screen: shows the bee level and count for the saved weekly challenge wave, the
 * challenge creator name and the score tab, and opens popups one at a time. Start sets up the
 * screen, subscribes to the authentication and player events (removed again in OnDestroy) and
 * calls TryToTriggerStuff every 2 seconds. Each pass of TryToTriggerStuff opens at most one popup,
 * checked in order: weekly reward, royal status, Facebook motivational, rate game, bonus boosters,
 * daily reward. Popup callbacks call TryToTriggerStuff again so the next popup in line can show.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NDF;
using BriraVel;
using DarkTonic.MasterAudio;
using IQ;

public class MetaMasterGUIController : MonoBehaviour
{
	public tk2dTextMesh TotalBeeCountText;
	public BeeSpriteController[] Bees = null;
	
	private bool ConnectionStatus = false;

    [Space(10)]
	public WeeklyChallengeCurrentRecordUI CurrentRecord;
	public SelectableTabController ScoreTabController;

	public WeeklyChallengeWeeklyReward WeeklyReward;
	public WeeklyChallengeRoyalStatusController RoyalStatus;
    public BonusBoosterPopupController BonusBoosterController;
	public tk2dTextMesh WCCreatorName;
	public FBLoginRewardInit FBLoginRewardInit;
	public BonusBoosterPopupController BonusBoosters;
	
	[Space(10)]
	public DailyRewardController DailyReward;

	IEnumerator Start()
	{
		Profile.PlayMusic("meta");

		// The bee setup and subscriptions below run from the next frame on.
		yield return 0;

		WeeklyChallengeData.BeeData beeData = DataManager.GetWeeklyChallengeData().GetBeeData(WeeklyChallengeHelper.GetSavedCurrentWave());
		SetupBeeInfo(beeData.Level, beeData.Count);
		
		IQ.IQFrontHTTP iqf = BriraVel.IQLogic.GetInstance ().IQF;
		// If the own user is already loaded, the ownUser handling runs now, since the ChangedEvent
		// subscription below would not report it.
		if (iqf.playersModel.GetOwnUser () != null) {
			PlayerDataChanged (IQ.PlayersModel.KeyType.ownUser);
			WeeklyChallengeHelper.FirstFBMotivationalShown = true;
		}

		if (BonusBoosters == null)
		{
			// Fallback lookup under the popup root after 0.2 s when the inspector reference is
			// empty.
			Loom.QueueOnMainThread(() =>
			{
				NDF.Debug.LogWarning("BriraVel::MetaMasterGUIController::Start() - Fix BonusBoosterPopUpController reference");
				BonusBoosters = PopUpGUIController.Instance.ContentRoot.GetComponentInChildren<BonusBoosterPopupController>();
			}, .2f);
		}

		BlockerManager.Deactivate();
		
		// Applies the current state once before subscribing, so the score tab matches even if no
		// event follows.
		Authenticated (iqf.authenticationModel.Authenticated);
		iqf.authenticationModel.AuthenticatedEvent += Authenticated;
		iqf.playersModel.ChangedEvent += PlayerDataChanged;

		// First attempt after 1 s, then every 2 s for the life of this component.
		InvokeRepeating ("TryToTriggerStuff", 1f, 2f);
	}

	void OnDestroy()
	{
		IQ.IQFrontHTTP iqf = BriraVel.IQLogic.GetInstance ().IQF;
		iqf.authenticationModel.AuthenticatedEvent -= Authenticated;
		iqf.playersModel.ChangedEvent -= PlayerDataChanged;
	}

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            PopUpGUIController.Instance.Open("quit");
        }
    }

    /// <summary>
    /// Shows the score tab only when authenticated and refreshes the creator name.
    /// </summary>
    public void Authenticated(bool authenticated)
	{
		ScoreTabController.Toggle (authenticated);
		StartCoroutine ("ChangeCreator");
	}

	void PlayerDataChanged(IQ.PlayersModel.KeyType type)
	{
		switch (type) 
		{
			case IQ.PlayersModel.KeyType.ownUser:
			{
				// Work is queued through Loom with a 0.1 s delay and re-reads the saved wave, so
				// bee info reflects the newly loaded user.
				Loom.QueueOnMainThread( ()=> { 
					this.FBLoginRewardInit.Setup();

					WeeklyChallengeData.BeeData beeData = DataManager.GetWeeklyChallengeData().GetBeeData(WeeklyChallengeHelper.GetSavedCurrentWave());
					SetupBeeInfo(beeData.Level, beeData.Count);

				}, 0.1f);
				break;
			}
			default:
				break;
		}

		// Any player data change, of any key type, also retries the popup chain.
		TryToTriggerStuff ();
	}

	IEnumerator ChangeCreator()
	{
		// Called when authentication server connection is made
		WeeklyChallengeData weeklyData = DataManager.GetWeeklyChallengeData();
		WCCreatorName.text = weeklyData.CreatorName;
		
		yield return 0;
	}

	public void TryToTriggerStuff()
	{
		// Nothing is queued while the profile is unloaded, a popup is open or the blocker is
		// active; this keeps the repeating calls from stacking popups.
		if (!Profile.Loaded || PopUpGUIController.Instance.IsOpen || BlockerManager.IsActive)
			return;

		Loom.QueueOnMainThread (() => {
			if (WeeklyChallengeHelper.TryTriggerWeeklyReward (
				(int score, int reward) => {
					
					// With the feature off, the chain is not retried from here.
					if (!DataManager.GetSettings ().Features.WeeklyChallengeReward)
						return;

					// The reward has been claimed.
					UnityEngine.Debug.Log ("This should be called only once per week! " + score + ", " + reward);
					// Runs the chain again after the claim so the next pending popup can appear.
					TryToTriggerStuff ();
				})
			)
				return;

			if (DataManager.GetSettings().Features.RoyalStatus)
			{
				if (WeeklyChallengeHelper.TryTriggerRoyalStatus(
					(king, queen) =>
					{
						// The royal status popup is given TryToTriggerStuff as its callback,
						// continuing the chain.
						RoyalStatus.Setup(king, queen, () => TryToTriggerStuff());
						PopUpGUIController.Instance.Open("royal_status");
					}))
					return;
			}

			if (!WeeklyChallengeHelper.IsAuthenticated) {
				// TryTriggerFBMotivational is called before the feature flag is checked; the flag
				// only decides whether the popup opens.
				if (WeeklyChallengeHelper.TryTriggerFBMotivational () && DataManager.GetSettings ().Features.FBMotivationalPopup) {
					PopUpGUIController.Instance.Open ("facebook_motivational");
					return;
				}
				// Unauthenticated passes always stop here, so rate game, bonus boosters and daily
				// reward need authentication.
				return;
			}
			else
			{
				if (RateGamePopup.ShouldShow())
				{
					PopUpGUIController.Instance.Open("rate_our_game");
					return;
				}
			}

			if (BonusBoosters != null)
			{
				// TryToClaimBoosters runs even when the feature flag is off; the flag only gates
				// opening the popup.
				if(BonusBoosters.TryToClaimBoosters() && DataManager.GetSettings().Features.BonusBoosters)
				{
					PopUpGUIController.Instance.Open("bonus_booster");
					return;
				}
			}

			if (DataManager.GetSettings().Features.DailyReward)
			{
				if(WeeklyChallengeHelper.TryTriggerDailyReward((int days) =>
					{
						UnityEngine.Debug.Log ("Logged in consecutively for " + days + " days.");
						PopUpGUIController.Instance.Open ("daily_reward");
						// The popup is opened before Setup fills it with the streak length and
						// reward amount.
						DailyReward.Setup (days, DataManager.GetSettings().DailyRewardAmount);
					}))
					return;
			}
		}, 0.1f);
	}

	private void SetupBeeInfo(int level, int count)
	{
		// Every bee sprite shows the same level.
		for (int i = 0; i < Bees.Length; i++)
		{
			Bees[i].Setup(level);
		}
		TotalBeeCountText.text = count.ToString ();

	}

	public void OnClick_OpenSettings()
	{
		PopUpGUIController.Instance.Open ("settings");
	}

	public void OnClick_ShowAchievements()
	{
		PopUpGUIController.Instance.Open ("achievements");
	}
}
