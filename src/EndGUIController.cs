/*
 * End-of-battle screen. On enable it restarts the result routine and sets the authenticated-only
 * widgets from the current state, subscribing for later changes until it is disabled. The routine
 * waits for the profile, sets the record or defeat texts and shows the phase one banner for
 * RootDisplayDelay, then switches to the phase two panel with score and honey reward. The
 * double-honey video button shows only when an ad is ready and the base reward is non-zero; a
 * successful view credits the base honey once more and saves the profile.
 */
using System.Collections;
using BriraVel;
using UnityEngine;

public class EndGUIController : GUIControllerBase {
	private const float _textUpdateSpeed = 0.25f;
	
	public GameObject					EndScreen;
	public GameObject					NotAuthedObjects;
	public GameObject 					FBInvBee;
	public GameObject 					ScoreList;
	public GameObject 					AdButtonDoubleHoney;
	
	public tk2dTextMesh					Phase1StatusText;
	
	public GameObject					Phase2Objects;
	public tk2dTextMesh					Phase2StatusText;
	public tk2dTextMesh					Phase2StatusText2;
	public tk2dTextMesh					Score;
	public tk2dTextMesh					ScoreTitleText;
	public tk2dTextMesh					HoneyReward;
	
	public SelectableTabController SelectableTabs;
	
	public Color32 VictoryColor = new Color32(251, 220, 106, 255);
	public Color32 DefeatColor = new Color32(235, 74, 31, 255);
	
	public float RootDisplayDelay = 1.5f;
	
	void OnEnable() {
		// Stopping first means re-enabling never leaves two result routines running at once.
		StopAllCoroutines();
		StartCoroutine(ResultRoutine());
		// Applied with the current state at once, so the layout is right before any event arrives.
		OnAuthentication(WeeklyChallengeHelper.IsAuthenticated);
		IQLogic.GetInstance().IQF.authenticationModel.AuthenticatedEvent += OnAuthentication;
	}
	
	void OnDisable() {
		// Pairs with the subscription in OnEnable, so repeated enable and disable never stack
		// handlers.
		IQLogic.GetInstance().IQF.authenticationModel.AuthenticatedEvent -= OnAuthentication;
	}
	
	public void Restart() {
		GameController.Instance.RestartGame();
	}
	
	public void Continue() {
		GameController.Instance.LoadLobby(false);
	}
	
	/// <summary>
	/// Chooses the new-record texts in VictoryColor or the defeat texts in DefeatColor, switches
	/// the score title to match, and returns whether a record was set.
	/// </summary>
	private bool SetStatusText() {
		if(GameController.Instance.IsNewRecord)
		{
			Phase1StatusText.text = Localizator.GetValueByKey("battle_end_gui_new_record", Localizator.FormattingStyle.UPPERCASE);
			Phase2StatusText.text = Localizator.GetValueByKey("congratulations_exclamation", Localizator.FormattingStyle.UPPERCASE);
			Phase2StatusText2.text = Localizator.GetValueByKey("battle_end_gui_improved_record", Localizator.FormattingStyle.UPPERCASE);
			Phase1StatusText.color = VictoryColor;
			Phase2StatusText.color = VictoryColor;
			ScoreTitleText.text = Localizator.GetValueByKey("highscore", Localizator.FormattingStyle.UPPERCASE);
			return true;
		}
		else
		{
			Phase1StatusText.text = Localizator.GetValueByKey("defeat", Localizator.FormattingStyle.UPPERCASE);
			Phase2StatusText.text = Localizator.GetValueByKey("defeat", Localizator.FormattingStyle.UPPERCASE);
			Phase2StatusText2.text = string.Empty;
			Phase1StatusText.color = DefeatColor;
			Phase2StatusText.color = DefeatColor;
			ScoreTitleText.text = Localizator.GetValueByKey("score", Localizator.FormattingStyle.UPPERCASE);
			return false;
		}
	}

	private void OnAuthentication(bool authenticated) {
		NotAuthedObjects.SetActive(!authenticated);
		FBInvBee.SetActive(authenticated);
		ScoreList.SetActive(authenticated);
		
		// Tabs are only switched on here, so losing authentication leaves the tab selection as it
		// was.
		if(authenticated)
			SelectableTabs.Toggle(true);
	}
	
	#region Routines
		private IEnumerator ResultRoutine() {
			while(!Profile.Loaded) {
				yield return 0;
			}

			SetStatusText();
			
			Phase1StatusText.gameObject.SetActive(true);
			Phase2Objects.SetActive(false);
			
			yield return new WaitForRealSeconds(RootDisplayDelay);

			EndScreen.SetActive(true);
			Phase1StatusText.gameObject.SetActive(false);
			Phase2Objects.SetActive(true);

			Score.text = GameController.Instance.Stats.Score.ToString();

			HoneyReward.text = GameController.Instance.Result.BaseHoney.ToString();
			// Needs both a ready ad and a non-zero base reward.
			AdButtonDoubleHoney.SetActive(Advertisement.IsAdAvailable() && GameController.Instance.Result.BaseHoney != 0);
		}
	#endregion
	
	#region Events

		public void OnClick_VideoDoubleHoney() {
			Advertisement.ShowVideo(delegate(bool success) {
				// Hidden whatever the outcome, so this button cannot be used again on the same
				// screen.
				AdButtonDoubleHoney.SetActive(false);
				AnalyticsWrapper.AdWatched("double_honey");
				
				if(!success) return;
				
				AnalyticsWrapper.HoneyGain(GameController.Instance.Result.BaseHoney, "watched_ad");
				// The inventory gains BaseHoney once more, while the label counts up to BaseHoney
				// times HoneyAdMultiplier; e.g. base 40 with multiplier 2 shows 80 and adds 40.
				Profile.GetInventory().AddCurrency(GameController.Instance.Result.BaseHoney);
				Profile.GetInstance().SaveProfile(true, true, true);
				TextUtilities.IncrementNumbers(HoneyReward, DataManager.GetBattleSettings().HoneyAdMultiplier * GameController.Instance.Result.BaseHoney, _textUpdateSpeed);
			});
		}
		
		public void OnClick_OpenChallengeInfo() {
			PopUpGUIController.Instance.Open("challenges");
		}
		
	#endregion
}
