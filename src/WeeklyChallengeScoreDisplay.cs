/*
 * Renders one leaderboard row in a carousel: name, rank, score, picture, nationality and a
 * rank-based frame, with a highlight for the current player. Rows with age -1 are treated as
 * made-up friends whose picture is a Resources texture named by lastName. Other players get a
 * downloaded picture and a flag sprite named by their country ID. Rows are reused, so the prefab's
 * texture is cached and restored on disable, and the stored player reference guards late picture
 * callbacks.
 */
using System;
using BriraVel;
using UnityEngine;
using DarkTonic.MasterAudio;

public class WeeklyChallengeScoreDisplay : GUICarouselItem
{
    public tk2dTextMesh Name;
    public tk2dTextMesh Rank;
    public tk2dTextMesh RecordValue;
    public tk2dSpriteFromTexture Picture;
    public tk2dBaseSprite Nationality;
    public tk2dSlicedSprite Background;
    public tk2dSprite PictureFrame;

    public GameObject BackgroundHighlight;

    private Texture _originalTexture;
    private IQ.Player _player;

    private void OnDisable()
    {
        SetPicture((Texture2D)_originalTexture);
    }

    /// <summary>
    /// The rank text gets a trailing dot, so rank 5 reads as 5 followed by a period.
    /// </summary>
    public void Setup(IQ.Player player, bool isCurrentPlayer, int rank)
    {
        // Cache the original texture, since we're gonna reuse the object
        if (_originalTexture == null)
            _originalTexture = Picture.texture;
        _player = player;

        // Age -1 marks a locally made friend entry rather than a real player.
        if (player.age == -1)
        {
            Name.text = player.firstName;
            Nationality.SetSprite("enemy_general_icon");
            SetFakeFriendPicture(player);
        }
        else
        {
            Name.text = player.FullName;
            SetIQPlayerPicture(player);
            SetFlag(player.countryid);
        }

        RecordValue.text = player.IntScore.ToString();
        Rank.text = rank.ToString() + ".";

        SetBackground(rank);
        SetBackgroundHighlight(isCurrentPlayer);
    }

    private void SetIQPlayerPicture(IQ.Player player)
    {
        if (player == null)
            return;

        ProfilePictureCache.Instance.LoadProfilePictureToTexture(player, (texture) =>
        {
            if (texture == null)
            {
                Debug.Log("Picture for " + player.FullName + "couldn't be fetched");
                return;
            }

            // A pooled row reused for another player while the picture loaded is left alone.
            Loom.QueueOnMainThread(() =>
            {
                if (_player == player)
                    SetPicture(texture);
            }, 0.05f);

        }, new Vector2(320, 320));
    }

    /// <summary>
    /// Here lastName holds a Resources path; a texture that fails to load leaves the current
    /// picture, since SetPicture ignores null.
    /// </summary>
    private void SetFakeFriendPicture(IQ.Player player)
    {
        if (player.lastName == null)
        {
            Debug.Log("Picture for imaginary friend " + player.firstName + " couldn't be loaded.");
            return;
        }

        var texture = Resources.Load(player.lastName, typeof(Texture2D)) as Texture2D;
        SetPicture(texture);
    }

    /// <summary>
    /// Ranks 1 to 3 get their own frames; every other rank, including 0 or negative values, gets
    /// the base frame.
    /// </summary>
    private void SetBackground(int rank)
    {
        switch (rank)
        {
            case 1:
                Background.SetSprite("player_frame_base_1st");
                break;
            case 2:
                Background.SetSprite("player_frame_base_2nd");
                break;
            case 3:
                Background.SetSprite("player_frame_base_3rd");
                break;
            default:
                Background.SetSprite("player_frame_base");
                break;
        }
    }

    private void SetBackgroundHighlight(bool isCurrentPlayer)
    {
        if (BackgroundHighlight != null)
            BackgroundHighlight.SetActive(isCurrentPlayer);
    }

    private void SetPicture(Texture2D texture)
    {
        if (Picture != null && texture != null)
        {
            Picture.texture = texture;
            Picture.ForceBuild();
        }
    }

    /// <summary>
    /// The flag sprite name is the lowercased country ID.
    /// </summary>
    private void SetFlag(string countryID)
    {
        if (Nationality != null)
        {
            Nationality.SetSprite(countryID.ToLower());
        }; 
    }
}
