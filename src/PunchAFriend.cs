/*
 * Drives a panel showing the next ranked friend whose score the player is chasing, with a bar that
 * fills as the player's score approaches it. Setup picks the target and its picture, then starts a
 * coroutine that updates the bar each frame. When the bar is full, a spring tween knocks the
 * picture away and an announcement names the friend; after two seconds Setup runs again for the
 * next higher friend. The ranked list is built once and walked upward by index. Any dead end sets
 * a quit flag, which Update turns into deactivating the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BriraVel;
using IQ;
using UnityEngine;

public class PunchAFriend : MonoBehaviour
{
    public tk2dSpriteFromTexture Picture;
    public tk2dTextMesh ScoreText;
    public tk2dClippedSprite ScoreProgressBar;
    public tk2dTiledSprite Spring;

    public float PunchStartScale = 0.2f;
    public float PunchEndScale = 1.2f;

    /// <summary>
    /// Spot the picture returns to before each new target, since the knock-away tween moves and
    /// rotates it.
    /// </summary>
    private Vector3 _pictureInitialPosition = new Vector3(2.4f, 0.2f, 0f);

    private List<Player> _friendList;

    private Player _friend;
    private Player _player;

    /// <summary>
    /// Score of the friend last overtaken; from the second target on, the bar measures progress
    /// from this baseline.
    /// </summary>
    private int _scoreAdjust = 0;
    /// <summary>
    /// Saved score of the starting wave, used as the baseline for the first target only.
    /// </summary>
    private int _playerScoreAdjust = 0;
    private int _startWave = 0;
    /// <summary>
    /// Index of the current target in the sorted list. It is -1 until the first target is chosen,
    /// and each later target is one step toward index 0, the top score.
    /// </summary>
    private int _friendIndex = -1;

    private bool _friendScoreReached = false;
    private bool _notFirstCycle = false;

    private bool _quit = false;
    /// <summary>
    /// Set only once the player has been found with someone ranked above. While it is false, the
    /// coroutine skips straight to the null-friend check.
    /// </summary>
    private bool _init = false;

    private Texture _originalTexture;

    private void OnDisable()
    {
        // Restores the texture captured in the first Setup, so a reused object does not keep the
        // last friend's picture.
        SetPicture((Texture2D)_originalTexture);
    }

    public void Setup(int StartWave = 0)
    {
        // Captured only once, so later Setups never store a friend's picture as the original.
        if (_originalTexture == null)
        {
            _originalTexture = Picture.texture;
        }
        _startWave = StartWave;
        _friendScoreReached = false;
        _friend = GetBetterFriend();
        Picture.transform.localPosition = _pictureInitialPosition;
        Picture.transform.localRotation = Quaternion.identity;

        if (StartWave != 0)
        {
            // A call without a start wave, like the repeat call from the coroutine, leaves this
            // baseline as it was.
            _playerScoreAdjust = WeeklyChallengeHelper.GetSavedScoreForWave(StartWave);
        }
        if (_friend != null && !_quit)
        {
            // An age of -1 routes to the picture loaded from Resources instead of the profile
            // picture cache.
            if (_friend.age == -1)
            {
                SetFakeFriendPicture(_friend);
            }
            else
            {
                SetFriendPicture(_friend);
            }
            ScoreText.text = _friend.IntScore.ToString();
        }
        StartCoroutine(PunchAFriendRoutine());
    }

    private void Update()
    {
        if (_quit)
        {
            gameObject.SetActive(false);
        }
    }

    IEnumerator PunchAFriendRoutine()
    {
        // Both flags are needed: without _init no target exists, and once the score is reached the
        // knock-away sequence below runs.
        while (_friendScoreReached == false && _init == true)
        {
            UpdateScoreProgress();
            yield return null;
        }
        if (_friend == null)
        {
            NDF.Debug.LogWarning(
                "BriraVel::PunchAFriend::PunchYourFriend() -> " +
                "Tried to punch null friend. Quit!");
            _quit = true;
            yield break;
        }

        _notFirstCycle = true;
        // Stops a spring tween still running from the previous target and resets its width, so the
        // new tween starts from the compressed scale.
        if (LeanTween.isTweening(Spring.gameObject))
        {
            LeanTween.cancel(Spring.gameObject);
            Spring.transform.localScale = new Vector3(0.2f, 1, 1);
        }
        // The spring shoots out over 0.4 s, then the picture flies off right and down while
        // rotating, and the spring eases back.
        LeanTween.scaleX(Spring.gameObject, 1.2f, 0.4f).setEase(LeanTweenType.easeInElastic).setOnComplete(
            () =>
            {
                LeanTween.moveLocalX(Picture.gameObject, 15, 1.4f);
                LeanTween.moveLocalY(Picture.gameObject, -1.5f, 1f);
                LeanTween.rotateZ(Picture.gameObject, -180f, 1f);
                LeanTween.scaleX(Spring.gameObject, 0.4f, 1.2f);
            });

        IQPlayerAnnouncement announcement = PoolingSystem.Instance.Get<IQPlayerAnnouncement>("Battle/Modes/WeeklyChallenge/IQPlayerAnnouncement");
        announcement.Announce(_friend);

        // Index 0 is the top of the ranking, so nobody is left after it. Deactivating the object
        // in the next Update also stops this coroutine before the wait ends.
        if (_friendIndex == 0)
        {
            _quit = true;
        }

        yield return new WaitForRealSeconds(2f);

        // Called without a start wave, so the next target is found by stepping the index, and the
        // player's baseline comes from _scoreAdjust.
        Setup();
    }

    private void UpdateScoreProgress()
    {
        // Stays 1 when no game controller or player is available, which counts the target as
        // reached.
        float progress = 1f;
        if (_friend == null || _friend.IntScore == 0)
        {
            NDF.Debug.LogWarning("BriraVel::PunchAFriend::UpdateScoreProgress() -> No friend score or null friends. Quit!");
            _quit = true;
            return;
        }
        if (GameController.Instance != null && GameController.Instance.Player != null)
        {
            if (_notFirstCycle)
            {
                // Fraction of the gap between baselines already covered, capped at 1. For example,
                // last overtaken 500, target 800 and player 650 gives (650-500)/(800-500) = 0.5.
                progress = Mathf.Min(1f, (float)(GameController.Instance.Player.Score - _scoreAdjust) / (float)(_friend.IntScore - _scoreAdjust));
            }
            else
            {
                progress = Mathf.Min(1f, (float)(GameController.Instance.Player.Score - _playerScoreAdjust) / (float)(_friend.IntScore - _playerScoreAdjust));
            }

        }
        ScoreProgressBar.SetHeight(progress);
        if (progress == 1f)
        {
            _friendScoreReached = true;
            // The target's score becomes the baseline for measuring progress toward the next
            // target.
            _scoreAdjust = _friend.IntScore;
        }
    }

    private Player GetBetterFriend()
    {
        // Builds the ranking only while no target has been found; once _init is set, every later
        // step reuses the same list.
        if (_init == false)
        {
            if (IQLogic.GetInstance().IQF.scoreModel != null)
            {
                _friendList = new List<Player>(IQLogic.GetInstance().IQF.scoreModel.GetFriendScores());
            }
            if (_friendList == null)
            {
                _friendList = new List<Player>();
            }

            if (DataManager.GetSettings().Features.FlyGenerals)
            {
                List<Player> friendsImaginary = ImaginaryPlayerManager.GetImaginaryIQFriends();
                foreach (Player imaginaryFriend in friendsImaginary)
                {
                    _friendList.Add(imaginaryFriend);
                }
            }
            // Entry for the local player, inserted into the ranking with the saved score of the
            // start wave (or 0) and found again later by its id.
            _player = new Player(Int32.MaxValue);
            if (_startWave != 0)
            {
                _player.Score = WeeklyChallengeHelper.GetSavedScoreForWave(_startWave);
            }
            else
            {
                _player.Score = 0;
            }

            // When authenticated, the friend-score entry whose id matches the own user is removed,
            // so the player is not ranked twice.
            if (WeeklyChallengeHelper.IsAuthenticated)
            {
                Player ownPlayer = null;
                Player selfPlayer = IQLogic.GetInstance().IQF.playersModel.GetOwnUser();

                foreach (Player friend in _friendList)
                {
                    if (friend.id == selfPlayer.id)
                    {
                        ownPlayer = friend;
                        break;
                    }
                }
                if (ownPlayer != null)
                {
                    _friendList.Remove(ownPlayer);
                }
            }
            _friendList.Add(_player);
            // Sorted by score, highest first, so a lower index means a better score.
            _friendList.Sort((a, b) => { return b.IntScore.CompareTo(a.IntScore); });
        }
        // First pick is the entry directly above the local player. If the player is first or
        // missing, nothing is returned and _init stays false.
        if (_notFirstCycle == false && _friendIndex==-1)
        {
            for (int i = 0; i < _friendList.Count; i++)
            {
                if (_friendList[i].id == _player.id && i != 0)
                {
                    _init = true;
                    _friendIndex = i - 1;
                    return _friendList[i - 1];
                }
            }
        }
        else if (_friendIndex != 0)
        {
            // Later picks move one place up the ranking.
            _friendIndex--;
            return _friendList[_friendIndex];
        }
        else
        {
            // Reached when the top entry was already the target.
            Debug.Log("BriraVel::PunchAFriend::GetBetterFriend() -> End of _friendList reached. Quit!");
            _quit = true;
        }

        return null;
    }

    private void SetFriendPicture(Player player)
    {
        if (player == null)
        {
            return;
        }

        // Requested at 320x320. A null result is only logged, which leaves the current picture in
        // place.
        ProfilePictureCache.Instance.LoadProfilePictureToTexture(player, (Texture2D texture) =>
        {
            if (texture == null)
            {
                Debug.Log("Picture for " + player.FullName + "couldn't be fetched");
                return;
            }
            // The texture is applied through Loom.QueueOnMainThread with a 0.05 delay, not
            // directly inside the load callback.
            Loom.QueueOnMainThread(() =>
            {
                SetPicture(texture);
            }, 0.05f);
        }, new Vector2(320f, 320f));
    }

    private void SetFakeFriendPicture (Player player)
    {
        if (player.lastName == null)
        {
            Debug.Log("Picture for imaginary friend " + player.firstName + " couldn't be loaded.");
            return;
        }
        // For these entries, lastName holds the Resources path of the picture.
        Texture2D texture = Resources.Load(player.lastName, typeof(Texture2D)) as Texture2D;
        SetPicture(texture);
    }

    private void SetPicture(Texture2D texture)
    {
        // A null texture or missing sprite leaves the picture unchanged; ForceBuild makes the
        // sprite pick up the new texture.
        if (Picture != null && texture != null)
        {
            Picture.texture = texture;
            Picture.ForceBuild();
        }
    }
}
