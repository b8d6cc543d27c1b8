/*
 * Builds the weekly challenge leaderboard carousel for one scope (friends, city, country or
 * world), for either the current or the previous week. Setup clears the carousel. When the player
 * is authenticated, it fetches that scope's players from the matching score model, adds imaginary
 * friends if the feature is on, makes sure the player's own entry is present, sorts by score and
 * fills pooled rows. A change to Type, the week toggle, or a score event for the week on show
 * rebuilds it, while a language change only updates the title. Subscriptions made in Awake are
 * removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IQ;
using UnityEngine;

public class WeeklyChallengeScoreDisplayController : MonoBehaviour
{
    private HighScoreType _type = HighScoreType.FRIENDS;
    /// <summary>
    /// Setting a new scope rebuilds with the current week, because Setup(true) is called; assigning
    /// the same value does nothing.
    /// </summary>
    public HighScoreType Type
    {
        get { return _type; }
        set
        {
            if(_type != value)
            {
                _type = value;
                Setup(true);
            }
        }
    }

    public tk2dTextMesh Title;
    public GameObject ScoreTitle;
    public GUICarousel ScoreCarousel;
    public GUIToggle ToggleWeek;

    /// <summary>
    /// Chooses between the current-week and previous-week score models; only Setup sets it.
    /// </summary>
    private bool _showCurrentWeek = false;

    private void Awake()
    {
        Setup();

        BriraVel.IQLogic.GetInstance().IQF.scoreModel.ChangedEvent += CurrentScoreUpdate;
        BriraVel.IQLogic.GetInstance().IQF.previousScoreModel.ChangedEvent += PreviousScoreUpdate;

        if(ToggleWeek != null)
        {
            ToggleWeek.Setup();
            // The toggle state is passed as showCurrentWeek, so on means the current week.
            ToggleWeek.OnToggled += (enabled) => 
            {
                Setup(enabled);
            };
        }

        Localizator.OnLanguageChanged += OnLanguageChanged;
    }

    private void OnDestroy()
    {
        BriraVel.IQLogic.GetInstance().IQF.scoreModel.ChangedEvent -= CurrentScoreUpdate;
        BriraVel.IQLogic.GetInstance().IQF.previousScoreModel.ChangedEvent -= PreviousScoreUpdate;
        Localizator.OnLanguageChanged -= OnLanguageChanged;
    }

    private void CurrentScoreUpdate(IQ.ScoreModel.ScoreType score)
    {
        // Only an update for the week on show triggers a rebuild; updates for the other week are
        // ignored.
        if (_showCurrentWeek)
            Setup(_showCurrentWeek);
    }

    private void PreviousScoreUpdate(IQ.ScoreModel.ScoreType score)
    {
        if (!_showCurrentWeek)
            Setup(_showCurrentWeek);
    }

    private void Setup(bool showCurrentWeek = true)
    {
        _showCurrentWeek = showCurrentWeek;
        ScoreCarousel.Clear();
        // Unauthenticated players see neither the score title nor the carousel, and no leaderboard
        // is built.
        ScoreTitle.SetActive(BriraVel.WeeklyChallengeHelper.IsAuthenticated);
        ScoreCarousel.gameObject.SetActive(BriraVel.WeeklyChallengeHelper.IsAuthenticated);

        if(ScoreCarousel.gameObject.activeSelf)
        {
            SetupLeaderboard();
        }
    }
    
    private void UpdateTitle()
    {
        switch (_type)
        {
            case HighScoreType.FRIENDS:
                Title.text = Localizator.GetValueByKey("highscore_friend", Localizator.FormattingStyle.UPPERCASE);
                break;
            case HighScoreType.CITY:
                // The city title is the player's parsed city in upper case, or a localized
                // fallback when it is empty.
                string city = BriraVel.IQLogic.GetInstance().IQF.playersModel.GetOwnUser().ParsedCity.ToUpper();
                if (!string.IsNullOrEmpty(city))
                    Title.text = city;
                else
                    Title.text = Localizator.GetValueByKey("00", Localizator.FormattingStyle.UPPERCASE);
                break;
            case HighScoreType.COUNTRY:
                // The country title is the localized text for the player's country id.
                Title.text = Localizator.GetValueByKey(BriraVel.IQLogic.GetInstance().IQF.playersModel.GetOwnUser().countryid, Localizator.FormattingStyle.UPPERCASE);
                break;
            case HighScoreType.WORLD:
                Title.text = Localizator.GetValueByKey("highscore_global", Localizator.FormattingStyle.UPPERCASE);
                break;
            default:
                Title.text = Localizator.GetValueByKey(_type.ToString(), Localizator.FormattingStyle.UPPERCASE);
                break;
        }
    }

	private void SetupLeaderboard()
    {
        UpdateTitle();
		List<IQ.Player> people = GetIQPeopleData(_type);

        // Imaginary friends are added only to the friends scope, and only while the feature flag
        // is on.
        if (BriraVel.DataManager.GetSettings().Features.FlyGenerals)
        {
            if (_type == HighScoreType.FRIENDS)
            {
                List<IQ.Player> ally = BriraVel.ImaginaryPlayerManager.GetImaginaryIQFriends();
                foreach (var player in ally)
                {
                    people.Add(player);
                }
            }
        }
        
		IQ.Player ownPlayer = BriraVel.IQLogic.GetInstance().IQF.playersModel.GetOwnUser();
		List<GUICarouselItem> scoreDisplays = new List<GUICarouselItem>();
		List<IQ.Player> leaderboard = GetLeaderboard(ownPlayer, people);
		// The list is sorted in ascending order, so it is walked from the end to put the highest
		// score first as rank 1. With 3 players, index 2 gets rank 1 and index 0 gets rank 3.
		for (int i = leaderboard.Count - 1; i >= 0; i--)
		{
		    int rank = leaderboard.Count - i;
		    IQ.Player player = leaderboard[i];
		    WeeklyChallengeScoreDisplay display = PoolingSystem.Instance.Get<WeeklyChallengeScoreDisplay>("Meta/FriendScoreTargetDisplay");
		    // The player's own row is found by matching foreign ids.
		    display.Setup(player, player.foreignID == ownPlayer.foreignID, rank);

			scoreDisplays.Add(display.GetComponent<GUICarouselItem>());
		}

		// An empty leaderboard hides the carousel instead of initialising it.
		if (scoreDisplays.Count != 0)
		{
			ScoreCarousel.InitCarousel(scoreDisplays.ToArray(), 0);
		}
		else
		{
			ScoreCarousel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Adds the given player when no entry shares its id, then sorts the same list in place by
	/// IntScore in ascending order and returns it, so the caller's list changes too.
	/// </summary>
	private List<IQ.Player> GetLeaderboard(IQ.Player player, List<IQ.Player> people)
	{
		bool exists = false;
		foreach (IQ.Player p in people)
		{
			if (p.id == player.id)
			{
				exists = true;
				break;
			}
		}
		if (!exists)
		{
			people.Add(player);
		}
		people.Sort((IQ.Player a, IQ.Player b) => { return a.IntScore.CompareTo(b.IntScore); });
		return people;
	}

	/// <summary>
	/// Copies the chosen scope's list into a new List, picking the current-week or previous-week
	/// model from _showCurrentWeek, so it follows the last Setup call; any other scope returns
	/// null.
	/// </summary>
	public List<IQ.Player> GetIQPeopleData(HighScoreType type)
	{
		IQFrontHTTP IQF = BriraVel.IQLogic.GetInstance().IQF;

		switch (type)
		{
			// List for All friends
			case HighScoreType.FRIENDS:
			    IList<IQ.Player> people;
                if(_showCurrentWeek)
			        people = IQF.scoreModel.GetFriendScores(24);
                else
                    people = IQF.previousScoreModel.GetFriendScores(24);

				return new List<IQ.Player>(people);

			// List for City's Rank
			case HighScoreType.CITY:
				IList<IQ.Player> cityPlayers;
                if(_showCurrentWeek)
			        cityPlayers = IQF.scoreModel.GetCityScores(24);
                else
                    cityPlayers = IQF.previousScoreModel.GetCityScores(24);

                return new List<IQ.Player>(cityPlayers);

			// List for Country's Rank
			case HighScoreType.COUNTRY:
				IList<IQ.Player> countryPlayers;
                if(_showCurrentWeek)
			        countryPlayers = IQF.scoreModel.GetCountryScores(49);
                else
                    countryPlayers = IQF.previousScoreModel.GetCountryScores(49);
				return new List<IQ.Player>(countryPlayers);

			// List for Global Ranking
			case HighScoreType.WORLD:
				IList<IQ.Player> globalPlayers;
                if(_showCurrentWeek)
			        globalPlayers = IQF.scoreModel.GetWorldScores(49);
                else
                    globalPlayers = IQF.previousScoreModel.GetWorldScores(49);

				return new List<IQ.Player>(globalPlayers);

            default:
                return null;
		}
	}

    /// <summary>
    /// Empties the carousel and hides the score title, but leaves the carousel object's active
    /// state as it is.
    /// </summary>
    public void ClearScores()
    {
        ScoreCarousel.Clear();
        ScoreTitle.SetActive(false);
    }

    private void OnLanguageChanged()
    {
        // Only the title depends on the language here; the rows are not rebuilt.
        if (BriraVel.WeeklyChallengeHelper.IsAuthenticated)
        {
            UpdateTitle();
        }
    }
}
