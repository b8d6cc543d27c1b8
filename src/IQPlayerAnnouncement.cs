/*
 * Shows a short on-screen notice that a player has been beaten, with the player's picture, a
 * localized headline and the capitalized first name. Announce stores the picture's starting
 * texture once and then starts a coroutine. The coroutine fills in the texts, keeps Root hidden
 * for one second, shows it for two seconds, then hides it again. The picture comes from the
 * profile picture cache, or from a Resources texture when age is -1. Disabling puts the stored
 * texture back.
 */
using System.Collections;
using IQ;
using UnityEngine;

public class IQPlayerAnnouncement : MonoBehaviour
{
    public GameObject Root;
    public tk2dSpriteFromTexture Picture;
    public tk2dTextMesh Text;
    public tk2dTextMesh Name;

    /// <summary>
    /// Captured only on the first Announce, so later calls never overwrite it with a player's
    /// picture.
    /// </summary>
    private Texture _originalTexture;

    private void OnDisable()
    {
        // SetPicture ignores null, so if Announce never ran, or the texture is not a Texture2D,
        // the picture stays as it is.
        SetPicture(_originalTexture as Texture2D);
    }

    public void Announce(Player player)
    {
        if (_originalTexture == null)
            _originalTexture = Picture.texture;
        StartCoroutine(AnnounceRoutine(player));
    }

    private IEnumerator AnnounceRoutine(Player player)
    {
        SetFriendPicture(player);
        // Age -1 selects the general headline here and the Resources picture in SetFriendPicture.
        if (player.age == -1)
            Text.text = Localizator.GetValueByKey("weekly_challenge_general_beaten", Localizator.FormattingStyle.NONE).ToUpper();
        else
            Text.text = Localizator.GetValueByKey("weekly_challenge_friend_beaten", Localizator.FormattingStyle.NONE).ToUpper();
        Name.text = player.firstName.ToCapitalize();
        // Root stays hidden for the first second, so a picture that loads quickly is already in
        // place when it appears.
        Root.SetActive(false);
        yield return new WaitForRealSeconds(1.0f);
        Root.SetActive(true);
        yield return new WaitForRealSeconds(2.0f);
        Root.SetActive(false);
    }

    private void SetFriendPicture(Player player)
    {
        if (player == null)
            return;
        if (player.age != -1)
        {
            ProfilePictureCache.Instance.LoadProfilePictureToTexture(
                player, texture =>
                {
                    if (texture == null)
                    {
                        Debug.Log("Picture for " + player.FullName + "couldn't be fetched");
                        return;
                    }
                    Loom.QueueOnMainThread(
                        () =>
                        {
                            SetPicture(texture);
                        }, 0.05f);
                }, new Vector2(320, 320), false);
        }
        else
        {
            // For age -1, lastName is used as a Resources path; a missing asset gives null, which
            // SetPicture ignores.
            var texture = Resources.Load(player.lastName, typeof(Texture2D)) as Texture2D;
            SetPicture(texture);
        }        
    }

    private void SetPicture(Texture2D texture)
    {
        // ForceBuild makes the sprite rebuild from the new texture.
        if (Picture != null &&  texture != null)
        {
            Picture.texture = texture;
            Picture.ForceBuild();
        }             
    }
}
